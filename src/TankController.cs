/*
 * Animates and drives a tank's running gear. Start finds the numbered wheels w1, w2, … with their
 * bones b1, …, the idler wheels n1, …, both tracks, the turret, the gun and the centre of mass by
 * child name, adds a WheelCollider for each wheel and sets the per-wheel mass. Input arrives
 * through move/stopMove and moveGun/stopMoveGun, and PlayerTank sets playerTank. Each Update fades
 * a flagged wreck, turns the gun within its limits and moves the wheels and bones onto the ground.
 * It also spins the wheels, scrolls the track textures from the averaged wheel rpm, sets motor and
 * brake torque, and copies the public tuning fields into every collider again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Отвечает за визуальную часть танка
/// колеса, гусеницы и башня
/// </summary>
public class TankController : MonoBehaviour
{
    #region Types

    /// <summary>
    /// Per-wheel state: the visual wheel, its bone, the generated collider, their starting local
    /// poses and the accumulated spin angle in degrees.
    /// </summary>
    public class WheelData
    {
        public Transform wheelTransform;
        public Transform boneTransform;
        public WheelCollider col;
        public Vector3 wheelStartPos;
        public Vector3 boneStartPos;
        public float rotation;
        public Quaternion startWheelAngle;

    }

    #endregion
    /// <summary>
    /// When wheelOffset is non-zero it is added to the derived wheel radius. Otherwise a non-zero
    /// wheelRadius replaces it, and with both at 0 the radius comes from the collider.
    /// </summary>
    public float wheelRadius;
    public float wheelOffset;
    /// <summary>
    /// How far an airborne wheel hangs below its start height; 0 means suspensionDist / 2 / 0.8 is
    /// used instead.
    /// </summary>
    public float wheelSuspensionDist;
    public float forceAppPointDist;
    public Material deathMaterial;
    public Material trackMaterial;
    /// <summary>
    /// Rigidbody speed stored at the end of updateWheels, so calculateMotorForce sees the previous
    /// frame's value.
    /// </summary>
    private float magnitude;
    public float trackTextureSpeed = 1;
    public float forwardTorque = 900;
    public float brakeTorque = 300;
    /// <summary>
    /// This value is replaced in Start by rigidbody mass / 1.8 / wheel count, so 36000 with 10
    /// wheels gives 2000 per collider.
    /// </summary>
    public float mass = 20;
    public float wheelDampingRate = 0.25f;
    public float suspensionDist = 0.06f;
    public float spring = 100000;
    public float damper = 10000;
    public float extremumSlip = 0.4f;
    public float extremumValue = 1f;
    public float AsymptoteSlip = 0.8f;
    public float AsymptoteValue = 0.5f;
    public float stiffnes = 1.6f;
    public Transform COM;
    public Transform top;
    public Transform gun;
    public Transform gunPoint;
    public PlayerTank playerTank;
    private float trackTextureOffset;
    private List<Transform> tracks = new List<Transform>();
    private List<Transform> neutralWheels = new List<Transform>();
    private List<WheelData> wheelDatas = new List<WheelData>();
    /// <summary>
    /// Drive direction, normally -1, 0 or 1.
    /// </summary>
    private float accelerate;
    private float gunMoveDirection;
    /// <summary>
    /// Gun pitch limits in degrees, compared with the gun's local x angle.
    /// </summary>
    public float maxAngle = 350;
    public float minAngle = 270;
    public float shellSize = 100;
    /// <summary>
    /// Set by applyDeathMaterial; while true, Update fades the tank out and finally destroys it.
    /// </summary>
    private bool isDeath;

    void Start()
    {
        // The search stops at the first missing wN, so numbering must have no gaps. Each wN needs
        // a matching bN, because setupWheels reads the bone's position.
        bool next = true;
        int i = 1;
        while (next)
        {
            next = false;
            Transform wheel = transform.FindChild("w" + i);
            Transform bone = transform.FindChild("b" + i);
            if (wheel != null)
            {
                wheelDatas.Add(setupWheels(wheel, bone));
                next = true;
            }
            i++;
        }
        next = true;
        i = 1;
        while (next)
        {
            next = false;
            Transform n = transform.FindChild("n" + i);
            if (n != null)
            {
                neutralWheels.Add(n);
                next = true;
            }
            i++;
        }
        // Both ltrack and rtrack must exist, because later loops use them without null checks.
        tracks.Add(transform.FindChild("ltrack"));
        tracks.Add(transform.FindChild("rtrack"));

        top = transform.FindChild("top");
        gun = transform.FindChild("gun");
        gunPoint = gun.FindChild("gunPoint");
        COM = transform.FindChild("COM");
        GetComponent<Rigidbody>().centerOfMass = COM.localPosition;
        // Each tank gets its own copy of the material, so fading its alpha leaves other tanks
        // untouched.
        deathMaterial = new Material(Resources.Load<Material>("Tanks/DeadMaterial"));

        foreach (Transform track in tracks)
        {
            // One track material is built from the death material copy with the first track's
            // texture, and both tracks share it.
            if(!trackMaterial) {
                trackMaterial = new Material(deathMaterial);
                trackMaterial.mainTexture = track.GetComponent<SkinnedMeshRenderer>().material.mainTexture;
            }
            track.GetComponent<SkinnedMeshRenderer>().material = trackMaterial;
        }
        // Runs after the wheel scan, so the count is known; with no wheels this divides by zero.
        mass = GetComponent<Rigidbody>().mass / 1.8f / wheelDatas.Count;
        updateParams();
    }

    /// <summary>
    /// Only direct children with a MeshRenderer get the death material. The argument decides
    /// whether the fade-out starts.
    /// </summary>
    public void applyDeathMaterial(bool isDeath)
    {
        this.isDeath = isDeath;
        foreach (Transform child in transform)
        {
            MeshRenderer renderer = child.GetComponent<MeshRenderer>();
            if (renderer)
            {
                renderer.material = deathMaterial;
            }
        }
    }

    public void move(int direction)
    {
        accelerate = direction;
    }

    /// <summary>
    /// Motion stops only if the released direction is the current one. If forward is pressed, then
    /// back, and forward is released, the tank keeps reversing.
    /// </summary>
    public void stopMove(int stopDirection)
    {
        if(this.accelerate == stopDirection) this.accelerate = 0;
    }

    public void moveGun(int direction)
    {
        this.gunMoveDirection = direction;
    }

    public void stopMoveGun(int stopDirection)
    {
        if (this.gunMoveDirection == stopDirection) this.gunMoveDirection = 0;
    }

    void Update()
    {
        if (isDeath)
        {
            Color newC = deathMaterial.color;
            // Alpha drops by 0.15 per second down to 0.7, then by 0.45 per second. From 1 that
            // takes about 2 + 1.56 seconds before the object is destroyed.
            newC.a -= 0.15f * Time.deltaTime * (newC.a > 0.7f ? 1 : 3);
            deathMaterial.color = newC;
            foreach (Transform track in tracks)
            {
                track.GetComponent<SkinnedMeshRenderer>().material.color = newC;
            }
            if (deathMaterial.color.a <= 0)
            {
                Destroy(gameObject);
            }
        }
        if (this.gunMoveDirection > 0)
        {
            // The gun's x angle and both limits are in degrees, compared the short way round.
            if (Mathf.DeltaAngle(maxAngle, gun.localEulerAngles.x) > 0)
            {
                gun.Rotate(new Vector3(-10 * Time.deltaTime, 0, 0));
            }
        }
        else if (this.gunMoveDirection < 0)
        {
            if (Mathf.DeltaAngle(minAngle, gun.localEulerAngles.x) < 0)
            {                
                gun.Rotate(new Vector3(10 * Time.deltaTime, 0, 0));
            }
        }
        
        // A dead tank's drive input is cleared, so it only brakes.
        if (playerTank != null && playerTank.battleTank.isDead)
        {
            accelerate = 0;
        }        
        updateWheels(this.accelerate);
        // The tuning fields are written to the colliders every frame, so changes to them apply at
        // once.
        updateParams();
    }

    private void updateParams()
    {
        foreach (WheelData wd in wheelDatas)
        {
            WheelCollider col = wd.col;
            col.mass = mass;
            col.wheelDampingRate = wheelDampingRate;
            col.suspensionDistance = suspensionDist;
            col.forceAppPointDistance = forceAppPointDist;

            JointSpring suspensionSpring = col.suspensionSpring;
            suspensionSpring.spring = spring;
            suspensionSpring.damper = damper;            
            col.suspensionSpring = suspensionSpring;

            WheelFrictionCurve forwardFriction = col.forwardFriction;
            forwardFriction.extremumSlip = extremumSlip;
            forwardFriction.extremumValue = extremumValue;
            forwardFriction.asymptoteSlip = AsymptoteSlip;
            forwardFriction.asymptoteValue = AsymptoteValue;
            forwardFriction.stiffness = stiffnes;
            col.forwardFriction = forwardFriction;
        }
    }
      
    /// <summary>
    /// Makes a collider object under the tank at the wheel's position, aligned with the tank. Its
    /// radius is 90% of half the wheel mesh height, so a mesh 1 unit tall gives 0.45.
    /// CalculateWheelPosition divides by 0.9 to recover the visual radius.
    /// </summary>
    private WheelData setupWheels(Transform wheel, Transform bone)
    {
        WheelData wheelData = new WheelData();

        // Create wheel collider as a sibling, parented to vehicle.
        GameObject colliderObject = new GameObject("Collider_" + wheel.name);
        colliderObject.transform.parent = transform;        
        colliderObject.transform.position = wheel.position;
        colliderObject.transform.localRotation = Quaternion.Euler(0, 0, 0);

        WheelCollider collider = (WheelCollider)colliderObject.AddComponent(typeof(WheelCollider));
        collider.radius = wheel.GetComponent<MeshRenderer>().bounds.size.y / 2 * 0.9f;

        wheelData.wheelTransform = wheel;
        wheelData.boneTransform = bone;
        wheelData.col = collider;
        wheelData.wheelStartPos = wheel.transform.localPosition;
        wheelData.boneStartPos = bone.transform.localPosition;        
        wheelData.startWheelAngle = wheel.transform.localRotation;        
        return wheelData;
    }

    private void updateWheels(float accel)
    {
        float dt = Time.deltaTime;
        // One shared rpm drives every wheel, so all wheels spin together.
        float smoothRotatePerMinute = CalculateSmoothRpm(wheelDatas);
        foreach (WheelData wd in wheelDatas)
        {
            Transform w = wd.wheelTransform;
            Vector3 wheelPos = CalculateWheelPosition(wd.wheelTransform, wd.col, wd.wheelStartPos);
            wd.boneTransform.localPosition = wheelPos;
            w.localPosition = wheelPos;            
            // rpm becomes degrees per second through × 360 / 60, so 60 rpm turns 360° each second.
            // Repeat keeps the angle within 0 to 360.
            wd.rotation = Mathf.Repeat(wd.rotation + dt * smoothRotatePerMinute * 360.0f / 60.0f, 360f);            
            wd.wheelTransform.localRotation = Quaternion.Euler(wd.rotation, wd.startWheelAngle.y, wd.startWheelAngle.z);                     
            calculateMotorForce(wd.col, accel);
        }

        // The track offset advances by rpm × trackTextureSpeed / 60 per second and wraps within 0
        // to 1. It is applied negated along the texture's v axis.
        trackTextureOffset = Mathf.Repeat(trackTextureOffset + dt * smoothRotatePerMinute * trackTextureSpeed / 60.0f, 1f);
        foreach (Transform track in tracks)
        {            
            track.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, -trackTextureOffset));
        }
        // Idler wheels copy the first wheel's spin, so there must be at least one wheel.
        for (int i = 0; i < neutralWheels.Count; i++)
        {
            neutralWheels[i].localRotation = Quaternion.Euler(wheelDatas[0].rotation, wheelDatas[0].startWheelAngle.y, wheelDatas[0].startWheelAngle.z);
        }
        magnitude = GetComponent<Rigidbody>().velocity.magnitude;
    }

    /// <summary>
    /// Averages rpm over the grounded wheels, or over all wheels when none is grounded, then halves
    /// it. Grounded rpms of 100 and 120, with an airborne wheel at 300, give 110 × 0.5 = 55.
    /// </summary>
    private float CalculateSmoothRpm(List<WheelData> w)
    {
        float result = 0;
        List<int> groundedWheels = new List<int>();
        for (int i = 0; i < w.Count; i++)
        {
            if (w[i].col.isGrounded)
            {
                groundedWheels.Add(i);
            }
        }
        if (groundedWheels.Count == 0)
        {
            foreach (WheelData wh in w)
            {
                result += wh.col.rpm;
            }
            result /= w.Count;
        }
        else
        {
            for (int i = 0; i < groundedWheels.Count; i++)
            {
                result += w[groundedWheels[i]].col.rpm;
            }
            result /= groundedWheels.Count;
        }
        return result * 0.5f;
    }

    /// <summary>
    /// A grounded wheel's local y is shifted so its centre sits the chosen radius above the hit
    /// point along the tank's up axis. An airborne wheel hangs below its start height; with the
    /// defaults that is 0.06 / 2 / 0.8 = 0.0375.
    /// </summary>
    private Vector3 CalculateWheelPosition(Transform w, WheelCollider col, Vector3 startPos)
    {
        WheelHit hit;
        Vector3 lp = w.localPosition;

        if (col.GetGroundHit(out hit))
        {
            if(wheelRadius == 0 && wheelOffset == 0) {
                lp.y -= Vector3.Dot(w.position - hit.point, transform.up) - (col.radius / 0.9f);
            } else if (wheelOffset != 0) {
                lp.y -= Vector3.Dot(w.position - hit.point, transform.up) - (col.radius / 0.9f + wheelOffset);
            } else {
                lp.y -= Vector3.Dot(w.position - hit.point, transform.up) - wheelRadius;
            }            
        }
        else
        {
            if(wheelSuspensionDist == 0) {
                lp.y = startPos.y - (suspensionDist / 2 / 0.8f);
            } else {
                lp.y = startPos.y - wheelSuspensionDist;
            }
        }

        return lp;
    }
    
    /// <summary>
    /// Torques change only while the wheel touches ground; an airborne wheel keeps the values from
    /// its last grounded frame.
    /// </summary>
    public void calculateMotorForce(WheelCollider col, float accel)
    {
        WheelHit hit;
        if (col.GetGroundHit(out hit))
        {
            // With no input the wheel coasts under the brake, which doubles once speed exceeds 7.
            if (accel == 0)
            {
                col.motorTorque = 0;
                if(magnitude > 7) {
                    col.brakeTorque = brakeTorque * 2;
                } else {
                    col.brakeTorque = brakeTorque;
                }
            }
            else
            {
                col.brakeTorque = 0;
                // Tanks and AT-SPGs use the faster torque steps both ways. Other types only use them
                // when going forward, and reversing uses lower speed steps.
                if (accel > 0 || playerTank.battleTank.infoTank.type == (int)TANK_TYPE.TANK || playerTank.battleTank.infoTank.type == (int)TANK_TYPE.AT_SPG)
                {
                    if (magnitude < 3.5f) {
                        col.motorTorque = accel * forwardTorque;
                    } else if (magnitude < 5.5f) {
                        col.motorTorque = accel * forwardTorque * 0.48f;
                    } else if (magnitude < 8f) {
                        col.motorTorque = accel * forwardTorque * 0.15f;
                    } else {
                        col.motorTorque = 0;
                    }
                }
                else
                {
                    // The slower bands cut torque at speeds 1, 2.5 and 4, and give no torque from
                    // 4 upward.
                    if (magnitude < 1) {
                        col.motorTorque = accel * forwardTorque;
                    } else if (magnitude < 2.5f) {
                        col.motorTorque = accel * forwardTorque * 0.48f;
                    } else if (magnitude < 4f) {
                        col.motorTorque = accel * forwardTorque * 0.15f;
                    } else {
                        col.motorTorque = 0;
                    }
                }
            }
            // When the wheel spins against the requested direction, a doubled brake is added on
            // top of the motor torque set above.
            if (col.rpm > 0 && accel < 0)
            {
                col.brakeTorque = brakeTorque * 2;
            }
            else if (col.rpm < 0 && accel > 0)
            {
                col.brakeTorque = brakeTorque * 2;
            }
        }
    }
}
