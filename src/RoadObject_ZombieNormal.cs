/*
 * Drives one pooled road zombie through its life: spawn and randomised pose, idle or walking, an
 * attack run toward the player's vehicle, an optional ride clinging to the vehicle, and death as a
 * ragdoll or removal. Activate resets the state, then UpdateObject, LateUpdate and FixedUpdate
 * advance it each frame. OnHit, OnHitByBullet, OnCriticalHit and OnExploded turn collisions and
 * shots into animation, ragdoll physics, effects and mission, score and beast-mode bookkeeping.
 * RagdollMode is the single switch between the animated body and the physics body, and Deactivate
 * returns the object to rest. Most timing and branching depends on flags kept on this instance,
 * plus one static ragdoll timestamp shared by every zombie.
 */
using System;
using System.Collections;
using UnityEngine;

public class RoadObject_ZombieNormal : RoadObject
{
    public LmUpdater lmUpdater;

    public Animation actor;

    public Transform bip0;

    public Transform bipHead;

    public SoftShadow_Zombie shadow;

    public ZombieRandomizer randomizer;

    public SkinnedMeshRenderer skinnedMeshRenderer;

    public Transform eyeParent;

    /// <summary>
    /// Forward movement rate in world units per second. Idle poses use 0, walks 0.5, chases 1 and a
    /// road attack 10 to 18.
    /// </summary>
    protected float speed;

    /// <summary>
    /// Unit direction the zombie moves in. walkVel is this scaled by speed, and LateUpdate applies
    /// walkVel outside turret mode.
    /// </summary>
    protected Vector3 walkDir;

    protected Vector3 walkVel;

    /// <summary>
    /// True while the physics body drives the zombie. UpdateObject then reads zPos from bip0, and
    /// OnSpotted uses this flag to enable or disable the ragdoll colliders.
    /// </summary>
    protected bool ragdollMode;

    protected bool isExploded;

    /// <summary>
    /// Distance ahead of the vehicle along z at which an attacking zombie starts its run. It is
    /// rolled between 50 and 150 on each Activate.
    /// </summary>
    protected float attackRadius;

    /// <summary>
    /// Attack phase: 0 is none, 1 is roaring or turning into the run, 2 is running at the vehicle.
    /// </summary>
    protected int attackState;

    protected bool willAttack;

    /// <summary>
    /// Set while the slicing clip plays. LateUpdate and OnHit ignore the zombie until a delayed
    /// call switches it to ragdoll.
    /// </summary>
    protected bool die_animation;

    protected Rigidbody rb;

    /// <summary>
    /// Roar decision: 0 means not yet rolled, 1 means it roared, 2 means it will not roar. The roll
    /// happens only from state 0, so each activation rolls at most once.
    /// </summary>
    protected int roarState;

    protected bool needActor;

    public Rigidbody[] rd_bodies = new Rigidbody[0];

    public Collider[] rd_colliders = new Collider[0];

    protected Vector3[] localPos = new Vector3[0];

    protected Vector3[] snapshotPos = new Vector3[0];

    protected Quaternion[] snapshotRot = new Quaternion[0];

    protected bool hasRagDollMode = true;

    /// <summary>
    /// Hanging phase: -1 means free. 0 means an attach was tried once this activation. 1 and 2 mean
    /// the zombie is attaching to or riding the vehicle, and RemoveHangingFromVehicle acts only
    /// from 2.
    /// </summary>
    protected int hangingState = -1;

    /// <summary>
    /// Bip0 z position sampled by FixedUpdate about every 0.3 s to detect a ragdoll that has
    /// stopped moving forward. -1 means no sample has been taken yet.
    /// </summary>
    protected float lastZPos = -1f;

    /// <summary>
    /// Time.time of the last hit-reaction clip, or -1 if none. It gives hit reactions a one second
    /// cooldown.
    /// </summary>
    private float wasHit = -1f;

    /// <summary>
    /// Static, so it is shared by all zombies. It holds the last time any zombie went ragdoll, and
    /// vehicle collisions use it to decide between knocking a zombie down and splashing it.
    /// </summary>
    private static float lastRagdollTime = 0;

    protected Transform vhcTr;

    public bool CanHanging = true;

    private bool hyperAttacked;

    private KeepAttached eye;

    private float attackStateTime;

    private float attackRoarDuration;

    protected bool screamed;

    private bool canMoveToVehicle;

    /// <summary>
    /// Countdown to the next line-of-sight raycast in turret mode. Each activation and each cast
    /// sets it to a random 0 to 2 s, so zombies do not all cast in the same frame.
    /// </summary>
    private float raycastTime;

    protected float lastZPosUpdated;

    /// <summary>
    /// Number of voice clips started by StartZombieVoice during this activation. The repeats stop
    /// once it reaches 4, and Deactivate resets it.
    /// </summary>
    private int sound;

    /// <summary>
    /// Last mode passed to RagdollMode: 0 for a plain fall, 1 for sliced, 2 for a random hit. It is
    /// stored even when the ragdoll state does not change.
    /// </summary>
    protected int ragdollModeNum;

    protected override void Init()
    {
        base.Init();
        // Caches the head bone. Activate rescales it and the critical-hit code uses it.
        bipHead = Util.FindChildWithName(transform, "Bip001 Head");
    }

    /// <summary>
    /// Records the local position and rotation of every skinned bone into the snapshot arrays, one
    /// entry per bone index. Activate calls this only while snapshotRot is still empty, so it runs
    /// once per instance.
    /// </summary>
    protected void SetSnapshot()
    {
        SkinnedMeshRenderer meshRenderer = actor.GetComponentInChildren<SkinnedMeshRenderer>();
        snapshotPos = new Vector3[meshRenderer.bones.Length];
        snapshotRot = new Quaternion[meshRenderer.bones.Length];
        for (int i = 0; i < meshRenderer.bones.Length; i++)
        {
            snapshotPos[i] = meshRenderer.bones[i].localPosition;
            snapshotRot[i] = meshRenderer.bones[i].localRotation;
        }
    }

    protected void GetSnapshot()
    {
    }

    /// <summary>
    /// One-time pool setup. It makes the ragdoll bodies non-kinematic, hides the bip0 physics
    /// skeleton, caches the root Rigidbody and turns the animation off until Activate.
    /// </summary>
    public override void PreWarm()
    {
        base.PreWarm();
        foreach (Rigidbody body in rd_bodies)
        {
            body.isKinematic = false;
        }
        bip0.gameObject.SetActive(value: false);
        rb = GetComponent<Rigidbody>();
        actor.enabled = false;
        if (type == eRoadObjectType.zombie_jumper)
        {
            // Jumpers play their Jump clip 1.55 times faster. The run clip is multiplied by 1, so
            // it keeps its speed.
            actor["Jump"].speed *= 1.55f;
            actor["run"].speed *= 1f;
        }
        lastRagdollTime = 0f;
        // Multiplies the mass of every child Rigidbody, including inactive ones, by 4. A second
        // call would multiply again, to 16 times, so this relies on PreWarm running once.
        Rigidbody[] childBodies = transform.GetComponentsInChildren<Rigidbody>(includeInactive: true);
        foreach (Rigidbody childBody in childBodies)
        {
            childBody.mass *= 4f;
        }
    }

    /// <summary>
    /// Presets whether the next Activate makes this zombie an attacker. Activate ORs its own random
    /// roll with this value.
    /// </summary>
    public void SetWillAttack(bool b)
    {
        willAttack = b;
    }

    /// <summary>
    /// Forces the attack straight into phase 1. UpdateObject then plays the roar or run on the next
    /// frame it runs the attack switch.
    /// </summary>
    public void StartAttack()
    {
        willAttack = true;
        attackState = 1;
    }

    public override void Activate()
    {
        // A second Activate while already active does nothing, so the random pose and attack roll
        // are not redone.
        if (isActive)
        {
            return;
        }
        if (snapshotRot.Length == 0)
        {
            SetSnapshot();
        }
        else
        {
            GetSnapshot();
        }
        vhcTr = GameLogic.Instance.vehicle.transform;
        isSpotted = false;
        base.Activate();
        // An attacker is one that was preset with SetWillAttack, or won a 35% roll, or is a
        // jumper.
        willAttack = willAttack || UnityEngine.Random.value < 0.35f || type == eRoadObjectType.zombie_jumper;
        tr.eulerAngles = new Vector3(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        if (willAttack || type == eRoadObjectType.zombie_jumper)
        {
            // Attackers and jumpers get a yaw between 160 and 200 degrees, which replaces the
            // random heading set just above.
            tr.localEulerAngles = new Vector3(0f, UnityEngine.Random.Range(160f, 200f), 0f);
        }
        walkDir = tr.forward;
        // Puts the zombie back in animated mode. RagdollMode returns early when the mode is
        // unchanged, and this also re-inits the randomizer after an earlier ragdoll.
        RagdollMode(enable: false, 0);
        bip0.localPosition = new Vector3(0f, 0f, 0f);
        bip0.localEulerAngles = new Vector3(-90f, 90f, 0f);
        hangingState = -1;
        resetLastZ();
        if (shadow != null)
        {
            shadow.CalcShadow(bip0.position, forceCalc: true);
        }
        isExploded = false;
        die_animation = false;
        speed = 0f;
        // Example: with a radius of 80 and the vehicle at z 200, UpdateObject starts the attack
        // once this zombie's zPos drops below 280.
        attackRadius = UnityEngine.Random.Range(50f, 150f);
        actor.enabled = true;
        roarState = 0;
        // Must run after speed is zeroed, because it picks the pose and sets speed, the collider
        // height and possibly willAttack and roarState.
        SetRandomAnimation();
        screamed = false;
        canMoveToVehicle = false;
        isActive = true;
        bipHead.transform.localScale = Vector3.one;
        lmUpdater.SetLM(force: true);
        // The eye effect is created only in turret mode and only once per instance. Later
        // activations reuse it.
        if (eye == null && GameLogic.Instance.gameMode.IsTurretMode)
        {
            eye = UnityEngine.Object.Instantiate(Resources.Load<KeepAttached>("GreenEye"));
            eye.transform.parent = base.transform;
            eye.target = eyeParent;
        }
        hyperAttacked = false;
        raycastTime = UnityEngine.Random.Range(0f, 2f);
        collider.enabled = true;
    }

    /// <summary>
    /// Turns the zombie toward the vehicle at about one degree-fraction per frame, using a
    /// LerpAngle factor of deltaTime. Only yaw is kept, so the body never tilts. walkDir then
    /// follows the new facing.
    /// </summary>
    private void LookAtVehicle()
    {
        Vector3 oldAngles = base.transform.eulerAngles;
        tr.LookAt(GameLogic.Instance.vehicle.transform);
        Vector3 newAngles = tr.eulerAngles;
        newAngles.x = 0f;
        newAngles.y = Mathf.LerpAngle(oldAngles.y, newAngles.y, Time.deltaTime * 1f);
        newAngles.z = 0f;
        tr.eulerAngles = newAngles;
        walkDir = base.transform.forward;
    }

    /// <summary>
    /// When the zombie comes into view, its ragdoll colliders are switched to match ragdollMode and
    /// its animation is restarted. A zombie already flagged as hit is skipped after the base call.
    /// </summary>
    public override void OnSpotted()
    {
        base.OnSpotted();
        if (isHit)
        {
            return;
        }
        foreach (Collider rdCollider in rd_colliders)
        {
            rdCollider.enabled = ragdollMode;
        }
        actor.enabled = true;
        // The soft shadow is shown unless the quality is ultra on a device that supports real
        // shadows.
        if (shadow != null && (User.Quality != eQuality.ultra || !SystemInfo.supportsShadows))
        {
            shadow.gameObject.SetActive(value: true);
            shadow.CalcShadow(bip0.position, forceCalc: true);
        }
    }

    public override void UpdateObject()
    {
        base.UpdateObject();
        // While riding the vehicle, the zombie's z tracks the vehicle and its root body is kept
        // asleep. A drop below speed 20 throws it off.
        if (hangingState > 0)
        {
            zPos = vhcTr.position.z;
            rb.Sleep();
            if (GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed < 20f)
            {
                RemoveHangingFromVehicle();
            }
        }
        else
        {
            if (isHit && shadow != null)
            {
                shadow.CalcShadow(bip0.position, forceCalc: false);
            }
            // In ragdoll mode the physics skeleton carries the body, so zPos follows bip0 instead
            // of the root.
            if (ragdollMode)
            {
                zPos = bip0.transform.position.z;
            }
            if (isHit)
            {
                return;
            }
            // AI runs only for an unhurt zombie (health at least 100) while the run is in progress
            // or has just run out of fuel.
            if (health >= 100f && (GameLogic.Instance.State == GameLogic.eState.inprogress || GameLogic.Instance.State == GameLogic.eState.endedFuel))
            {
                if (GameLogic.Instance.gameMode.IsTurretMode && Vector3.Distance(GameLogic.Instance.vehicle.transform.position, base.transform.position) < 40f)
                {
                    if (raycastTime < 0f)
                    {
                        // The ray aims from half a unit above the zombie toward the point half a
                        // unit above the vehicle. The next line moves the origin back 1 unit, and
                        // the length is the plain zombie-to-vehicle distance, so the ray stops 1
                        // unit short of the target point. Example: at 10 units apart it starts 1
                        // unit behind the zombie and travels 10 units.
                        Ray ray = new Ray(base.transform.position + Vector3.up * 0.5f, GameLogic.Instance.vehicle.transform.position + Vector3.up * 0.5f - (base.transform.position + Vector3.up * 0.5f));
                        ray.origin -= ray.direction.normalized * 1f;
                        // Only hits on the layers in the mask count as blockers. An unblocked line
                        // lets the zombie approach the vehicle.
                        if (!Physics.Raycast(ray, out var _, Vector3.Distance(tr.position, GameLogic.Instance.vehicle.transform.position), 512))
                        {
                            canMoveToVehicle = true;
                        }
                        else
                        {
                            canMoveToVehicle = false;
                        }
                        raycastTime = UnityEngine.Random.Range(0f, 2f);
                    }
                    raycastTime -= Time.deltaTime;
                    if (canMoveToVehicle)
                    {
                        // A standing zombie that gains line of sight picks, with even odds, a walk
                        // at 0.5 or a chase at 1. Each starts at a random clip time so that
                        // zombies do not move in sync.
                        if (speed == 0f)
                        {
                            if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                            {
                                int walkCount = 4;
                                int walkIndex = UnityEngine.Random.Range(0, walkCount) + 1;
                                actor["walking_" + walkIndex].time = UnityEngine.Random.Range(0f, actor["walking_" + walkIndex].length - 0.1f);
                                actor.Play("walking_" + walkIndex);
                                speed = 0.5f;
                            }
                            else
                            {
                                int chaseCount = 4;
                                int chaseIndex = UnityEngine.Random.Range(0, chaseCount) + 1;
                                actor["chase_" + chaseIndex].time = UnityEngine.Random.Range(0f, actor["chase_" + chaseIndex].length - 0.1f);
                                actor.Play("chase_" + chaseIndex);
                                speed = 1f;
                            }
                        }
                        LookAtVehicle();
                    }
                }
                // Starts the attack once the spotted attacker is within attackRadius ahead of the
                // vehicle. In turret mode it also needs line of sight, and there the roar is given
                // 1 s.
                if (isSpotted && attackState == 0 && willAttack && GameLogic.Instance != null && GameLogic.Instance.vehicle != null && zPos < GameLogic.Instance.vehicle.transform.position.z + attackRadius)
                {
                    if (GameLogic.Instance.gameMode.IsTurretMode)
                    {
                        if (canMoveToVehicle)
                        {
                            attackState = 1;
                            attackRoarDuration = 1f;
                        }
                    }
                    else
                    {
                        attackState = 1;
                        attackRoarDuration = 0f;
                    }
                }
                if (attackState > 0)
                {
                    if (shadow != null)
                    {
                        shadow.CalcShadow(bip0.position, forceCalc: false);
                    }
                    attackStateTime += Time.deltaTime;
                }
                // Phase 1 plays its entry animation once, guarded by screamed, and then moves to
                // phase 2 when attackStateTime passes attackRoarDuration. Phase 2 steers and sets
                // walkVel every frame.
                switch (attackState)
                {
                    case 1:
                        if (!screamed)
                        {
                            attackRoarDuration = 0f;
                            if (type == eRoadObjectType.zombie_jumper)
                            {
                                actor.CrossFade("run", 0.2f);
                            }
                            else if (GameLogic.Instance.gameMode.IsTurretMode)
                            {
                                string roarAnim = "idle_2";
                                actor.CrossFade(roarAnim, 0.3f);
                            }
                            else
                            {
                                float runRoll = UnityEngine.Random.value;
                                if (runRoll < 0.33f)
                                {
                                    actor.CrossFade("run", 0.3f);
                                }
                                else if (runRoll < 0.66f)
                                {
                                    actor.CrossFade("run3", 0.3f);
                                }
                                else
                                {
                                    actor.CrossFade("run2", 0.3f);
                                }
                            }
                            // A running zombie stands at full height, so the box collider is set
                            // 2.5 tall with its centre at 1.25, which keeps its bottom on the
                            // ground.
                            if (collider is BoxCollider)
                            {
                                BoxCollider boxCollider = (BoxCollider)collider;
                                float attackHeight = 2.5f;
                                boxCollider.size = new Vector3(boxCollider.size.x, attackHeight, boxCollider.size.z);
                                boxCollider.center = new Vector3(boxCollider.center.x, attackHeight / 2f, boxCollider.center.z);
                            }
                            screamed = true;
                        }
                        if (attackStateTime > attackRoarDuration)
                        {
                            attackStateTime = 0f;
                            attackState = 2;
                            if (!GameLogic.Instance.gameMode.IsTurretMode)
                            {
                                // Road mode gives a run speed of 10 to 18. Turret mode sets 0
                                // here, because LateUpdate's turret movement is driven by the
                                // line-of-sight branch instead.
                                speed = UnityEngine.Random.Range(10f, 18f);
                            }
                            else
                            {
                                speed = 0f;
                            }
                        }
                        break;
                    case 2:
                        {
                            // Steers only while the zombie is more than 20 units ahead of the
                            // vehicle in z, or once the fuel has run out. Otherwise it keeps its
                            // last walkDir.
                            if (GameLogic.Instance != null && GameLogic.Instance.vehicle != null && (base.transform.position.z - GameLogic.Instance.vehicle.transform.position.z > 20f || GameLogic.Instance.State == GameLogic.eState.endedFuel))
                            {
                                Vector3 targetPos = GameLogic.Instance.vehicle.transform.position;
                                targetPos.y = base.transform.position.y;
                                // Aims one unit ahead of the vehicle's position at the zombie's
                                // own height, so the zombie does not climb or dip while steering.
                                Vector3 toTarget = targetPos + Vector3.forward - base.transform.position;
                                walkDir = toTarget.normalized;
                                if (toTarget.magnitude < 3f)
                                {
                                    // Within 3 units of a vehicle that is out of fuel and stopped,
                                    // a normal zombie starts one hyper attack and its voice loop.
                                    // Other cases just stop and idle.
                                    if (GameLogic.Instance.State == GameLogic.eState.endedFuel && type == eRoadObjectType.zombie_normal && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed == 0f)
                                    {
                                        if (!hyperAttacked)
                                        {
                                            hyperAttacked = true;
                                            speed = 0f;
                                            actor.CrossFade("hyperAttack_" + (UnityEngine.Random.Range(0, 4) + 1), 0.3f);
                                            StartCoroutine(StartZombieVoice());
                                        }
                                    }
                                    else
                                    {
                                        speed = 0f;
                                        if (type != eRoadObjectType.zombie_jumper)
                                        {
                                            actor.CrossFade("idle_2");
                                        }
                                        else
                                        {
                                            actor.CrossFade("zombie_idle");
                                        }
                                    }
                                }
                            }
                            walkVel = walkDir * speed;
                            break;
                        }
                }
            }
        }
    }

    protected void resetLastZ()
    {
        lastZPos = -1f;
        lastZPosUpdated = 0f;
    }

    /// <summary>
    /// Every physics step while in ragdoll mode, caps bip0's sideways speed to plus or minus 5 and
    /// its upward speed to 5, and leaves z free. About every 0.3 s it compares bip0's z with the
    /// last sample. If the body moved less than 1 unit and is not hanging, it returns without
    /// clamping, and it keeps returning until the body moves again.
    /// </summary>
    private void FixedUpdate()
    {
        if (hasRagDollMode)
        {
            if (lastZPosUpdated > 0.3f)
            {
                if (Math.Abs(lastZPos - bip0.transform.position.z) < 1f && hangingState <= 0)
                {
                    return;
                }
                lastZPos = bip0.position.z;
                lastZPosUpdated = 0f;
            }
            else
            {
                lastZPosUpdated += Time.fixedDeltaTime;
            }
            // Example: a velocity of (8, 9, 30) becomes (5, 5, 30), and (-7, -3, 30) becomes (-5,
            // -3, 30).
            Vector3 velocity = bip0.GetComponent<Rigidbody>().velocity;
            velocity.x = Mathf.Clamp(velocity.x, -5f, 5f);
            velocity.y = Mathf.Min(velocity.y, 5f);
            bip0.GetComponent<Rigidbody>().velocity = velocity;
        }
    }

    /// <summary>
    /// Runs after the animation each frame. It moves the animated body, rolls the one-time roar and
    /// tries the one-time attach to the vehicle. All of this is skipped while the slicing clip
    /// plays or the zombie is hanging.
    /// </summary>
    private void LateUpdate()
    {
        if (die_animation)
        {
            return;
        }
        if (hangingState > 0)
        {
            return;
        }
        if (!hasRagDollMode)
        {
            // In animated mode, moves the root body through MovePosition. Turret zombies go along
            // their facing only with line of sight, and road zombies go by walkVel.
            if (speed > 0f && isSpotted)
            {
                if (GameLogic.Instance.gameMode.IsTurretMode)
                {
                    if (canMoveToVehicle)
                    {
                        rb.MovePosition(rb.position + base.transform.forward * speed * Time.deltaTime);
                    }
                }
                else
                {
                    rb.MovePosition(rb.position + walkVel * Time.deltaTime);
                }
            }
            if (attackState > 0 && GameLogic.Instance && GameLogic.Instance.vehicle)
            {
                Vector3 position = GameLogic.Instance.vehicle.transform.position;
                position.y = rb.position.y;
                // During an attack, turns the body toward the vehicle at a rate of 5 times
                // deltaTime, under the same far-ahead or out-of-fuel rule used for steering.
                if (base.transform.position.z - GameLogic.Instance.vehicle.transform.position.z > 20f || GameLogic.Instance.State == GameLogic.eState.endedFuel)
                {
                    rb.MoveRotation(Quaternion.Lerp(rb.rotation, Quaternion.LookRotation(position - rb.position), Time.deltaTime * 5f));
                    if (shadow != null)
                    {
                        shadow.CalcShadow(bip0.position, forceCalc: true);
                    }
                }
            }
        }
        if (roarState == 0)
        {
            float distanceZ = base.transform.position.z - GameLogic.Instance.vehicle.transform.position.z;
            // The roar roll happens only while the zombie is between 0 and 20 units ahead of the
            // vehicle in z.
            if (distanceZ < 20f && distanceZ > 0f)
            {
                float roarChance = 0.2f;
                if (GameLogic.Instance.gameMode.IsTurretMode)
                {
                    roarChance = 0.35f;
                }
                // A value above 1 minus the chance gives roughly a 20% roar, or 35% in turret
                // mode. Example: a value of 0.85 is above 0.8, so the zombie roars outside turret
                // mode.
                bool roar = UnityEngine.Random.value > 1f - roarChance;
                roarState = ((!roar) ? 2 : 1);
                if (roar)
                {
                    AudioSource audioSource = SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombievoices_02, base.transform.position, 11);
                    if (audioSource != null)
                    {
                        // The voice is attached to the zombie so that it moves with it.
                        audioSource.transform.parent = base.transform;
                    }
                }
            }
        }
        if (hangingState == -1 && health >= 100f && !isHit)
        {
            float dx = GameLogic.Instance.vehicle.transform.position.x - base.transform.position.x;
            float dz = GameLogic.Instance.vehicle.transform.position.z - base.transform.position.z;
            // The attach window is a vehicle 1 to 3 units to the right in x and within 2 units in
            // z of an attacking zombie. Setting hangingState to 0 first means this test passes
            // once per activation, whether or not the attach succeeds.
            if (dz > -2f && dz < 2f && dx > 1f && dx < 3f && attackState > 0)
            {
                hangingState = 0;
                if (CanAttachZombieToVehicle())
                {
                    StartCoroutine(IE_StartHanging());
                    GameLogic.Instance.vehicle.OnCollideRoadObject(type);
                }
            }
        }
    }

    /// <summary>
    /// Picks the idle pose from one roll: under 0.25 it walks, under 0.5 it chases, under 0.92 it
    /// idles, under 0.96 it bites, and otherwise it crawls. Biting and crawling happen only when
    /// lying zombies are enabled, and turret mode forces the roll to 0.7, which always gives an
    /// idle. The box collider is then resized to the pose height and walkVel is recomputed.
    /// </summary>
    protected virtual void SetRandomAnimation()
    {
        float value = UnityEngine.Random.value;
        float newHeight = 2.5f;
        if (GameLogic.Instance.gameMode.IsTurretMode)
        {
            value = 0.7f;
        }
        if (value < 0.25f)
        {
            int walkCount = 4;
            int walkIndex = UnityEngine.Random.Range(0, walkCount) + 1;
            actor["walking_" + walkIndex].time = UnityEngine.Random.Range(0f, actor["walking_" + walkIndex].length - 0.1f);
            actor.Play("walking_" + walkIndex);
            speed = 0.5f;
        }
        else if (value < 0.5f)
        {
            int chaseCount = 4;
            int chaseIndex = UnityEngine.Random.Range(0, chaseCount) + 1;
            actor["chase_" + chaseIndex].time = UnityEngine.Random.Range(0f, actor["chase_" + chaseIndex].length - 0.1f);
            actor.Play("chase_" + chaseIndex);
            speed = 1f;
        }
        else if (value < 0.92f || !GameLogic.Instance.gameMode.IsLayZombieEnabled)
        {
            int idleCount = 5;
            int idleIndex = UnityEngine.Random.Range(0, idleCount) + 1;
            // Idle clips start at least 0.5 s before their end. Walk and chase clips use 0.1 s.
            actor["idle_" + idleIndex].time = UnityEngine.Random.Range(0f, actor["idle_" + idleIndex].length - 0.5f);
            actor.Play("idle_" + idleIndex);
            speed = 0f;
        }
        else if (value < 0.96f)
        {
            newHeight = 1f;
            actor.Play("biting");
            speed = 0f;
            willAttack = false;
            // A biting zombie is one unit 1 tall that never attacks or roars. It places a dead
            // body from the pool just below its feet, facing its yaw.
            DeadBodyPool.Instance.PutBody(base.transform.position - 0.171f * Vector3.up, Quaternion.Euler(0f, base.transform.eulerAngles.y, 0f));
            roarState = 2;
        }
        else
        {
            // A crawling zombie has a 0.5 tall collider, moves at walking speed and never attacks
            // or roars.
            newHeight = 0.5f;
            actor.Play("crawl");
            speed = 0.5f;
            willAttack = false;
            roarState = 2;
        }
        if (collider is BoxCollider)
        {
            BoxCollider boxCollider = (BoxCollider)collider;
            boxCollider.size = new Vector3(boxCollider.size.x, newHeight, boxCollider.size.z);
            boxCollider.center = new Vector3(boxCollider.center.x, newHeight / 2f, boxCollider.center.z);
        }
        walkVel = walkDir * speed;
        if (speed > 0f && shadow != null)
        {
            shadow.CalcShadow(bip0.position, forceCalc: true);
        }
    }

    /// <summary>
    /// Gives a random yaw and resets bip0's pose. The second position write keeps x and z from the
    /// first, so bip0 ends at local (0, 0.7, 0).
    /// </summary>
    protected void ResetZombieAfterRagdoll()
    {
        tr.eulerAngles = new Vector3(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        bip0.localPosition = new Vector3(0f, 1.7f, 0f);
        bip0.localEulerAngles = new Vector3(-90f, 90f, 0f);
        bip0.transform.localPosition = new Vector3(bip0.transform.localPosition.x, 0.7f, bip0.transform.localPosition.z);
    }

    /// <summary>
    /// Small hit effect with a 30% chance of a shout. PlayBigVehicleCollisionEffect is the same
    /// apart from the particle.
    /// </summary>
    protected void PlaySmallVehicleCollisionEffect()
    {
        if (UnityEngine.Random.value < 0.3f)
        {
            SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombieshouts_01, base.transform.position, 10);
        }
        ParticleManager.Instance.MakeParticle(eParticle.ZombiHitSmall, base.transform.position, Quaternion.identity);
    }

    protected void PlayBigVehicleCollisionEffect()
    {
        if (UnityEngine.Random.value < 0.3f)
        {
            SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombieshouts_01, base.transform.position, 10);
        }
        ParticleManager.Instance.MakeParticle(eParticle.ZombieHit, base.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Throws the zombie off only once it is fully attached (hangingState 2), or when forced. It
    /// clears the vehicle's link, moves the zombie back under the generator and turns it into a
    /// ragdoll. The impulse along z is 100 times the vehicle's z velocity, so at 30 units per
    /// second bip0 gets an impulse of 3000.
    /// </summary>
    public void RemoveHangingFromVehicle(bool forceRemove = false)
    {
        if (hangingState > 1 || forceRemove)
        {
            GameLogic.Instance.vehicle.connectedZombie = null;
            base.transform.parent = RoadObjectGenerator.Instance.transform;
            hangingState = -1;
            RagdollMode(enable: true, 0);
            bip0.GetComponent<Rigidbody>().AddForce(Vector3.forward * 100f * GameLogic.Instance.vehicle.vehiclePhysics.velocity.z, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Moves the zombie under the vehicle's connection point and disables its colliders so that it
    /// does not collide with its carrier. Over about a third of a second (t grows by 3 times
    /// deltaTime) it slides toward the point and turns to yaw 180. The sine term adds a hop that
    /// peaks at 0.2 units when t is 0.5.
    /// </summary>
    protected IEnumerator AttachZombieToVehicle()
    {
        base.transform.parent = GameLogic.Instance.vehicle.vehicleModel.ZombieConnectionPoint;
        foreach (Collider rdCollider in rd_colliders)
        {
            rdCollider.enabled = false;
        }
        collider.enabled = false;
        actor.CrossFade("hanging_02", 0.3f);
        if (shadow != null)
        {
            shadow.gameObject.SetActive(value: false);
        }
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 3f;
            base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, Vector3.zero, t) + Vector3.up * 0.2f * Mathf.Sin(t * (float)Math.PI);
            base.transform.localRotation = Quaternion.Lerp(base.transform.localRotation, Quaternion.Euler(new Vector3(0f, 180f, 0f)), t);
            if (shadow != null)
            {
                shadow.CalcShadow(bip0.position, forceCalc: true);
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Attaching needs all of these: no zombie marker, CanHanging set, fuel left, a connection
    /// point on the vehicle, no other zombie already attached, and a grounded vehicle.
    /// </summary>
    protected bool CanAttachZombieToVehicle()
    {
        if (useZombieMarker != 0)
        {
            return false;
        }
        if (!CanHanging || GameLogic.Instance.vehicle.vehiclePhysics.isOutOfFuel)
        {
            return false;
        }
        if (GameLogic.Instance.vehicle.vehicleModel.ZombieConnectionPoint && GameLogic.Instance.vehicle.connectedZombie == null)
        {
            return GameLogic.Instance.vehicle.vehiclePhysics.IsGrounded;
        }
        return false;
    }

    public override void DoDamage(float damage)
    {
        base.DoDamage(damage);
    }

    public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
    {
        // The side is read before any ragdoll or removal changes the position. The mission
        // counters below use it.
        bool leftSide = base.transform.position.x < 0f;
        // Hits are ignored while the zombie is ragdolled, in the slicing clip, in any hanging
        // state from 0 up, or doing a hyper attack.
        if (ragdollMode || die_animation || hangingState > -1 || hyperAttacked)
        {
            return;
        }
        base.OnHit(oType, hitPosition);
        RemoveHangingFromVehicle();
        switch (oType)
        {
            case eCollisionObject.vehicle:
                break;
            case eCollisionObject.standingObject:
                break;
            default:
                if (ragdollMode && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20f)
                {
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, base.transform.position, 8);
                    if (oType != eCollisionObject.part_slicer && oType != eCollisionObject.bullet && !GameLogic.Instance.gameMode.IsTurretMode && (oType != eCollisionObject.explosion_force || UnityEngine.Random.value < 0.3f))
                    {
                        ParticleManager.Instance.MakeParticle(eParticle.ZombieHit, base.transform.position, Quaternion.identity);
                    }
                }
                break;
        }
        bool marked = useZombieMarker > 0;
        switch (oType)
        {
            // A slicer hit does nothing to jumpers, and does nothing at all when the vehicle is
            // out of fuel or armor, which also skips the kill bookkeeping. With gore on, above
            // speed 20 and when the slicer takes the zombie, it plays a slicing clip and becomes a
            // sliced ragdoll after that clip's length.
            case eCollisionObject.part_slicer:
                if (type == eRoadObjectType.zombie_jumper)
                {
                    break;
                }
                if (GameLogic.Instance && GameLogic.Instance.vehicle && (GameLogic.Instance.vehicle.vehiclePhysics.isOutOfFuel || GameLogic.Instance.vehicle.vehiclePhysics.isOutOfArmor))
                {
                    return;
                }
                if (User.IsGoreModeEnabled && GameLogic.Instance.vehicle.anim_slicer != null && GameLogic.Instance.vehicle.anim_slicer.AttachZombie(this) && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20f)
                {
                    actor.CrossFade("zombieslicing2", 0.1f);
                    die_animation = true;
                    Util.CallWithDelay(actor.GetClip("zombieslicing2").length, delegate
                    {
                        base.transform.parent = RoadObjectGenerator.Instance.transform;
                        RagdollMode(enable: true, 1);
                        die_animation = false;
                    });
                    return;
                }
                else
                {
                    if (GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20f)
                    {
                        RagdollMode(enable: true, User.IsGoreModeEnabled ? 1 : 0);
                        SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Slice_Zombie_01, base.transform.position, 4);
                        if (User.IsGoreModeEnabled)
                        {
                            // After the post-increment, the first 7 bodies (indices 0 to 6) get a
                            // push of 9000 to 11999 along z, and the rest get 16000 to 24999.
                            int bodyIndex = 0;
                            foreach (Rigidbody body in rd_bodies)
                            {
                                if (bodyIndex++ > 5)
                                {
                                    body.AddForce(0f, 0f, UnityEngine.Random.Range(16000, 25000), ForceMode.Impulse);
                                }
                                else
                                {
                                    body.AddForce(0f, 0f, UnityEngine.Random.Range(9000, 12000), ForceMode.Impulse);
                                }
                            }
                        }
                    }
                    else
                    {
                        RagdollMode(enable: true, 0);
                    }
                    // The slice particle faces the side of the vehicle the zombie was on.
                    if (base.transform.position.x > GameLogic.Instance.vehicle.transform.position.x)
                    {
                        ParticleManager.Instance.MakeParticle(eParticle.ZombieSlice_right, base.transform.position, Quaternion.identity);
                    }
                    else
                    {
                        ParticleManager.Instance.MakeParticle(eParticle.ZombieSlice_left, base.transform.position, Quaternion.identity);
                    }
                }
                break;
            case eCollisionObject.standingObject:
                // Walking into a standing object is not a kill. The hit flag is cleared so that
                // the AI keeps running, and the zombie staggers into idle, or into a hyper attack
                // if the vehicle is out of fuel and stopped.
                isHit = false;
                if (type != eRoadObjectType.zombie_jumper && !hyperAttacked)
                {
                    attackState = 0;
                    willAttack = false;
                    actor.CrossFade("knockback", 0.1f);
                    if (GameLogic.Instance.State == GameLogic.eState.endedFuel && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed == 0f)
                    {
                        if (!hyperAttacked)
                        {
                            actor.CrossFadeQueued("hyperAttack_" + (UnityEngine.Random.Range(0, 4) + 1));
                            StartCoroutine(StartZombieVoice());
                            hyperAttacked = true;
                        }
                    }
                    else
                    {
                        actor.CrossFadeQueued("idle_1");
                    }
                }
                else if (!(this as RoadObject_ZombieJumper).isAttached)
                {
                    actor.Play("zombie_idle");
                }
                speed = 0f;
                break;
            case eCollisionObject.striker:
            case eCollisionObject.fatzombie:
                if (type != eRoadObjectType.zombie_jumper)
                {
                    RagdollMode(enable: true, 2);
                    // The push is scaled by bip0's mass and 20000, with the default force mode,
                    // toward positive x and z with a small lift.
                    bip0.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(0.3f, 0.7f), UnityEngine.Random.Range(0f, 0.2f), UnityEngine.Random.Range(0.2f, 0.5f)) * bip0.GetComponent<Rigidbody>().mass * 20000f);
                }
                break;
            case eCollisionObject.vehicle:
                // A vehicle that is out of fuel and stopped does not kill a normal zombie. Contact
                // starts a hyper attack instead and returns before any kill is counted.
                if (GameLogic.Instance.State == GameLogic.eState.endedFuel && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed == 0f && type != eRoadObjectType.zombie_jumper)
                {
                    if (!hyperAttacked)
                    {
                        attackState = 0;
                        willAttack = false;
                        speed = 0f;
                        hyperAttacked = true;
                        actor.CrossFade("hyperAttack_" + (UnityEngine.Random.Range(0, 4) + 1));
                        StartCoroutine(StartZombieVoice());
                    }
                    return;
                }
                if (GameLogic.Instance.gameMode.IsTurretMode)
                {
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, base.transform.position, 8);
                    RagdollMode(enable: true, 0);
                    return;
                }
                // Below speed 35 the zombie is always knocked down as a ragdoll, and so is a
                // jumper. Faster hits knock it down with a 70% chance, but only if no zombie
                // anywhere went ragdoll in the last second. Otherwise it splashes and is removed.
                // Example: at speed 50, with another zombie ragdolled 0.5 s ago, this one
                // splashes.
                if (GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed < 35f || (UnityEngine.Random.value < 0.7f && Time.time - lastRagdollTime > 1f || type == eRoadObjectType.zombie_jumper))
                {
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, base.transform.position, 8);
                    PlaySmallVehicleCollisionEffect();
                    RagdollMode(enable: true, 0);
                    // The impulse is 150 to 400 times the vehicle's z velocity, so faster vehicles
                    // throw the ragdoll farther.
                    bip0.GetComponent<Rigidbody>().AddForce(Vector3.forward * UnityEngine.Random.Range(150f, 400f) * GameLogic.Instance.vehicle.vehiclePhysics.velocity.z, ForceMode.Impulse);
                }
                else
                {
                    GameLogic.Instance.vehicle.vehicleModel.OnZombieSplash();
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Splash_Zombie_01, base.transform.position, 5);
                    PlayBigVehicleCollisionEffect();
                    // Blood lands on the camera only within 45 units and outside the intro.
                    if (Vector3.Distance(Camera.main.transform.position, base.transform.position) < 45f && !GameLogic.Instance.IsPlayingIntro)
                    {
                        CameraBlood.instance.PlayBloodShot();
                    }
                    Deactivate();
                }
                break;
            case eCollisionObject.bullet:
                // In turret mode a bullet kill becomes a ragdoll, and half the time it gets an
                // upward and forward impulse. In road mode the zombie bursts and is removed.
                if (GameLogic.Instance.gameMode.IsTurretMode)
                {
                    RagdollMode(enable: true, 0);
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        bip0.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-0.2f, 0.25f), UnityEngine.Random.Range(0.5f, 0.75f), UnityEngine.Random.Range(2f, 3f)) * 10000f, ForceMode.Impulse);
                    }
                    break;
                }
                PlayBigVehicleCollisionEffect();
                Deactivate();
                break;
            case eCollisionObject.moving_car:
                if (type != eRoadObjectType.zombie_jumper)
                {
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Splash_Zombie_01, base.transform.position, 5);
                    PlayBigVehicleCollisionEffect();
                    Deactivate();
                }
                break;
            default:
                if (type != eRoadObjectType.zombie_jumper)
                {
                    attackState = 0;
                    willAttack = false;
                    actor.CrossFade("knockback", 0.1f);
                    actor.CrossFadeQueued("idle_1");
                    speed = 0f;
                }
                else if (!(this as RoadObject_ZombieJumper).isAttached)
                {
                    actor.Play("zombie_idle");
                }
                break;
        }
        // Kill bookkeeping runs here only for slicer, moving car, vehicle and explosion hits that
        // reach this point. Bullet kills are counted by their callers. A kill made while the
        // vehicle is airborne scores as a jump kill.
        if (oType == eCollisionObject.part_slicer || oType == eCollisionObject.moving_car || oType == eCollisionObject.vehicle || oType == eCollisionObject.explosion_force)
        {
            if (leftSide)
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesLeftSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide, -1f);
            }
            else
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesRightSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide, -1f);
            }
            GameLogic.Instance.AddKill();
            if (marked)
            {
                MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1f);
            }
            VehiclePhysics vehiclePhysics = GameLogic.Instance.vehicle.vehiclePhysics;
            if (vehiclePhysics && !vehiclePhysics.IsGrounded)
            {
                ScoreManager.Instance.OnZombieJumped();
            }
            else
            {
                ScoreManager.Instance.OnZombieKilled();
            }
        }
        if (oType == eCollisionObject.vehicle)
        {
            GameLogic.Instance.vehicle.OnCollideRoadObject(type);
        }
    }

    /// <summary>
    /// Plays a voice or attack sound, waits 1.5 s and starts itself again while fewer than 4 have
    /// played. The counter is shared, so the total is capped at 4 per activation even when several
    /// chains run at once.
    /// </summary>
    public IEnumerator StartZombieVoice()
    {
        sound++;
        if (UnityEngine.Random.value < 0.3f)
        {
            SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Jumper_Attack_01, base.transform.position, 4);
        }
        else
        {
            SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombievoices_02, base.transform.position, 11);
        }
        yield return new WaitForSeconds(1.5f);
        if (sound < 4)
        {
            StartCoroutine(StartZombieVoice());
        }
    }

    /// <summary>
    /// Bullet damage is ignored while hanging or already dead. The marker state is read before the
    /// damage is applied.
    /// </summary>
    public override void OnHitByBullet(float damage)
    {
        if (hangingState > -1)
        {
            return;
        }
        if (health <= 0f)
        {
            return;
        }
        bool marked = useZombieMarker > 0;
        DoDamage(damage);
        if (health <= 0f)
        {
            if (!GameLogic.Instance.gameMode.IsTurretMode)
            {
                Vector3 offset = UnityEngine.Random.insideUnitSphere;
                offset.z = 0f;
                ParticleManager.Instance.MakeParticle(eParticle.Zombie_Shot, base.transform.position + offset, Quaternion.identity);
            }
        }
        else
        {
            if (!GameLogic.Instance.gameMode.IsTurretMode)
            {
                ParticleManager.Instance.MakeParticle(eParticle.ZombiHitSmall, base.transform.position, Quaternion.identity);
            }
            string hitAnim = "hit_" + (UnityEngine.Random.Range(0, 2) + 1);
            Coroutine coroutine = null;
            // A surviving normal zombie plays one of two hit clips, unless it is already playing
            // one, crawling or biting, and at most once per second. Shortly before the clip ends,
            // a delayed call picks a walk or chase animation.
            if (type != eRoadObjectType.zombie_jumper && !actor.IsPlaying("hit_1") && !actor.IsPlaying("hit_2") && !actor.IsPlaying("crawl") && !actor.IsPlaying("biting"))
            {
                if (wasHit == -1f || Time.time - wasHit > 1f)
                {
                    if (coroutine != null)
                    {
                        CGame.Instance.StopCoroutine(coroutine);
                    }
                    wasHit = Time.time;
                    actor.CrossFade(hitAnim, 0.03f);
                    coroutine = Util.CallWithDelay(actor[hitAnim].clip.length - 0.3f, delegate
                    {
                        if (isActive && damage > 0f)
                        {
                            float roll = UnityEngine.Random.Range(0f, 1f);
                            if (roll < 0.5f)
                            {
                                int walkCount = 4;
                                int walkIndex = UnityEngine.Random.Range(0, walkCount) + 1;
                                actor["walking_" + walkIndex].time = UnityEngine.Random.Range(0f, actor["walking_" + walkIndex].length - 0.1f);
                                actor.CrossFade("walking_" + walkIndex, 0.3f);
                                speed = 0.5f;
                            }
                            else
                            {
                                int chaseCount = 4;
                                int chaseIndex = UnityEngine.Random.Range(0, chaseCount) + 1;
                                actor["chase_" + chaseIndex].time = UnityEngine.Random.Range(0f, actor["chase_" + chaseIndex].length - 0.1f);
                                actor.CrossFade("chase_" + chaseIndex, 0.3f);
                                speed = 1f;
                            }
                            speed = 0f;
                        }
                    });
                }
            }
        }
        // Everything below runs only when the object is flagged as hit, and it counts a shot kill.
        if (!isHit)
        {
            return;
        }
        OnHit(eCollisionObject.bullet, base.transform.position);
        MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level1, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level2, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level3, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
        GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);
        if (type == eRoadObjectType.zombie_jumper || type == eRoadObjectType.zombie_jumper_2 || type == eRoadObjectType.zombie_jumper_3)
        {
            MissionSystem.OnEvent(Mission.eType.ShootXJumpers, 1f);
        }
        GameLogic.Instance.AddKill();
        if (marked)
        {
            MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1f);
        }
        ScoreManager.Instance.OnZombieShot();
        // Outside turret mode, 10% of shot kills also score as a headshot.
        if (!GameLogic.Instance.gameMode.IsTurretMode && UnityEngine.Random.value < 0.1f)
        {
            ScoreManager.Instance.OnZombieHeadshot();
        }
        Weapon equipedWeapon = GameLogic.Instance.vehicle.GetEquipedWeapon();
        VehiclePhysics vehiclePhysics = GameLogic.Instance.vehicle.vehiclePhysics;
        if (!vehiclePhysics.IsInBeastMode)
        {
            // Beast-mode progress is scaled by the weapon's bonus percentage. Example: a
            // BeastModePlus of 25 gives 1.25 times the base amount.
            vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_SHOT_ZOMBI_NORMAL * (1f + equipedWeapon.BeastModePlus / 100f), base.transform.position);
        }
    }

    /// <summary>
    /// A head hit that is ignored once the zombie is dead. In turret mode the damage is large
    /// enough to always kill. A kill shrinks the head to 1%, turns the zombie into a ragdoll and
    /// shows a headshot marker 3 units above it, and the hit-flag branch then counts it as a shot
    /// kill, including the side counters.
    /// </summary>
    public override void OnCriticalHit(float damage)
    {
        if (health <= 0f)
        {
            return;
        }
        bool marked = useZombieMarker > 0;
        if (!GameLogic.Instance.gameMode.IsTurretMode)
        {
            DoDamage(damage);
        }
        else
        {
            DoDamage(1E+08f);
        }
        ParticleManager.Instance.MakeParticle(eParticle.Zombie_HeadShot, bipHead.position, Quaternion.identity);
        if (health <= 0f)
        {
            bipHead.transform.localScale = Vector3.one * 0.01f;
            RagdollMode(enable: true, 0);
            SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_HeadShot_01, bipHead.transform.position, 3);
            if (User.IsGoreModeEnabled)
            {
                ZParticle zParticle = ParticleManager.Instance.CreateParticle(eParticle.Zombie_HeadBlood, bipHead.position, Quaternion.identity);
                if (zParticle)
                {
                    zParticle.transform.parent = bipHead;
                }
            }
            HeadshotIndicator headshotIndicator = HeadshotIndicatorPool.instance.Get();
            headshotIndicator.transform.parent = base.transform;
            headshotIndicator.transform.localPosition = new Vector3(0f, 3f, 0f);
        }
        if (isHit)
        {
            if (base.transform.position.x < 0f)
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesLeftSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide, -1f);
            }
            else
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesRightSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide, -1f);
            }
            OnHit(eCollisionObject.bullet, base.transform.position);
            MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level1, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level2, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level3, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);
            if (type == eRoadObjectType.zombie_jumper || type == eRoadObjectType.zombie_jumper_2 || type == eRoadObjectType.zombie_jumper_3)
            {
                MissionSystem.OnEvent(Mission.eType.ShootXJumpers, 1f);
            }
            GameLogic.Instance.AddKill();
            if (marked)
            {
                MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1f);
            }
            ScoreManager.Instance.OnZombieShot();
            Weapon equipedWeapon = GameLogic.Instance.vehicle.GetEquipedWeapon();
            VehiclePhysics vehiclePhysics = GameLogic.Instance.vehicle.vehiclePhysics;
            if (!vehiclePhysics.IsInBeastMode)
            {
                vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_SHOT_ZOMBI_NORMAL * (1f + equipedWeapon.BeastModePlus / 100f), base.transform.position);
            }
        }
    }

    public override void OnExploded(Vector3 dir, float force, bool asShoot)
    {
        // Explosions weaker than 35 are ignored outside turret mode. In turret mode every
        // explosion counts.
        if (!(force < 35f) || GameLogic.Instance.gameMode.IsTurretMode)
        {
            bool marked = useZombieMarker > 0;
            if (base.transform.position.x < 0f)
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesLeftSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide, -1f);
            }
            else
            {
                MissionSystem.OnEvent(Mission.eType.KillXzombiesRightSide, 1f);
                MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide, -1f);
            }
            // Calls the base OnHit directly, so none of this class's collision branches or
            // bookkeeping run for explosions.
            base.OnHit(eCollisionObject.explosion_force, base.transform.position);
            if (GameLogic.Instance.gameMode.IsTurretMode)
            {
                ParticleManager.Instance.MakeParticle(eParticle.Zombie_Exploded_Turret, base.transform.position, Quaternion.identity);
            }
            else
            {
                ParticleManager.Instance.MakeParticle(eParticle.ZombieHit, base.transform.position, Quaternion.identity);
            }
            RagdollMode(enable: true, 2);
            // Later explosions still count the side events, play particles and keep the ragdoll,
            // but the impulse and the kill bookkeeping happen once per activation. The impulse is
            // dir times force times bip0's mass times 20.
            if (!isExploded)
            {
                isExploded = true;
                bip0.GetComponent<Rigidbody>().AddForce(dir * force * bip0.GetComponent<Rigidbody>().mass * 20f, ForceMode.Impulse);
                MissionSystem.OnEvent(Mission.eType.KillZombiesWithExplosives, 1f);
                GameLogic.Instance.AddKill();
                if (marked)
                {
                    MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1f);
                }
                if (asShoot)
                {
                    MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1f);
                }
                VehiclePhysics vehiclePhysics = GameLogic.Instance.vehicle.vehiclePhysics;
                if (!vehiclePhysics.IsInBeastMode)
                {
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_EXPLODED_ZOMBIE_NORMAL, base.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Spreads the given force over 10 frames at 10% each, so the first ragdoll body receives the
    /// full force in total.
    /// </summary>
    private IEnumerator IE_Explode(Vector3 force)
    {
        Vector3 weak = force * 0.1f;
        for (int i = 0; i < 10; i++)
        {
            rd_bodies[0].AddForce(weak, ForceMode.Impulse);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator IE_StartHanging()
    {
        // Both states are set in the same frame. The vehicle link is made before the attach
        // animation, so CanAttachZombieToVehicle rejects other zombies during it.
        hangingState = 1;
        GameLogic.Instance.vehicle.connectedZombie = this;
        hangingState = 2;
        yield return StartCoroutine(AttachZombieToVehicle());
        // The integer overload of Random.Range excludes the upper bound, so the ride lasts 3 to 6
        // whole seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(3, 7));
        if (isActive)
        {
            RemoveHangingFromVehicle();
        }
    }

    /// <summary>
    /// The marker is always removed. Everything else runs only for an active zombie: it leaves
    /// ragdoll, sleeps the bodies, stops the animation, clears the attack and voice state and hands
    /// off to the base.
    /// </summary>
    public override void Deactivate()
    {
        RemoveZombieMarker();
        if (isActive)
        {
            RagdollMode(enable: false, 0);
            foreach (Rigidbody body in rd_bodies)
            {
                body.Sleep();
            }
            actor.enabled = false;
            attackState = 0;
            willAttack = false;
            DisableSoftShadow();
            sound = 0;
            base.Deactivate();
        }
    }

    protected void DisableSoftShadow()
    {
        shadow.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Switches between the animated body and the physics skeleton. Every enable call records the
    /// shared ragdoll time, returns the health bar to its pool, removes the marker and hides the
    /// soft shadow. If the state is unchanged, it stops there.
    /// </summary>
    protected void RagdollMode(bool enable, int mode)
    {
        if (enable)
        {
            lastRagdollTime = Time.time;
        }
        if (enable)
        {
            if (health_bar != null)
            {
                HealthBarPool.Instance.Put(health_bar);
                health_bar = null;
            }
            RemoveZombieMarker();
        }
        ragdollModeNum = mode;
        if (enable)
        {
            DisableSoftShadow();
        }
        if (hasRagDollMode == enable)
        {
            return;
        }
        if (enable)
        {
            // Captures the local positions of the ragdoll bodies at the moment the physics takes
            // over.
            localPos = new Vector3[rd_bodies.Length];
            for (int i = 0; i < rd_bodies.Length; i++)
            {
                localPos[i] = rd_bodies[i].transform.localPosition;
            }
        }
        hasRagDollMode = enable;
        ragdollMode = enable;
        actor.enabled = !enable;
        // The slice effects and their score and mission events fire only on a real switch into
        // ragdoll, so a zombie is counted as sliced at most once.
        if (enable && mode == 1)
        {
            randomizer.SliceHorizontal();
            ScoreManager.Instance.OnZombieSliced();
            MissionSystem.OnEvent(Mission.eType.SawZombies, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level1, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level2, 1f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level3, 1f);
            GameLogic.Instance.vehicle.vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_HIT_ZOMBI_NORMAL, base.transform.position);
        }
        if (enable && mode == 2)
        {
            randomizer.RandomHit();
        }
        if (!enable)
        {
            randomizer.ReInit();
        }
        bip0.gameObject.SetActive(enable);
        if (enable && criticalHitTrigger != null)
        {
            criticalHitTrigger.gameObject.SetActive(value: false);
        }
        // The ragdoll colliders are toggled only for a spotted zombie. OnSpotted applies the same
        // rule later for zombies that were unseen here.
        if (isSpotted)
        {
            foreach (Collider rdCollider in rd_colliders)
            {
                rdCollider.enabled = ragdollMode;
            }
        }
        // The root collider and the ragdoll are always opposite, so only one body collides at a
        // time.
        collider.enabled = !enable;
    }

    /// <summary>
    /// Flags that the animation is needed and turns it on, without touching the ragdoll state.
    /// </summary>
    public void TurnAnimMode()
    {
        needActor = true;
        actor.enabled = true;
    }
}
