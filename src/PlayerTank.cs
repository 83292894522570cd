/*
 * Runs one tank in battle: init wires the BattleTank stats, two audio sources, the HP bar and the
 * TankController, and the first init also loads the shared effect prefabs and clips. fire spawns a
 * shell with reload timing, recoil and muzzle effects. Damage arrives from Shell hits and from
 * ramming in OnCollisionEnter, and onDeath turns the tank into a wreck and, for the player's tank,
 * opens the crash dialog. Update keeps a live tank in the x = 0 plane with a fixed yaw. The
 * exact-type checks keep the reload widget and engine loop off subclasses such as EnemyTank.
 */
using System;
using UnityEngine;

/// <summary>
/// Класс игрока, контролирует управление и состояние
/// </summary>
public class PlayerTank : MonoBehaviour
{
    public BattleTank battleTank;
    public GameObject hpBar; 
    public GUIHPBar guiHPBar;
    /// <summary>
    /// Time.time at which the next shot is allowed; it starts at 0, so the first shot is never
    /// delayed.
    /// </summary>
    protected float nextFire;
    protected TankController tankController;
    private GUIReloading reloading;
    private GameObject shell;
    private Rigidbody rigidB;
    /// <summary>
    /// Set from the tank type in init.
    /// </summary>
    protected float range;
    /// <summary>
    /// Effect prefabs and clips shared by all tanks, loaded by the first init; Shell reads CONTACT,
    /// RICOCHET, ARMORHIT and DEATH_AUDIO from here.
    /// </summary>
    public static UnityEngine.Object DEATH, SCAL, MCAL, BCAL, CONTACT;
    public static AudioClip ARMORHIT, RICOCHET, HEAVY_ENGINE, LIGHT_ENGINE, MEDIUM_ENGINE, DEATH_AUDIO, SCAL_AUDIO, MCAL_AUDIO, BCAL_AUDIO, BOX;
    /// <summary>
    /// Yaw in degrees that Update forces on the tank every frame while it is alive.
    /// </summary>
    public float yRot;
    private AudioSource audioSource;
    private AudioSource moveAudioSource;
    /// <summary>
    /// Engine pitch recomputed each Update from the tank's speed.
    /// </summary>
    private float pitchV;
    
    private void Start()
    {
        // Builds the tank from the currently selected tank data.
        init(new BattleTank(Game.currentTank));
    }

    public void init(BattleTank pbattleTank)
    {
        // One source plays one-shot sounds (shots, death); the second is kept for the looping
        // engine sound.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        moveAudioSource = gameObject.AddComponent<AudioSource>();
        rigidB = GetComponent<Rigidbody>();
        battleTank = pbattleTank;
        shell = Resources.Load<GameObject>("Tanks/shell/Shell");
        tankController = GetComponent<TankController>();
        tankController.playerTank = this;
        // Passes the caliber on to the controller's shellSize.
        tankController.shellSize = battleTank.infoTank.caliber;

        hpBar = Instantiate(Resources.Load<GameObject>("UI/Prefabs/HPBar"));
        // Requires a GameObject named HUD in the scene, or this line throws.
        hpBar.transform.SetParent(GameObject.Find("HUD").transform);
        hpBar.transform.localScale = new Vector3(1, 1, 1);
        guiHPBar = hpBar.GetComponent<GUIHPBar>();
        guiHPBar.init(battleTank, tankController.top);

        // All statics load together, so checking SCAL alone tells whether they have been loaded.
        if (SCAL == null)
        {
            SCAL = Resources.Load<GameObject>("Prefabs/Battle/SCAL");
            MCAL = Resources.Load<GameObject>("Prefabs/Battle/MCAL");
            BCAL = Resources.Load<GameObject>("Prefabs/Battle/BCAL");
            CONTACT = Resources.Load<GameObject>("Prefabs/Battle/CONTACT");
            DEATH = Resources.Load<GameObject>("Prefabs/Battle/DeathExplosion");
            ARMORHIT = Resources.Load<AudioClip>("Sounds/armorhit");
            RICOCHET = Resources.Load<AudioClip>("Sounds/ricochet");
			HEAVY_ENGINE = Resources.Load<AudioClip>("Sounds/engine/heavy_tank");
			LIGHT_ENGINE = Resources.Load<AudioClip>("Sounds/engine/light_tank");
			MEDIUM_ENGINE = Resources.Load<AudioClip>("Sounds/engine/medium_tank");
			DEATH_AUDIO = Resources.Load<AudioClip>("Sounds/death");
			SCAL_AUDIO = Resources.Load<AudioClip>("Sounds/scal");
			MCAL_AUDIO = Resources.Load<AudioClip>("Sounds/mcal");
			BCAL_AUDIO = Resources.Load<AudioClip>("Sounds/bcal");
			BOX = Resources.Load<AudioClip>("Sounds/box");
        }

        // Only an object of exactly this type gets the reload widget and a playing engine loop.
        // Subclasses keep a clipless engine source.
        if (this.GetType() == typeof(PlayerTank))
        {
            reloading = GameObject.Find("UIReloading").GetComponent<GUIReloading>();
			
			moveAudioSource.loop = true;
			// Rigidbody mass picks the engine clip: 12000 gives the light clip, 30000 the medium
			// clip and 40000 the heavy clip.
			if (rigidB.mass < 15000) {
				moveAudioSource.clip = LIGHT_ENGINE;
				if(Game.isSound) moveAudioSource.Play();
			} else if (rigidB.mass < 40000) {
				moveAudioSource.clip = MEDIUM_ENGINE;
				if(Game.isSound) moveAudioSource.Play();
			} else {
				moveAudioSource.clip = HEAVY_ENGINE;
				if(Game.isSound) moveAudioSource.Play();
			}
        }

        range = getRange(battleTank.infoTank.type);
    }

    public void fire()
    {        
        // rof is read as shots per minute: with rof 6 the next shot waits 60 / 6 = 10 seconds, and
        // the widget shows the same delay.
        if (nextFire < Time.time)
        {
            nextFire = Time.time + 60 / battleTank.rof;
            if (this.GetType() == typeof(PlayerTank))
            {
                reloading.reload(60 / battleTank.rof);
            }

            // Caliber bands: below 80 is small, 80 to 104 is medium, and 105 and up is big. The
            // muzzle effect below uses the same bands.
            if(battleTank.infoTank.caliber < 80) {
                audioSource.clip = SCAL_AUDIO;
            } else if (battleTank.infoTank.caliber < 105) {
                audioSource.clip = MCAL_AUDIO;
            } else {
                audioSource.clip = BCAL_AUDIO;
            }
            if(Game.isSound) audioSource.Play();

            var shellObject = (GameObject)Instantiate(shell, tankController.gunPoint.position, tankController.gunPoint.rotation);
            // The shell is scaled by the caliber. Shell later derives its trail width from this
            // scale.
            shellObject.transform.localScale = new Vector3(battleTank.infoTank.caliber, battleTank.infoTank.caliber, battleTank.infoTank.caliber);
            // The shell carries the shooter's BattleTank so that it can read damage, penetration,
            // type and cash on impact.
            shellObject.GetComponent<Shell>().battleTank = battleTank;   
        
            // An SPG fires at less than half the impulse of the other types. The sign sends the
            // shell against the gun's up axis.
            float forceMult = battleTank.infoTank.type == (int)TANK_TYPE.SPG ? -350 : -900;
            Vector3 force = tankController.gun.transform.up * forceMult * Mathf.Cos((transform.rotation.y / 180) * Mathf.PI);
            shellObject.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
            // Recoil is an impulse of twice the tank's mass along the gun's up axis, opposite to
            // the negative multiplier that sends the shell out.
            force = tankController.gun.transform.up * rigidB.mass * 2;
            rigidB.AddForce(force, ForceMode.Impulse);

            // A muzzle effect matching the caliber band is spawned at the gun point.
            if(battleTank.infoTank.caliber >= 105) {
                GameObject bcal = (GameObject)Instantiate(BCAL);
                bcal.transform.position = tankController.gunPoint.position;
            } else if(battleTank.infoTank.caliber >= 80) {
                GameObject mcal = (GameObject)Instantiate(MCAL);
                mcal.transform.position = tankController.gunPoint.position;
            } else {
                GameObject scal = (GameObject)Instantiate(SCAL);
                scal.transform.position = tankController.gunPoint.position;
            }
        }
    }

    public void onDeath()
    {
		// The engine loop stops and the death sound plays on the one-shot source.
		moveAudioSource.Stop();
		audioSource.clip = DEATH_AUDIO;
		if(Game.isSound) audioSource.Play();
		Destroy(hpBar);
        // With every collider on the tank disabled, the wreck no longer collides or triggers.
        foreach (Collider c in transform.GetComponents<Collider>())
        {
            c.enabled = false;
        }       

        // Both sides get the death material, but only a non-player wreck is flagged to fade out
        // and be destroyed by TankController.
        tankController.applyDeathMaterial(!this.battleTank.isPlayerTank);
     
		GameObject death = (GameObject)Instantiate(DEATH);
		// The explosion is centred on the bounds of the child named body, which must have a
		// MeshRenderer.
		death.transform.position = transform.FindChild("body").GetComponent<MeshRenderer>().bounds.center;
		if(battleTank.isPlayerTank) {
    		// For the player's tank, the battle stops and a crash dialog reports the cash earned.
    		GameObject.Find("Canvas").GetComponent<BattleController>().isActive = false;
    		GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/DialogTankCrashed"));
    	    dialog.transform.parent = GameObject.Find("Canvas").transform;
    	    dialog.transform.localScale = new Vector3(1, 1, 1);
    	    // A zero offset and a zero size delta make the dialog match its anchor rectangle
    	    // inside the Canvas.
    	    dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2();
    	    dialog.GetComponent<RectTransform>().sizeDelta = new Vector2();
    	    dialog.GetComponent<DialogTankCrashed>().init(battleTank.cash);
    	}
    }

    public void Update()
    {
        // Pitch is 0.7 at rest and rises by 0.5 for each 6 units per second, capped at 1.2. A
        // speed of 3 gives 0.95, and any speed of 6 or more gives 1.2.
        pitchV = 0.7f + (rigidB.velocity.magnitude / 6) * 0.5f;
        if(pitchV > 1.2f) pitchV = 1.2f;

        if (!battleTank.isDead)
        {
            // While the tank is alive, its x position, roll and yaw are pinned, so it moves only
            // in the y-z plane. A dead tank is left free.
            Vector3 position = transform.position;
            position.x = 0;
            transform.position = position;
            Vector3 rotation = transform.eulerAngles;
            rotation.y = yRot;
            rotation.z = 0;
            transform.eulerAngles = rotation;
        }

        if (moveAudioSource != null && !battleTank.isDead)
        {
            moveAudioSource.pitch = pitchV;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The dialog is renamed below to the name this lookup uses, so touching the end point
        // again opens no second dialog.
        if(battleTank.isPlayerTank && other.name == "END_LEVEL_POINT" && GameObject.Find("DialogLevelCompleate") == null) {
            moveAudioSource.Stop();
            GameObject.Find("Canvas").GetComponent<BattleController>().isActive = false;
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/DialogLevelCompleate"));
            dialog.name = "DialogLevelCompleate";
            dialog.transform.parent = GameObject.Find("Canvas").transform;
            dialog.transform.localScale = new Vector3(1, 1, 1);
            dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2();
            dialog.GetComponent<RectTransform>().sizeDelta = new Vector2();
            dialog.GetComponent<DialogLevelCompleate>().init(battleTank.cash);
        }
    }

    void OnCollisionEnter(Collision col)
    {        
        // Only tank-to-tank contact counts. Each tank runs this handler for itself, so both sides
        // can take damage.
        PlayerTank playerTank = col.gameObject.GetComponent<PlayerTank>();
        if (playerTank != null)
        {
            // colForce works out to otherMass × |relativeVelocity| / (ownMass + otherMass). For
            // equal masses meeting at a relative speed of 4, colForce is 2 and the damage is 20.
            Vector3 velocity = col.rigidbody.mass * col.relativeVelocity / (rigidB.mass + col.rigidbody.mass) / rigidB.mass;
            float colForce = (velocity * rigidB.mass).magnitude;

            // Weak bumps below 1 are ignored, and so are collisions between two non-player tanks.
            if (colForce < 1 || (!battleTank.isPlayerTank && !playerTank.battleTank.isPlayerTank))
            {
                return;
            }

            // A force of 5 gives 50 damage; applyDamage caps it at the hp left.
            int damage = (int)(colForce * 10);
            // applyDamage returns the damage actually applied, which is the value the HP bar and
            // reward use.
            damage = battleTank.applyDamage(damage);
            if (guiHPBar)
            {
                guiHPBar.hitDamage(damage);
            }
            // When an enemy is rammed, the player tank it refers to earns damage × 0.8 × the
            // enemy's level. For example, 20 damage at level 3 gives (int)96 / 2 = 48.
            if (this.GetType() == typeof(EnemyTank))
            { 
                ((EnemyTank)this).playerTank.battleTank.cash += (int)(damage * 1.6f * battleTank.infoTank.level) / 2;
            }
            if (battleTank.isDead)
            {
                if (!battleTank.isPlayerTank)
                {
                    // Only non-player deaths count toward the ram kill counter.
                    Game.instance.incrementRamKilledTanks();
                }
                onDeath();
            }
        }
    }

    /// <summary>
    /// Each type has a firing range: 30 for TANK, 38 for AT_SPG and 70 for SPG. Any other type gets
    /// 0, so Shell's range check then passes only at zero distance.
    /// </summary>
    public static float getRange(int type)
    {
        switch (type)
        {
            case (int)TANK_TYPE.TANK:
                return 30;
            case (int)TANK_TYPE.AT_SPG:
                return 38;
            case (int)TANK_TYPE.SPG:
                return 70;
            default:
                return 0;
        }
    }
}
