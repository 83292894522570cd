/// <summary>
/// Holds a tank's progress: its open flag and five upgradeable stats, each kept as a B64X-encoded
/// string and converted to and from int on every property access. getGrade maps a GRADE_TYPE to the
/// matching stat and returns 0 for any value it does not list. GPGS.onUpgrade sums hp, armor,
/// damage, rof and penetration and treats a total of 15 as fully upgraded, while infoTank carries
/// the catalogue data.
/// </summary>
public class Tank 
{
  string _id;
  string _hp;
  string _armor;
  string _damage;
  string _rof;
  string _penetration;
  string _isOpen;
  
  public InfoTank infoTank;
  
  public int getGrade(GRADE_TYPE gt)
  {
    switch (gt)
    {
      case GRADE_TYPE.PENETRATION:
        return penetration;
      case GRADE_TYPE.ROF:
        return rof;
      case GRADE_TYPE.DAMAGE:
        return damage;
      case GRADE_TYPE.HP:
        return hp;
      case GRADE_TYPE.ARMOR:
        return armor;
    }
    return 0;
  }
  
  public int isOpen
  {
    get { return int.Parse(B64X.Decode(_isOpen)); } 
    set { _isOpen = B64X.Encode(value.ToString()); }
  }
  
  public int penetration
  {
    get { return int.Parse(B64X.Decode(_penetration));} 
    set {_penetration = B64X.Encode(value.ToString());}
  }
  public int armor
  {
    get { return int.Parse(B64X.Decode(_armor));} 
    set {_armor = B64X.Encode(value.ToString());}
  }
  public int damage
  {
    get { return int.Parse(B64X.Decode(_damage));} 
    set {_damage = B64X.Encode(value.ToString());}
  }
  public int rof
  {
    get { return int.Parse(B64X.Decode(_rof)); }
    set {_rof = B64X.Encode(value.ToString());}
  }
  public int id
  {
    get { return int.Parse(B64X.Decode(_id)); } 
    set { _id = B64X.Encode(value.ToString());}
  }
  public int hp
  {
    get { return int.Parse(B64X.Decode(_hp));} 
    set {_hp = B64X.Encode(value.ToString());}
  }
  
}
