/*
 * Holds a tank's catalogue entry parsed from a JSON node. The numeric stats are kept in fields
 * passed through B64X.Encode and are turned back into ints by B64X.Decode and int.Parse on each
 * property read. Name and caliber are stored as plain values.
 */
using SimpleJSON;

public class InfoTank
{
  string _id;
  string _campaign;
  string _type;
  string _level;
  string _penetration;
  string _damage;
  string _hp;
  string _rof;
  string _armor;
  string _parent;
  string _cost;
  
  public string name;
  public int caliber;
  
  public InfoTank(JSONNode node)
  {
    _id = B64X.Encode(node["id"]);
    _campaign = B64X.Encode(node["campaign"]); 
    _type = B64X.Encode(node["type"]);
    _level = B64X.Encode(node["level"]);
    _penetration = B64X.Encode(node["penetration"]);
    _damage = B64X.Encode(node["damage"]);
    _hp = B64X.Encode(node["hp"]);
    _rof = B64X.Encode(node["rof"]);
    _armor = B64X.Encode(node["armor"]);
    _parent = B64X.Encode(node["parent"]);
    _cost = B64X.Encode(node["cost"]);
        
    name = node["name"];
    // Caliber is parsed at construction, so a non-numeric value throws here, whereas a bad encoded
    // stat throws only when its property is read.
    caliber = int.Parse(node["caliber"]);
  }
  
  public int id { get {  return int.Parse(B64X.Decode(_id));} }
  public int campaign { get {  return int.Parse(B64X.Decode(_campaign));} }
  public int type { get {  return int.Parse(B64X.Decode(_type));} } 
  public int level { get {  return int.Parse(B64X.Decode(_level));} }
  public int penetration { get {  return int.Parse(B64X.Decode(_penetration));} }
  public int damage { get {  return int.Parse(B64X.Decode(_damage));} }
  public int hp { get {  return int.Parse(B64X.Decode(_hp));} }
  public int rof { get {  return int.Parse(B64X.Decode(_rof));} }
  public int armor { get {  return int.Parse(B64X.Decode(_armor));} }
  public int parent { get {  return int.Parse(B64X.Decode(_parent));} }
  public int cost { get {  return int.Parse(B64X.Decode(_cost));} }
}
