/*
 * A minimal endurance scene is built by hand around GameLogic, with one 1000-long road registered
 * directly as active and a brick prefab pooled in the RoadObjectGenerator. Each test attaches
 * patterns under the loaded pattern list for level 20001, adds elements at chosen positions, then
 * calls InitPool and Init on the generator and reads the z positions of what spawned. Host.Step
 * and Host.Run then advance frames so that spotting, spawning and shooting can happen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
    /// <summary>
    /// Every element is made as this type unless a test changes it, and its prefab and pool are set
    /// up in the constructor.
    /// </summary>
    const RoadObject.eRoadObjectType Brick = RoadObject.eRoadObjectType.roadblock_brick;

    GameLogic gl;
    RoadObjectGenerator gen;
    Transform patternList;
    Road road;

    // An endurance run (level 20001) on one long road, with a pool of bricks and an empty pattern list.
    public RoadTests()
    {
        Scenes.Reset();
        User.LastSelectedTier = eTier.gm_endurance;
        User.LastSelectedLevelId = 20001;
        gl = new GameObject("GameLogic").AddComponent<GameLogic>();
        gl.p_GUIhud.gameObject.SetActive(false);
        gl.gameMode = MissionSystem.GetLevel(eTier.gm_endurance, 20001);
        gl.vehicle = Inactive("Vehicle").AddComponent<Vehicle>();
        gl.vehicle.vehiclePhysics = gl.vehicle.gameObject.AddComponent<VehiclePhysics>();
        gl.hud = Inactive("HUD").AddComponent<GUI_HUD>();
        gl.roadGenerator = new GameObject("RoadGenerator").AddComponent<RoadGenerator>();
        road = Inactive("Road(Clone)").AddComponent<Road>();
        road.length = 1000f;
        // The road is put straight into the pool's active list, so the generator sees it without
        // any road being generated.
        gl.roadGenerator.pool.GetActiveRoads().Add(road);
        gl.roadObjectGenerator = gen = new GameObject("RoadObjectGenerator").AddComponent<RoadObjectGenerator>();
        new GameObject("DeadBodyPool").AddComponent<DeadBodyPool>();
        new GameObject("HealthBarPool").AddComponent<HealthBarPool>();

        RoadObject_Barrier brick = Prefab<RoadObject_Barrier>(Brick);
        // The brick's very high health keeps it from breaking, and the bullet test checks damage
        // against this exact value.
        brick.health = 100000f;
        brick.gameObject.AddComponent<BoxCollider>();
        // New patterns are parented under this list, which is where the generator looks for the
        // level's patterns.
        patternList = Resources.Load<Transform>("Patterns/Endurance/20001");
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // A road object prefab of that type, with its own pool in the generator.
    T Prefab<T>(RoadObject.eRoadObjectType type) where T : RoadObject
    {
        T ro = Resources.Load<T>("Test/" + type);
        ro.type = type;
        // The pool is allowed to create new objects, so it can supply as many bricks as a pattern
        // needs.
        Pool pool = new Pool { canGenerateNewObject = true };
        pool.prefab.Add(ro);
        gen.pools.Add(pool);
        return ro;
    }

    Transform Pattern(RoadObjectPattern.ePattern type = RoadObjectPattern.ePattern.General)
    {
        RoadObjectPattern p = new GameObject("pattern").AddComponent<RoadObjectPattern>();
        p.transform.parent = patternList;
        p.length = 1000f;
        p.patternType = type;
        return p.transform;
    }

    static T Element<T>(Transform pattern, float z, float probability = 100f, int group = -1, float x = 0f) where T : RoadObjectPatternElement
    {
        T el = new GameObject("element").AddComponent<T>();
        el.transform.parent = pattern;
        // The pattern sits at the origin, so an element's world z is also its distance into the
        // pattern.
        el.transform.position = new Vector3(x, 0f, z);
        el.type = Brick;
        el.probability = probability;
        el.group = group;
        return el;
    }

    float[] SpawnedZ()
    {
        // Positions come back in spawn order, which the assertions expect to be increasing z.
        return gen.GetActiveRoadObjects().Select(ro => ro.transform.position.z).ToArray();
    }

    [Fact]
    public void PatternSpawnsItsElementsInZOrderByProbabilityAndGroup()
    {
        Transform p = Pattern();
        Element<RoadObjectPatternElement>(p, 30f);
        Element<RoadObjectPatternElement>(p, 10f);
        Element<RoadObjectPatternElement>(p, 20f, 0f);
        // A group is rolled once, with its first element's probability.
        Element<RoadObjectPatternElement>(p, 40f, 100f, 1);
        Element<RoadObjectPatternElement>(p, 50f, 0f, 1);
        Element<RoadObjectPatternElement>(p, 60f, 0f, 2);
        Element<RoadObjectPatternElement>(p, 70f, 100f, 2);
        // Beyond the generator's lookahead of 100 until the vehicle has gone 50.
        Element<RoadObjectPatternElement>(p, 150f);

        gen.InitPool();
        gen.Init();
        // The element at 20 has probability 0 and is dropped; group 1 is rolled once using the 100
        // of its element at 40, so 50 spawns despite its own 0; group 2's first element, at 60,
        // has 0, so both 60 and 70 are dropped; 150 lies beyond the lookahead.
        Assert.Equal(new[] { 10f, 30f, 40f, 50f }, SpawnedZ());

        gen.SetDistanceTaken(60f);
        // At a distance of 60, the lookahead reaches 160, which covers the element at 150.
        Assert.Equal(new[] { 10f, 30f, 40f, 50f, 150f }, SpawnedZ());
    }

    [Fact]
    public void PatternCutShortByANarrowRoadIsFollowedAtTheCut()
    {
        RoadWidthTrigger narrowing = Inactive("RoadWidthTrigger").AddComponent<RoadWidthTrigger>();
        narrowing.transform.position = new Vector3(0f, 0f, 40f);
        narrowing.patternModifier = RoadObjectPattern.ePattern.Narrow;
        road.roadWidthTriggers.Add(narrowing);
        Transform p = Pattern();
        Element<RoadObjectPatternElement>(p, 10f);
        Element<RoadObjectPatternElement>(p, 60f);
        // The narrow pattern's only element, at 5, spawns at the cut plus 5; the cut is at 60, so
        // it lands at 65.
        Element<RoadObjectPatternElement>(Pattern(RoadObjectPattern.ePattern.Narrow), 5f);

        gen.InitPool();
        gen.Init();
        // The general pattern ends at its element on the narrow road, where the narrow one starts.
        Assert.Equal(new[] { 10f, 65f }, SpawnedZ());
    }

    [Fact]
    public void SpawnerSpawnsItsSpawnablesOnceSpotted()
    {
        // The spawner needs its own prefab and pool, just like the brick.
        Prefab<RoadObject_Spawner>(RoadObject.eRoadObjectType.spawner);
        RoadObjectPatternElement_Spawner el = Element<RoadObjectPatternElement_Spawner>(Pattern(), 90f);
        el.type = RoadObject.eRoadObjectType.spawner;
        el.spawnables.Add(Brick);
        gen.InitPool();
        gen.Init();

        // Out of the spot distance of 80 until the vehicle moves up.
        Host.Step();
        // With the vehicle at 0, the spawner at 90 is beyond the spot distance of 80, so it is the
        // only active object; at 20 the gap is 70, and the brick it spawns appears at the
        // spawner's own z of 90.
        Assert.Single(gen.GetActiveRoadObjects());
        gl.vehicle.transform.position = new Vector3(0f, 0f, 20f);
        Host.Step();
        Assert.Equal(Brick, gen.GetActiveRoadObjects()[1].type);
        Assert.Equal(new[] { 90f, 90f }, SpawnedZ());
    }

    [Fact]
    public void MachineGunBulletDamagesTheRoadObjectItReaches()
    {
        Transform p = Pattern();
        Element<RoadObjectPatternElement>(p, 30f);
        // Off the line of fire.
        Element<RoadObjectPatternElement>(p, 20f, x: 5f);
        gen.InitPool();
        gen.Init();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        WeaponDumbMachineGun gun = new GameObject("MachineGun").AddComponent<WeaponDumbMachineGun>();
        gun.saveData = new WeaponSaveData(ePartType.weapon_minigun);
        gun.bulletPool = new List<Bullet> { Resources.Load<BulletDumbMachineGunOptimized>("Test/Bullet") };
        gun.Init();
        // A single magazine is enough for the half second of firing below.
        gun.magazines = 1;

        // The first frame spots the bricks, which turns their colliders on.
        Host.Step();
        Assert.True(gun.PullTrigger());
        Host.Run(0.5f);

        List<RoadObject> bricks = gen.GetActiveRoadObjects();
        // Spawn order is by z, so index 0 is the brick at 20 off the line, which stays at full
        // health, and index 1 is the brick at 30, which is hit.
        Assert.Equal(100000f, bricks[0].health);
        Assert.True(bricks[1].health < 100000f);
        // A hit also leaves a particle effect named barrierHit under GameLogic.
        Assert.Contains(gl.GetComponentsInChildren<ParticleSystem>(), ps => ps.name.StartsWith("barrierHit"));
    }
}
