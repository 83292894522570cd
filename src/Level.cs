/*
 * Stores a level's id, three grades and open flag as B64X-encoded strings, converting to and from
 * int on every property access; tankTypeCampaign links the level to its group.
 */
using SimpleJSON;

public class Level
{
  public TANK_TYPE tankType;
  
  public TankTypeCampaign tankTypeCampaign;
  
  string _id;
  string _grade1;
  string _grade2;
  string _grade3;
  string _isOpen;
  
  public int id
  {
    get { return int.Parse(B64X.Decode(_id)); } 
    set { _id = B64X.Encode(value.ToString());}
  }
  public int grade1
  {
    // GPGS treats a grade1 above zero as a completed level.
    get {  return int.Parse(B64X.Decode(_grade1));} 
    set {_grade1 = B64X.Encode(value.ToString());}
  }
  public int grade2
  {
    get {  return int.Parse(B64X.Decode(_grade2));} 
    set {_grade2 = B64X.Encode(value.ToString());}
  }
  public int grade3
  {
    get {  return int.Parse(B64X.Decode(_grade3));} 
    set {_grade3 = B64X.Encode(value.ToString());}
  }
  
  public int isOpen
  {
    get {  return int.Parse(B64X.Decode(_isOpen));} 
    set {_isOpen = B64X.Encode(value.ToString());}
  }
}
