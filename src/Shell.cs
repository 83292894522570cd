/*
 * Moves a fired shell until its first collision, or removes it after 15 seconds. On impact it acts
 * on every rigidbody within 7 units. Plain bodies get an explosion push scaled by caliber, barrels
 * explode, boxes break, and a struck enemy is activated together with every non-player enemy at a
 * lower z. A direct hit on a tank checks the distance from the firing point against the shooter's
 * range, rolls armor against penetration, and then applies damage, reward and death. The result
 * picks a clip for the battle controller's shared AudioSource before the shell destroys itself.
 */
using UnityEngine;

/// <summary>
/// Отвечает за поведение снаряда
/// </summary>
public class Shell : MonoBehaviour {

    public BattleTank battleTank;
    /// <summary>
    /// Seconds before an unexploded shell is removed.
    /// </summary>
    private float liveTime = 15f;
    private float destroyedTime;
    private Vector3 startPosition;
    private float radius = 7f;
    /// <summary>
    /// Explosion force per unit of caliber.
    /// </summary>
    private float power = 300f;

    // Use this for initialization
    void Start ()
    {
        destroyedTime = Time.time + liveTime;
        TrailRenderer trail = transform.FindChild("shell").GetComponent<TrailRenderer>();
        // The scale equals the caliber, so a 100 caliber shell gets a trail 0.1 wide.
        trail.startWidth = trail.endWidth = transform.localScale.x / 1000;
        // The firing point, used later to measure the shot's range.
        startPosition = transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.time > destroyedTime)
        {
            Destroy(gameObject);
        }
	}

    void OnCollisionEnter(Collision other)
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
            {
                Barrel barrel = rb.GetComponent<Barrel>();
                Box box = rb.GetComponent<Box>();
                EnemyTank enemy = rb.GetComponent<EnemyTank>();
                // Unity objects convert to bool here. Barrel is checked before box and box before
                // enemy, and only bodies with none of these components are pushed.
                if (barrel == false && box == false && enemy == false)
                {
                    rb.AddExplosionForce(power * battleTank.infoTank.caliber, transform.position, radius, 3.0F);
                }
                else if (barrel == true) {
                    barrel.onExplode();
                }
                else if (box == true) {
                    box.destroy();
                }
                else if (enemy == true) {
                    enemy.isActive = true;
                    // Waking also reaches every non-player enemy whose z is below the struck one.
                    GameObject[] tanks = GameObject.FindGameObjectsWithTag("Tank");
                    foreach (GameObject tank in tanks)
                    {
                        EnemyTank enemyTank = tank.GetComponent<EnemyTank>();
                        if (enemyTank && !enemyTank.battleTank.isPlayerTank)
                        {
                            if (tank.transform.position.z < enemy.transform.position.z)
                            {
                                enemyTank.isActive = true;
                            }
                        }
                    }
                }
            }
        }

        // A single shared AudioSource is used: the branches below only choose the clip, and it is
        // played once near the end.
        AudioSource audioSource = GameObject.Find("Canvas").GetComponent<BattleController>().audioSource;
        if(other.gameObject.tag == "Tank") {
            PlayerTank playerTank = other.gameObject.GetComponent<PlayerTank>();
            if ((playerTank as EnemyTank))
            {
                // A shell from a non-player tank hitting an enemy is removed with no damage,
                // effect or sound.
                if (!battleTank.isPlayerTank)
                {
                    Destroy(this.gameObject);
                    return;
                }
                ((EnemyTank)playerTank).isActive = true;
                GameObject[] tanks = GameObject.FindGameObjectsWithTag("Tank");
                foreach (GameObject tank in tanks)
                {
                    EnemyTank enemyTank = tank.GetComponent<EnemyTank>();
                    if (enemyTank && !enemyTank.battleTank.isPlayerTank)
                    {
                        if (tank.transform.position.z < playerTank.transform.position.z)
                        {
                            enemyTank.isActive = true;
                        }
                    }
                }
            }
            // Distance is measured in the y-z plane only, from the firing point to the centre of
            // the target's body.
            Vector3 dif = playerTank.transform.FindChild("body").GetComponent<MeshRenderer>().bounds.center - startPosition;
            float dist = Mathf.Pow(dif.y, 2) + Mathf.Pow(dif.z, 2);
            // Squared values are compared to avoid a square root. For a TANK shooter, hits within
            // 30 units pass, since dist must be at most 900.
            if(dist <= Mathf.Pow(PlayerTank.getRange(battleTank.infoTank.type), 2)) {
                // roll is uniform over 1 to 99, and the shot ricochets when roll is below
                // needRoll. With armor 60 and penetration 40, needRoll is 20, so rolls of 1 to 19
                // ricochet. When needRoll is 1 or less, the shot never ricochets.
                int needRoll = playerTank.battleTank.armor - battleTank.penetration;
                int roll = Random.Range(0, 99) + 1;
                if(roll < needRoll) {
                    audioSource.clip = PlayerTank.RICOCHET;
                } else {
                    // Damage is applied only while the target still has its HP bar, and onDeath
                    // destroys that bar.
                    if (playerTank.guiHPBar)
                    {
                        // The base damage varies by up to ±10%, truncated toward zero: 100 damage
                        // with a factor of -0.05 becomes 95.
                        int damage = playerTank.battleTank.applyDamage(
                            battleTank.damage + (int)(battleTank.damage * Random.Range(-0.1f, 0.1f))
                            );
                        if (battleTank.isPlayerTank)
                        {
                            // The reward is 0.8 of the damage times the target's level, with 1.3
                            // times more for SPG shooters.
                            battleTank.cash += (int)(damage * 1.6f * playerTank.battleTank.infoTank.level  * (battleTank.infoTank.type == (int)TANK_TYPE.SPG ? 1.3f : 1)) / 2;
                        }
                        playerTank.guiHPBar.hitDamage(damage);
                    }
                    if (playerTank.battleTank.isDead)
                    {
                        playerTank.onDeath();
                        if (!playerTank.battleTank.isPlayerTank)
                        {
                            Game.instance.incrementKilledTanks();
                        }
                    }
                    // Any hit that does not ricochet, including one on a tank without an HP bar,
                    // plays the armor-hit sound.
                    audioSource.clip = PlayerTank.ARMORHIT;
                }
            }

            GameObject contact = (GameObject)Instantiate(PlayerTank.CONTACT);
            contact.transform.position = playerTank.transform.FindChild("body").GetComponent<MeshRenderer>().bounds.center;
        } else {
            // A hit on anything that is not a tank spawns the contact effect at the shell and uses
            // the death sound.
            GameObject contact = (GameObject)Instantiate(PlayerTank.CONTACT);
            contact.transform.position = transform.position;
            audioSource.clip = PlayerTank.DEATH_AUDIO;
        }
		if(Game.isSound) audioSource.Play();
        Destroy(this.gameObject);
    }
}
