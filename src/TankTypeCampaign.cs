/*
 * Groups one tank type's tanks and levels within a campaign, with a cash value stored
 * B64X-encoded.
 */
using System.Collections.Generic;

public class TankTypeCampaign
{
  public CAMPAIGN campaignType;
  
  public List<Tank> tanks = new List<Tank>();
  
  public List<Level> levels = new List<Level>();
  
  string _cash;
  public TANK_TYPE type;
  
  public int cash
  {
    get {  return int.Parse(B64X.Decode(_cash));} 
    set {_cash = B64X.Encode(value.ToString());}
  }
  
}
