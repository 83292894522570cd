/*
 * Pairs a campaign type with its tank-type groups of tanks and levels.
 */
using System.Collections.Generic;

public class Campaign
{
  public CAMPAIGN campaignType;
  public List<TankTypeCampaign> tankTypeCampaigns = new List<TankTypeCampaign>();
}
