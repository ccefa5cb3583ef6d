/*
 * Builds and animates a vehicle's visual model. It installs parts onto part dummies from save data
 * and keeps the saved part list in step as parts are added or removed. Each frame it bobs the
 * body, spins and steers the wheels and shakes a torn back bumper. Init must run before the rest,
 * because it stores the Vehicle and save data the other methods read and counts the wheel and
 * weapon dummies that SetUpPart relies on. Zombie slots count as left or right by the sign of
 * their local x, and broken wheels are physics copies kept until FixBrokenWheels restores the
 * originals.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleModel : MonoBehaviour {

    /// <summary>
    /// Damped cosine spring for the body height. idlePos is the rest height, swing is the current
    /// amplitude and cosTime is the phase. InitBodySpring sets them and UpdateBodySpring advances
    /// them.
    /// </summary>
    private class BodySpringParams {
        public float idlePos;
        public float swing;
        public float cosTime;
    }

    /// <summary>
    /// State of the one back bumper being torn. It holds the found transform, the pivot offset and
    /// axis it turns about, a random direction of +1 or -1, the accumulated tear amount, and a
    /// shake intensity that UpdateTear reads.
    /// </summary>
    private class TearedBumperParams {
        public Transform tr;
        public Vector3 rotLocalPivot;
        public Vector3 rotAxis;
        public float rotDir;
        public float tearness;
        public float shakeIntensity;
    }

    public ZombieSlot[] zombieSlots;
    /// <summary>
    /// Read by AddPartMeshes, InitSteering and GetDummy; the empty default makes those loops run
    /// zero times when nothing is assigned.
    /// </summary>
    public PartDummy[] partDummies = new PartDummy[0];
    public Transform body;
    public MeshRenderer meshRenderer;

    private Vehicle vehicle;
    private VehicleSaveData vehicleSaveData;
    /// <summary>
    /// When false, part changes still edit vehicleSaveData in memory but are neither pushed to User
    /// nor flagged for saving.
    /// </summary>
    [System.NonSerialized]
    public bool NeedToSaveData = true;
    public Transform ZombieConnectionPoint;

    /// <summary>
    /// Compared by reference against the entries of wheels to decide which wheels steer and which
    /// ones BreakRandomWheel may detach.
    /// </summary>
    public Transform[] frontWheelDummies;
    [HideInInspector]
    public List<Transform> wheels = new List<Transform>();

    private MeatGrinder meatGrinder;
    /// <summary>
    /// How many instances SetUpPart creates for one wheel or weapon part; Init counts them before
    /// any part is set up.
    /// </summary>
    private int wheelCount;
    private int weaponCount;

    public LmUpdater lmUpdater;

    private BodySpringParams bodySpringParams = new BodySpringParams();
    /// <summary>
    /// Only feeds the body rest height: 0.2 * 2 = 0.4 cancels the -0.4 in InitBodySpring.
    /// </summary>
    private float wheelRadius = .2f;
    /// <summary>
    /// One set of Euler angles shared by all wheels: x accumulates spin, z wobbles once the wheels
    /// are torn enough.
    /// </summary>
    private Vector3 wheelRot = Vector3.right;
    private TearedBumperParams tearedBumper = new TearedBumperParams();
    private float wheelAcceleration;
    /// <summary>
    /// Accumulated wheel damage from TearWheels; above 70 the wheels start to wobble.
    /// </summary>
    private float tearWheel;
    /// <summary>
    /// Detached physics copies made by BreakRandomWheel; FixBrokenWheels destroys them.
    /// </summary>
    private List<Transform> brokenWheels = new List<Transform>();

    /// <summary>
    /// Applies the user's quality to the renderer's quality component, if it has one, and then
    /// returns the first shared material, so edits to it reach every renderer that shares it.
    /// </summary>
    public Material GetMainMaterial()
    {
        // We prepare all other quality variants of material
        var settMat = meshRenderer.GetComponent<QualitySetting_Material>();
        if(settMat != null){
            settMat.SetQuality(User.Quality);
        }
        return meshRenderer.sharedMaterials[0];
    }

    /// <summary>
    /// Order matters here. The dummy counts must exist before SetUpAddedParts calls SetUpPart.
    /// CheckOwnedParts then drops saved parts that are no longer owned, and CheckStockParts fills
    /// any placement left empty. Wheel steering is only set up outside the garage.
    /// </summary>
    public void Init(Vehicle vehicle, VehicleSaveData vsd, bool isGarage)
    {
        this.vehicle = vehicle;
        this.vehicleSaveData = vsd;

        // Counts come from PartDummy components anywhere under this object, not from the
        // partDummies array.
        wheelCount = 0;
        PartDummy[] dummies = gameObject.GetComponentsInChildren<PartDummy>();
        foreach (PartDummy pd in dummies)
        {
            if (pd.placement == ePartPlacement.Wheel)
            {
                ++wheelCount;
            }
        }


        weaponCount = 0;
        foreach (PartDummy pd in dummies)
        {
            if (pd.placement == ePartPlacement.Weapon)
            {
                ++weaponCount;
            }
        }

        SetUpAddedParts();
        CheckOwnedParts();
        CheckStockParts();

        if (!isGarage)
        {
            InitSteering();
        }
        
        InitBodySpring();
        meshRenderer.sharedMaterials[0].EnableKeyword("ZZ_IOS_SPECULAR");
        meshRenderer.sharedMaterials[0].DisableKeyword("ZZ_IOS_SPECULAR");
        // Runs after all parts are set up, so whatever renderers sit under the dummies at that
        // point get registered with the lightmap updater.
        AddPartMeshes();
        
        // Stays null when no child has a MeatGrinder, which is why OnZombieSplash checks for null.
        meatGrinder = gameObject.GetComponentInChildren<MeatGrinder>();
    }

    public void OnZombieSplash()
    {
        if(meatGrinder != null)
        {
            meatGrinder.DoParticle();
        }
    }

    /// <summary>
    /// Appends every MeshRenderer under each dummy to the updater's list, then calls SetLM(true);
    /// each call appends again.
    /// </summary>
    public void AddPartMeshes()
    {
        // Add all part's meshes to the lightmap updater
        foreach (PartDummy dummy in partDummies)
        {
            MeshRenderer[] mrs = dummy.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in mrs)
            {
                lmUpdater.mRenderers.Add(mr);
            }
        }
        lmUpdater.SetLM(true);
    }
    
    public void SetVehicleSaveData(VehicleSaveData vsd)
    {
        this.vehicleSaveData = vsd;
    }

    /// <summary>
    /// Looks only at slot index 0, so the result is 0 or 1, and zombieSlots needs at least one
    /// entry.
    /// </summary>
    public int GetLeftZombieCount()
    {
        int count = 0;
        if (!zombieSlots[0].IsEmpty())
        {
            count++;
        }
        return count;
    }
    /// <summary>
    /// Looks only at slot index 1, so the result is 0 or 1, and zombieSlots needs at least two
    /// entries.
    /// </summary>
    public int GetRightZombieCount()
    {
        int count = 0;
        if (!zombieSlots[1].IsEmpty())
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Returns the first added part of that type, or null when there is none or the list is null.
    /// </summary>
    public Part GetAddedPart(ePartType partType)
    {
        if (vehicle.addedParts != null)
        {
            foreach (Part p in vehicle.addedParts)
            {
                if (p.partType == partType)
                {
                    return p;
                }
            }
        }

        return null;
    }

    public bool IsStockPart(ePartType partType)
    {
        if (vehicle.stockParts != null)
        {
            foreach (Part p in vehicle.stockParts)
            {
                if (p.partType == partType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public Part GetAddedPartAtPlacement(ePartPlacement placement)
    {
        if (vehicle.addedParts != null)
        {
            foreach (Part p in vehicle.addedParts)
            {
                if (p.partPlacement == placement)
                {
                    return p;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Among this placement's parts that the user owns or that are stock, picks the one with the
    /// highest GetSortValue. A tie keeps the earlier part: with sort values 3, 5, 5 the second part
    /// wins.
    /// </summary>
    public Part GetBestPartAtPlacement(ePartPlacement placement)
    {
        Part retPart = null;
        List<Part> plcParts = vehicle.GetPartsByPlacement(placement);
        if (plcParts != null)
        {
            foreach (Part p in plcParts)
            {
                if (User.HasPart(vehicle.vType, p.partType, true) ||
                    IsStockPart(p.partType))
                {
                    if (retPart == null)
                    {
                        retPart = p;
                    }
                    else if(retPart.GetSortValue() < p.GetSortValue())
                    {
                        retPart = p;
                    }
                }
            }
        }

        return retPart;
    }

    /// <summary>
    /// Wheels and weapons are cloned once per dummy and each clone gets its index from Init. Only
    /// the first clone is recorded in addedParts, which is why RemovePart destroys every child Part
    /// at that placement. Other placements get a single instance. Wheel and other non-weapon types
    /// are also recorded in save data, but weapons are not. Wheel and weapon branches need a count
    /// of at least one, because they read addedParts[0].
    /// </summary>
    public void SetUpPart(Part part, bool animate = false)
    {
        if (part.partPlacement == ePartPlacement.Weapon)
        {
            // Any part already at this placement is removed first, so a placement holds only one
            // part type.
            Part p = GetAddedPartAtPlacement(part.partPlacement);
            RemovePart(p);
            
            List<Part> addedParts = new List<Part>();
            
            int n = weaponCount;
            for (int i = 0; i < n; i++)
            {
                Part added = UnityEngine.Object.Instantiate(part) as Part;
                addedParts.Add(added);
                
                added.Init(vehicle, i, animate);
                // Adds or strips the Animation component to match animate, so AnimateDummy always
                // has one to play.
                if (animate && added.gameObject.GetComponent<Animation>() == null)
                {
                    added.gameObject.AddComponent<Animation>();
                }
                else if (!animate && added.gameObject.GetComponent<Animation>() != null)
                {
                    Destroy(added.gameObject.GetComponent<Animation>());
                }

                if (animate)
                {
                    AnimateDummy(added.partPlacement, added.GetComponent<Animation>());
                }
            }                      
            
            vehicle.addedParts.Add(addedParts[0]);
            RefreshCar();
            
        }
        else if (part.partPlacement != ePartPlacement.Wheel)
        {
            Part old = GetAddedPartAtPlacement(part.partPlacement);
            RemovePart(old);

            Part added = Instantiate(part) as Part;

            if (animate && added.gameObject.GetComponent<Animation>() == null)
            {
                added.gameObject.AddComponent<Animation>();
            }
            else if (!animate && added.gameObject.GetComponent<Animation>() != null)
            {
                Destroy(added.gameObject.GetComponent<Animation>());
            }

            vehicle.addedParts.Add(added);


            // Save data holds each part type at most once.
            if (!vehicleSaveData.partList.Contains(part.partType))
            {
                vehicleSaveData.partList.Add(part.partType);
                if (NeedToSaveData)
                {
                    User.SetVehicleSaveData(vehicle.vType, vehicleSaveData);
                    CGame.needToSaveUserData = true;
                }
            }

            // Init runs after the part is recorded in addedParts and in save data.
            added.Init(vehicle, 0, animate);
            if (animate)
            {
                AnimateDummy(added.partPlacement, added.GetComponent<Animation>());
            }
            RefreshCar();
        }
            
        else if (part.partPlacement == ePartPlacement.Wheel)
        {
            Part p = GetAddedPartAtPlacement(part.partPlacement);
            RemovePart(p);

            List<Part> addedParts = new List<Part>();

            int n = wheelCount;
            for (int i = 0; i < n; i++)
            {
                Part added = UnityEngine.Object.Instantiate(part) as Part;

                addedParts.Add(added);
                added.Init(vehicle, i, animate);

                if (animate && added.gameObject.GetComponent<Animation>() == null) 
                {
                    added.gameObject.AddComponent<Animation>();
                } 
                else if (!animate && added.gameObject.GetComponent<Animation>() != null) 
                {
                    Destroy(added.gameObject.GetComponent<Animation>());
                }
                
                if (animate)
                {
                    // Only the first wheel plays the selection sound, so four wheels give one
                    // sound instead of four.
                    AnimateDummy(added.partPlacement, added.GetComponent<Animation>(), i == 0);
                }
            }

            vehicle.addedParts.Add(addedParts[0]);


            if (!vehicleSaveData.partList.Contains(part.partType))
            {
                vehicleSaveData.partList.Add(part.partType);
                if (NeedToSaveData)
                {
                    User.SetVehicleSaveData(vehicle.vType, vehicleSaveData);
                    CGame.needToSaveUserData = true;
                }
            }

            RefreshCar();
        }

    }

    /// <summary>
    /// A null part is ignored. Weapons leave save data alone. Wheels and weapons destroy every
    /// child Part at that placement, because each clone shares it. Any other placement destroys
    /// only the given object. Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void RemovePart(Part part)
    {
        if (part != null)
        {
            if (part.partPlacement == ePartPlacement.Weapon)
            {
                vehicle.addedParts.Remove(part);

                Part[] parts = GetComponentsInChildren<Part>();

                for(int i = parts.Length - 1; i >= 0; i--)
                {
                    if (parts[i].partPlacement == part.partPlacement)
                    {
                        Destroy(parts[i].gameObject);
                    }
                }
            }
            else if (part.partPlacement != ePartPlacement.Wheel)
            {
                if (vehicleSaveData.partList.Contains(part.partType))
                {
                    vehicleSaveData.partList.Remove(part.partType);
                    if (NeedToSaveData)
                    {
                        User.SetVehicleSaveData(vehicle.vType, vehicleSaveData);
                        CGame.needToSaveUserData = true;
                    }
                }
                vehicle.addedParts.Remove(part);
                Destroy(part.gameObject);
            }
            else if (part.partPlacement == ePartPlacement.Wheel)
            {
                if (vehicleSaveData.partList.Contains(part.partType))
                {
                    vehicleSaveData.partList.Remove(part.partType);
                    if (NeedToSaveData)
                    {
                        User.SetVehicleSaveData(vehicle.vType, vehicleSaveData);
                        CGame.needToSaveUserData = true;
                    }
                }
                vehicle.addedParts.Remove(part);

                Part[] parts = GetComponentsInChildren<Part>();

                for(int i = parts.Length - 1; i >= 0; i--)
                {
                    if (parts[i].partPlacement == part.partPlacement)
                    {
                        Destroy(parts[i].gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loops over a copy because RemovePart deletes entries from partList during the loop. A type
    /// with no added part yields null, which RemovePart ignores.
    /// </summary>
    public void CheckOwnedParts()
    {
        List<ePartType> partListCopy = new List<ePartType>(vehicleSaveData.partList);

        for(int i = 0; i < partListCopy.Count; ++i)
        {
            if (!vehicleSaveData.ownedPartList.Contains(partListCopy[i]))
            {
                RemovePart(GetAddedPart(partListCopy[i]));
            }
        }
    }

    /// <summary>
    /// Each saved type is first looked up on the vehicle. Types whose numeric value is 2001 to 2010
    /// are also looked up in weapon storage. Last, the user's selected weapon is set up, and
    /// because SetUpPart first removes whatever weapon is present, that selection wins.
    /// </summary>
    public void SetUpAddedParts()
    {
        for (int i = 0; i < vehicleSaveData.partList.Count; i++)
        {
            Part part = vehicle.GetPart(vehicleSaveData.partList[i]);
            if (part != null)
            {
                SetUpPart(part);
            }

            if ((int)vehicleSaveData.partList[i] > 2000 && (int)vehicleSaveData.partList[i] < 2011)
            {
                part = CGame.Instance.storage.GetWeapon(vehicleSaveData.partList[i]);
                if (part != null)
                {
                    SetUpPart(part);
                }
            }
        }

        WeaponSaveData wsd = User.GetWeaponSaveData(User.SelectedWeaponType);

        if(wsd != null)
        {
            Part part = CGame.Instance.storage.GetWeapon(wsd.partType);

            if (part != null)
            {
                SetUpPart(part);
            }
        }
    }

    /// <summary>
    /// Installs each stock part whose placement has no added part yet. Every stock part is then
    /// registered with User, and a save is flagged when User.AddPart returns true.
    /// </summary>
    public void CheckStockParts(bool animate = false)
    {
        bool found = false;
        foreach (Part part in vehicle.stockParts)
        {
            found = false;
            foreach (Part added in vehicle.addedParts)
            {
                if (added.partPlacement == part.partPlacement)
                {
                    found = true;
                }
            }

            if (!found)
            {
                SetUpPart(part, animate);
            }

            if (NeedToSaveData && User.AddPart(vehicle.vType, part.partType))
            {
                CGame.needToSaveUserData = true;
            }
            
        }
    }

    /// <summary>
    /// Maps the placement to a clip name and returns when the placement is unmapped. If the
    /// Animation has no clips, it loads the mapped clip from Resources. Otherwise it plays the
    /// component's default clip instead of the mapped one. A sound and a body shake each follow 0.2
    /// seconds later; wheels get no shake.
    /// </summary>
    public void AnimateDummy(ePartPlacement placement, Animation animation, bool sound = true)
    {
        string animName = null;
        switch (placement)
        {
            case ePartPlacement.BackBumper:
                animName = "cust_back";
                break;
            case ePartPlacement.FrontBumper:
                animName = "cust_front";
                break;
            case ePartPlacement.Roof:
                animName = "cust_up";
                break;
            case ePartPlacement.Window:
                animName = "cust_up";
                break;
            case ePartPlacement.Side:
                animName = "cust_side"; 
                break;
            case ePartPlacement.Wheel:
                animName = "cust_side"; 
                break;
            case ePartPlacement.Weapon:
                animName = "cust_up"; 
                break;
        }

        if (animName == null)
        {
            return;
        }
        
        if(sound)
        {
            Util.CallWithDelay(.2f, ()=>{
                    SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Part_Select_01);

            });
        }

        if (animation.GetClipCount() == 0)
        {
            AnimationClip clip = Resources.Load<AnimationClip>(animName);
            animation.AddClip(clip, animName);
        }
        else
        {
            animName = animation.clip.name;
        }
        animation.Play(animName);

        switch (placement)
        {
            case ePartPlacement.BackBumper:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake_back");
                    
                });
                break;
            case ePartPlacement.FrontBumper:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake_front");
                    
                });
                break;
            case ePartPlacement.Weapon:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake_window");
                    
                });
                break;
            case ePartPlacement.Roof:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake_roof");
                    
                });
                break;
            case ePartPlacement.Side:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake");
                    
                });
                break;
            case ePartPlacement.Window:
                Util.CallWithDelay(.2f, ()=>{
                        body.GetComponent<Animation>().Play("car_shake_window");
                    
                });
                break;
        }
    }

    /// <summary>
    /// Returns the first dummy at that placement, or null.
    /// </summary>
    public PartDummy GetDummy(ePartPlacement placement)
    {
        foreach(PartDummy pd in partDummies)
        {
            if (pd.placement == placement)
            {
                return pd;
            }
        }
        return null;
    }

    public void RefreshCar()
    {

    }

    /// <summary>
    /// A slot with local x below 0 is on the left, so x equal to 0 counts as right. Returns true as
    /// soon as one empty slot on the requested side is found.
    /// </summary>
    public bool HasZombieSlot(bool left)
    {
        foreach (ZombieSlot zs in zombieSlots)
        {
            if ((zs.transform.localPosition.x < 0) == left)
            {
                if (zs.IsEmpty())
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Tries the empty slots on that side in array order. When Attach refuses, the next slot is
    /// tried, and null comes back if every slot refuses.
    /// </summary>
    public ZombieSlot AttachZombie(RoadObject_ZombieJumper zombie, bool left)
    {
        foreach (ZombieSlot zs in zombieSlots)
        {
            if ((zs.transform.localPosition.x < 0) == left)
            {
                if (zs.IsEmpty())
                {
                    if (zs.Attach(zombie))
                    {
                        return zs;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Passes the zombie to every slot, whichever side it is on.
    /// </summary>
    public void DetachZombie(RoadObject_ZombieJumper zombie)
    {
        foreach (ZombieSlot zs in zombieSlots)
        {
            zs.DeAttach(zombie);
        }
    }

    public void RemoveJumpers(bool onHit)
    {
        foreach (ZombieSlot zs in zombieSlots)
        {
            zs.RemoveZombie(onHit);
        }
    }

    /// <summary>
    /// Uses the same side test as HasZombieSlot, but returns the first empty slot or null.
    /// </summary>
    public ZombieSlot GetZombieSlot(bool left)
    {
        foreach (ZombieSlot zs in zombieSlots)
        {
            if ((zs.transform.localPosition.x < 0) == left)
            {
                if (zs.IsEmpty())
                {
                    return zs;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Clears wheels and the wheel smokes first, so calling it again does not duplicate entries.
    /// </summary>
    void InitSteering()
    {
        wheels.Clear();
        vehicle.vehicleEffects.ClearWheelSmokes();
        foreach (PartDummy dummy in partDummies)
        {
            if (dummy.placement == ePartPlacement.Wheel)
            {
                wheels.Add(dummy.transform);
            }
        }
    }

    /// <summary>
    /// Runs body spring, bumper shake and wheel rotation once per frame.
    /// </summary>
    void Update()
    {
        UpdateBodySpring();
        UpdateTear();

        UpdateWheels();
    }

    /// <summary>
    /// For example, a suspension height of 0.1 gives idlePos = 0.4 + 0.1 - 0.4 = 0.1, and a
    /// suspension of 1 gives a starting swing of 0.2.
    /// </summary>
    void InitBodySpring()
    {
        bodySpringParams.idlePos = wheelRadius * 2f + vehicle.Parameters.wheelSuspensionHeight - 0.4f;
        bodySpringParams.swing = vehicle.Datas.stockPhysicsParameter.suspension * .2f;
        bodySpringParams.cosTime = 0f;
    }

    void UpdateBodySpring()
    {
        Vector3 pos = body.localPosition;
        if (vehicle.vehiclePhysics.IsGrounded)
        {
            // On the ground y = idlePos + cos(phase) * swing. Swing shrinks each frame by the
            // factor 1 - dt * mass * 0.0004, so a heavier body settles faster: mass 1000 at dt
            // 0.02 gives 0.992. The phase advances 5 radians per second.
            pos.y = bodySpringParams.idlePos + Mathf.Cos(bodySpringParams.cosTime) * bodySpringParams.swing;
            bodySpringParams.swing *= 1f - Time.deltaTime * vehicle.vehiclePhysics.GetComponent<Rigidbody>().mass * .0004f;
            bodySpringParams.cosTime += Time.deltaTime * 5f;
        }
        else
        {
            // In the air, y eases toward idlePos + 0.2. The larger swing of 0.25 * suspension and
            // the zero phase mean landing starts at the top of a bigger bounce, because cos 0 = 1.
            pos.y += (bodySpringParams.idlePos + .2f - pos.y) * Time.deltaTime * 1f;
            bodySpringParams.swing = vehicle.Datas.stockPhysicsParameter.suspension * .25f;
            bodySpringParams.cosTime = 0f;
        }

        body.localPosition = pos;
    }

    /// <summary>
    /// Adds to the running total that UpdateWheels compares with 70.
    /// </summary>
    public void TearWheels(float _tear)
    {
        tearWheel += _tear;
    }

    void UpdateWheels()
    {       
        if (vehicle.vehiclePhysics.isGrounded)
        {
            // Spin is added once per frame in proportion to speed and time scale, not deltaTime.
            // In the air the spin decays by 1 - 2 * dt per frame.
            wheelAcceleration = vehicle.vehiclePhysics.currentSpeed * 3.14f * Time.timeScale;
        }
        else
        {
            wheelAcceleration *= 1f - Time.deltaTime * 2f;
        }

        wheelRot.x += wheelAcceleration;

        // Past 70 damage, z swings between -10 and 10 degrees over time.
        if (tearWheel > 70f)
        {
            wheelRot.z = Mathf.Sin(Time.time) * 10f;
        }

        foreach (Transform wheel in wheels)
        {
            bool front = false;
            for (int i = 0; i < frontWheelDummies.Length; ++i)
            {
                if (frontWheelDummies[i] == wheel)
                {
                    front = true;
                    break;
                }
            }

            if (front)
            {
                // A local copy, so the steer angle reaches only front wheels and never the shared
                // field.
                Vector3 wheelRot = this.wheelRot;
                wheelRot.y = vehicle.vehiclePhysics.frontWheelSteerAngle;
                wheel.transform.localEulerAngles = wheelRot;
            }
            else
            {
                wheel.transform.localEulerAngles = this.wheelRot;
            }
        }
    }

    /// <summary>
    /// The first call that finds a back bumper Part under this object stores it. If several exist,
    /// the last one found is kept. That call also picks a random direction and a pivot 1.7 to the
    /// opposite side. While tearness is below 100, each call turns the bumper by 0.1 to 0.15 times
    /// _tear degrees; a _tear of 10 gives 1 to 1.5 degrees.
    /// </summary>
    public void TearBackBumper(float _tear)
    {
        tearedBumper.tearness += _tear;
        
        if (tearedBumper.tr == null)
        {
            Part[] parts = GetComponentsInChildren<Part>();
            foreach (Part part in parts)
            {
                if (part.partPlacement == ePartPlacement.BackBumper)
                {
                    tearedBumper.tr = part.transform;
                    tearedBumper.rotDir = Mathf.Sign(UnityEngine.Random.value - .5f);
                    // This offset is added to the bumper's world position to form the pivot.
                    tearedBumper.rotLocalPivot = new Vector3(-tearedBumper.rotDir * 1.7f, 0.5f, 0.5f);
                    tearedBumper.rotAxis = new Vector3(0.3f, 1f, -0.2f).normalized;
                }
            }
        }

        if (tearedBumper.tr != null)
        {
            if (tearedBumper.tearness < 100)
            {
                tearedBumper.tr.RotateAround(tearedBumper.tr.position + tearedBumper.rotLocalPivot, tearedBumper.rotAxis, UnityEngine.Random.Range(0.1f, 0.15f) * tearedBumper.rotDir * _tear);
            }
        }
    }

    /// <summary>
    /// When shakeIntensity is positive, the bumper oscillates around the same pivot with an angle
    /// scaled by speed / 50 and deltaTime, so it stays still while the vehicle is stopped.
    /// </summary>
    void UpdateTear()
    {
        if (tearedBumper.tr != null)
        {
            if (tearedBumper.shakeIntensity > 0)
            {
                tearedBumper.tr.RotateAround(tearedBumper.tr.position + tearedBumper.rotLocalPivot, tearedBumper.rotAxis, Mathf.Sin(Time.time * tearedBumper.shakeIntensity * 2f) * tearedBumper.shakeIntensity * (vehicle.vehiclePhysics.currentSpeed / 50f) * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Picks a random front wheel from wheels; the integer Random.Range excludes its upper bound,
    /// so any index can come up. The original is hidden and a physics clone on the RoadObject layer
    /// takes its place. The clone is pushed outward along world x by 1000 units, gets the vehicle's
    /// velocity times 30 to 70 times its mass, and is torqued by the current wheel spin.
    /// </summary>
    public void BreakRandomWheel(Vector3 vel)
    {
        List<Transform> frontWheels = new List<Transform>();
        foreach (Transform wheel in wheels)
        {
            bool front = false;
            for (int i = 0; i < frontWheelDummies.Length; ++i)
            {
                if (frontWheelDummies[i] == wheel)
                {
                    front = true;
                    break;
                }
            }

            if (front)
            {
                frontWheels.Add(wheel);
            }
        }
        if (frontWheels.Count == 0)
        {
            return;
        }

        Transform dummy = frontWheels[UnityEngine.Random.Range(0, frontWheels.Count)];

        Transform wheelBreaked = Instantiate(dummy) as Transform;
        wheelBreaked.transform.position = dummy.transform.position;
        wheelBreaked.transform.rotation = dummy.transform.rotation;
        wheelBreaked.gameObject.layer = LayerMask.NameToLayer("RoadObject");
        dummy.gameObject.SetActive(false);

        wheelBreaked.gameObject.AddComponent<SphereCollider>();
        Rigidbody rb = wheelBreaked.gameObject.AddComponent<Rigidbody>();
        rb.mass = 20f;
        rb.AddForce(Vector3.right * Mathf.Sign(dummy.transform.position.x - this.transform.position.x) * rb.mass * 50f);
        rb.AddForce(vel * UnityEngine.Random.Range(30f, 70f) * rb.mass);
        rb.AddRelativeTorque(new Vector3(this.wheelAcceleration * 20f, 0f, 0f));

        brokenWheels.Add(wheelBreaked);
    }

    /// <summary>
    /// Shows every wheel again and destroys all detached clones, leaving the list empty.
    /// </summary>
    public void FixBrokenWheels()
    {
        for (int i = 0; i < wheels.Count; ++i)
        {
            wheels[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < brokenWheels.Count; ++i)
        {
            Destroy(brokenWheels[i].gameObject);
        }

        brokenWheels.Clear();
    }
}
