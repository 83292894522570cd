/*
 * Holds the combat stats of one tank for a battle and the hit points it has left. The one-argument
 * constructor adds the tank's upgrade levels to its base InfoTank stats. The InfoTank constructor
 * copies the base stats, scales only hp by hpRate, and leaves tank null and isPlayerTank false.
 */
using UnityEngine;

public class BattleTank
{
	public Tank tank;
	public InfoTank infoTank;

	private int _hp, _maxHp;
	private int _armor;
	private int _damage;
	private int _rof;
	private int _penetration;
	public bool isPlayerTank;

	public int cash;
	
	public BattleTank(Tank tank) {
    this.tank = tank;
    infoTank = tank.infoTank;

    // Each hp, damage or rof level adds 20% to the base value, and the result is truncated to an
    // int. For example, base hp 500 at level 2 gives 500 * 1.4 = 700.
    _hp = _maxHp = (int)(infoTank.hp * (1f + (tank.hp * 0.2f)));
		// Armor and penetration get a flat 10 points per upgrade level instead of a percentage.
		_armor = infoTank.armor + (tank.armor * 10);
    _damage = (int)(infoTank.damage * (1f + (tank.damage * 0.2f)));
    _rof = (int)(infoTank.rof * (1f + (tank.rof * 0.2f)));
		_penetration = infoTank.penetration + (tank.penetration * 10);
    isPlayerTank = true;
  }

  public BattleTank(InfoTank infoTank, float hpRate = 1f) {
    this.infoTank = infoTank;

    _hp = _maxHp = (int)(infoTank.hp * hpRate);
    _armor = infoTank.armor;
    _damage = infoTank.damage;
    _rof = infoTank.rof;
    _penetration = infoTank.penetration;
	}

  public bool isDead {
    get {
      if(_hp > 0) {
        return false;
      } else {
        return true;
      }
    }
  }

  /// <summary>
  /// Returns the damage actually taken, never more than the hp that was left. For example, with 30
  /// hp, a hit of 50 returns 30 and hp becomes 0.
  /// </summary>
  public int applyDamage(int damage) {
    int hpLeft = _hp - damage;

    if(hpLeft < 0) {
      hpLeft = 0;
      damage = _hp;
    }

    _hp = hpLeft;

    return damage;
  }

  public int hp {
    get { return _hp; }
  }

  public int maxHp {
    get { return _maxHp; }
  }

  public int armor {
    get { return _armor; }
  }

  public int damage {
    get { return _damage; }
  }

  public int rof {
    get { return _rof; }
  }

  public int penetration {
    get { return _penetration; }
  }
}
