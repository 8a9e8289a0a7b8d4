/*
 * xUnit scenarios of the game: each builds a small scene of boxes, advances it in 0.02 s frames
 * through Engine.Step and asserts positions, flags and counters. The scene, pending destroys,
 * contacts and random generator are static, so Engine.Clear runs before every test and wherever a
 * test starts a second scene. Shared builders make bodies, pedestrians, ragdolls and a
 * player-and-car level, and Run advances whole spans of seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in's scene is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static readonly Vector3 Human = new Vector3(0.6f, 1.8f, 0.6f);

    /// <summary>
    /// xUnit makes a new instance per test, so each test starts from an empty scene.
    /// </summary>
    public GameTests()
    {
        Engine.Clear();
    }

    static void Run(float seconds)
    {
        // Starting at 0.001 keeps float drift from adding or dropping a frame: Run(0.04f) makes
        // exactly 2 frames and Run(1.1f) makes 55.
        for (float t = 0.001f; t < seconds; t += 0.02f)
        {
            Engine.Step(0.02f);
        }
    }

    // Its pivot at the bottom of its box.
    static GameObject Box(string name, Vector3 position, Vector3 size, float mass = 0)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var box = go.AddComponent<Collider>();
        box.size = size;
        box.center = new Vector3(0, size.y / 2, 0);
        if (mass > 0)
        {
            go.AddComponent<Rigidbody>().mass = mass;
        }
        return go;
    }

    /// <summary>
    /// Its top lies at y 0; the name is passed on since the first test expects wandering on Terrain
    /// and none on Road.
    /// </summary>
    static void Ground(string name)
    {
        Box(name, new Vector3(0, -1, 0), new Vector3(400, 1, 400));
    }

    static T Ped<T>(float z) where T : Component
    {
        var ped = Box("Ped", new Vector3(0, 0, z), Human, 70);
        ped.AddComponent<Animator>();
        ped.AddComponent<ThirdPersonCharacter>();
        ped.AddComponent<AIChar>();
        ped.AddComponent<CharLife>();
        return ped.GetComponent<T>();
    }

    static Transform Ragdoll(Transform parent)
    {
        // Built inactive so no Awake runs until the limb and its joint exist; SetActive(true) then
        // wakes ragdoll and limb together.
        var ragdoll = Box("Ragdoll", Vector3.zero, Human, 60);
        ragdoll.SetActive(false);
        ragdoll.transform.parent = parent;
        ragdoll.AddComponent<RagdollEnabler>();
        var limb = Box("Limb", Vector3.up, Human / 3, 5);
        limb.transform.parent = ragdoll.transform;
        limb.AddComponent<CharacterJoint>().connectedBody = ragdoll.GetComponent<Rigidbody>();
        ragdoll.SetActive(true);
        return limb.transform;
    }

    static (CarEnterBtn, GameObject) Level()
    {
        var player = Box("Player", Vector3.zero, Human, 70);
        player.AddComponent<ThirdPersonUserControl>().gun = new GameObject("Gun");
        player.AddComponent<CarDetecting>();
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollowChar>().target = player.transform;
        camera.AddComponent<CameraFollowCar>().enabled = false;
        var button = new GameObject("Button").AddComponent<CarEnterBtn>();
        button.charController = new GameObject("Walk");
        button.carController = new GameObject("Drive");
        var car = Box("Car", new Vector3(2.5f, 0, 0), new Vector3(2, 1.5f, 4), 1500);
        car.AddComponent<CarController>();
        car.AddComponent<CarUserControl>().enabled = false;
        car.AddComponent<CarAIControl>().enabled = false;
        // Two frames let Start and the first Update run before the test looks.
        Run(0.04f);
        return (button, car);
    }

    [Fact]
    public void WanderingGoesFromWaypointToWaypointAroundWallsOnTerrainOnly()
    {
        Ground("Terrain");
        var ped = Ped<Transform>(0);
        // On Terrain, 35 s must take the pedestrian past z 26 with x still exactly 0.
        Run(35);
        Assert.True(ped.position.x == 0 && ped.position.z > 26);

        Engine.Clear();
        Ground("Terrain");
        // The wall spans x -50 to 50 and z 4.5 to 5.5, so within 5 s the pedestrian must turn
        // aside by over 1 m without crossing it.
        Box("Wall", new Vector3(0, 0, 5), new Vector3(100, 3, 1));
        ped = Ped<Transform>(0);
        Run(5);
        Assert.True(Math.Abs(ped.position.x) > 1 && ped.position.z < 5);

        Engine.Clear();
        Ground("Road");
        ped = Ped<Transform>(0);
        Run(3);
        Assert.Equal(Vector3.zero, ped.position);
    }

    [Fact]
    public void FightingRunsAtTheTargetAndStrikesInReach()
    {
        var a = Ped<AIChar>(0);
        var b = Ped<AIChar>(5);
        Engine.Step(0.02f);
        a.SetAttakedTarged(b.transform);
        // Up to 150 frames, 3 s, until b's lifes leave 10; being hit must make b target a.
        for (int i = 0; i < 150 && b.GetComponent<CharLife>().lifes == 10; i++)
        {
            Engine.Step(0.02f);
        }
        Assert.Equal(a.transform, b.target_for_attake);

        Engine.Clear();
        a = Ped<AIChar>(0);
        b = Ped<AIChar>(8);
        // With reach and stopDistance 10, a must hit b from 8 m without closing in, so the gap
        // stays over 7 m.
        a.rangedWeapon = true;
        a.stopDistance = 10;
        a.GetComponent<ThirdPersonCharacter>().reach = 10;
        Engine.Step(0.02f);
        a.SetAttakedTarged(b.transform);
        Run(1.1f);
        Assert.True(b.GetComponent<CharLife>().lifes < 10 && b.transform.position.z - a.transform.position.z > 7);
    }

    [Fact]
    public void FightingPicksTheNearestDropsTheDeadAndRestsWhenExhausted()
    {
        var a = Ped<AIChar>(0);
        var c = Ped<CharLife>(10);
        var d = Ped<CharLife>(20);
        a.FigthingOn();
        // Of c at 10 m and d at 20 m the nearer is taken; once c is killed, d is.
        Run(1.1f);
        Assert.Equal(c.transform, a.target_for_attake);
        Ragdoll(c.transform);
        c.SetDamage(100);
        Run(1.1f);
        Assert.Equal(d.transform, a.target_for_attake);

        // Four strikes bring stamina from 1 to 0; the next frame the exhausted pedestrian must
        // stand still, and regaining over 0.1 in 1.5 s at 0.1 per second needs more than 1 s of
        // rest.
        for (int i = 0; i < 4; i++)
        {
            a.character.Attake(1);
        }
        Engine.Step(0.02f);
        Assert.Equal(Vector3.zero, a.GetComponent<Rigidbody>().velocity);
        Run(1.5f);
        Assert.True(a.character.staminaParam > 0.1f);
    }

    [Fact]
    public void SpawningUsesFreeMarkersWithGroundInRangeUpToEight()
    {
        Ground("Terrain");
        var camera = new GameObject("Camera").AddComponent<Camera>();
        var prefab = Box("Clone", Vector3.zero, Human, 70);
        prefab.SetActive(false);
        var spawner = new GameObject("Spawner").AddComponent<Peshehodes>();
        spawner.chars_prefs = new[] { prefab.transform };
        Box("Rock", new Vector3(-35, 0, 1), Vector3.up, 100);
        // Marks at 10 m, 60 m, 5 m up and beside the rock, then nine on a 30 m circle 0.7 rad
        // apart.
        var marks = new[] { new Vector3(0, 0.5f, 10), new Vector3(0, 0.5f, 60), new Vector3(0, 5, 35), new Vector3(-35, 0.5f, 0) }
            .Concat(Enumerable.Range(0, 9).Select(i => new Vector3(30 * (float)Math.Cos(i * 0.7), 0.5f, 30 * (float)Math.Sin(i * 0.7))));
        foreach (var mark in marks)
        {
            var go = new GameObject("Mark");
            go.transform.position = mark;
            go.transform.parent = spawner.transform;
        }
        // The inactive prefab is not live, so only clones are found; copies keep its name.
        Func<Collider[]> clones = () => Physics.OverlapSphere(Vector3.zero, 100).Where(c => c.name == "Clone").ToArray();

        Run(1.3f);
        // One clone after 1.3 s; after 15 s more, eight, the cap, all on the 30 m circle.
        Assert.Single(clones());
        Run(15);
        Assert.Equal(8, clones().Length);
        Assert.All(clones(), c => Assert.Equal(30, c.transform.position.magnitude, 3));
        // A destroyed clone must be replaced within 3 s.
        Object.Destroy(clones()[0].gameObject);
        Run(3);
        Assert.Equal(8, clones().Length);
        // With the camera 200 m away every clone must be gone within 1.5 s.
        camera.transform.position = new Vector3(0, 0, 200);
        Run(1.5f);
        Assert.Empty(clones());
    }

    [Fact]
    public void CarDetectingShowsTheButtonOnlyNearAParkedCar()
    {
        var (enter, car) = Level();
        var button = enter.gameObject;
        // Each spoil turned on must hide the button, and turned off show it again.
        var spoils = new Action<bool>[]
        {
            on => car.GetComponent<CarAIControl>().enabled = on,
            on => Object.Destroy(on ? car.AddComponent<QuestMoveToPoint>() : null),
            on => car.transform.position = new Vector3(on ? 9 : 2.5f, 0, 0),
        };
        Assert.True(button.activeSelf);
        foreach (var spoil in spoils)
        {
            spoil(true);
            Engine.Step(0.02f);
            Assert.False(button.activeSelf);
            spoil(false);
            Engine.Step(0.02f);
            Assert.True(button.activeSelf);
        }
    }

    [Fact]
    public void GettingInAndOutOfTheCar()
    {
        var (button, car) = Level();
        var player = Camera.main.GetComponent<CameraFollowChar>().target;
        var gun = player.GetComponent<ThirdPersonUserControl>().gun;
        gun.SetActive(false);
        button.OnClick();
        Run(0.04f);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(car.GetComponent<CarUserControl>().enabled && button.carController.activeSelf && !button.charController.activeSelf);
        Assert.Equal(car.transform.position + CameraFollowCar.Inst.offset, Camera.main.transform.position);

        button.OnClick();
        Run(0.04f);
        // Leaving puts the player 2 m right of the car's pivot, 1 m beyond the box's side at x
        // 3.5.
        Assert.Equal(new Vector3(4.5f, 0, 0), player.position);
        Assert.False(gun.activeSelf || car.GetComponent<CarUserControl>().enabled || button.carController.activeSelf);
        Assert.True(Camera.main.GetComponent<CameraFollowChar>().enabled);
    }

    /// <summary>
    /// The other box spans z -5 to -1 and the pedestrian -0.3 to 0.3; with mass the other drives at
    /// +speed, without it the pedestrian runs at -speed into it; returns lifes lost out of 100.
    /// </summary>
    static float CollisionDamage(float speed, float mass)
    {
        Engine.Clear();
        var ped = Box("Ped", Vector3.zero, Human, 70);
        ped.AddComponent<ThirdPersonCharacter>();
        var life = ped.AddComponent<CharLife>();
        life.lifes = 100;
        var other = Box("Other", new Vector3(0, 0, -3), new Vector3(2, 1.5f, 4), mass);
        (mass > 0 ? other : ped).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, mass > 0 ? speed : -speed);
        Run(0.5f);
        return 100 - life.lifes;
    }

    [Fact]
    public void CollisionDamageComesFromTheOtherBodyOrHalfOwnSpeed()
    {
        // 1500 kg at 10 m/s costs 15, 1000 kg at 5 m/s nothing, and running at 12 m/s into a
        // static box half that speed, 6.
        Assert.Equal(15, CollisionDamage(10, 1500), 3);
        Assert.Equal(0, CollisionDamage(5, 1000));
        Assert.Equal(6, CollisionDamage(12, 0), 3);
    }

    [Fact]
    public void DamageKnocksDownAndDeathRagdollsOrEndsTheGame()
    {
        var menu = new GameObject("Menu").AddComponent<GameMenu>();
        menu.endMenu = new GameObject("End");
        menu.endMenu.SetActive(false);
        menu.gameObject.AddComponent<CharParameters>();
        menu.gameObject.AddComponent<Dostizhenia>();
        var ped = Ped<CharLife>(0);
        ped.SetDamage(2);
        // Right after a 2 damage hit, Move must give no speed and the pedestrian must be fighting.
        ped.GetComponent<ThirdPersonCharacter>().Move(Vector3.forward, false, false);
        Assert.Equal(Vector3.zero, ped.GetComponent<Rigidbody>().velocity);
        Assert.True(ped.GetComponent<AIChar>().Fighting_mode_ai);

        ped.gameObject.AddComponent<AttakeOnPlayer>();
        ped.money = new GameObject("Money").transform;
        // The money template is inactive, so FindObjectOfType<Renderer> can only find an active
        // copy.
        ped.money.gameObject.SetActive(false);
        ped.money.gameObject.AddComponent<Renderer>();
        var limb = Ragdoll(ped.transform);
        // 20 more damage kills it: after a frame the root has lost Rigidbody and AIChar, the
        // limb's body is no longer kinematic, money shows 1 m above the pivot and one kill is
        // counted.
        ped.SetDamage(20);
        Engine.Step(0.02f);
        Assert.False(ped.GetComponent<Rigidbody>() || ped.GetComponent<AIChar>() || limb.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.up, Object.FindObjectOfType<Renderer>().transform.position);
        Assert.Equal(1, Dostizhenia.inst.KilledPeople);
        Run(10);
        Assert.False(ped);
        // A second pedestrian killed by one 20 hit brings experience to 100.
        Ped<CharLife>(0).SetDamage(20);
        Assert.Equal(100, CharParameters.inst.exp);

        var player = Box("Player", Vector3.zero, Human, 70);
        player.AddComponent<ThirdPersonCharacter>();
        player.AddComponent<ThirdPersonUserControl>();
        var life = player.AddComponent<CharLife>();
        // A dead player instead shows the end menu and keeps its body; Replay hides the menu and
        // sets lifes to 1000.
        life.SetDamage(20);
        Assert.True(menu.endMenu.activeSelf && player.GetComponent<Rigidbody>());
        menu.Replay();
        Assert.False(menu.endMenu.activeSelf);
        Assert.Equal(1000, life.lifes);
    }

    [Fact]
    public void RagdollStaysFrozenUntilActivated()
    {
        var limb = Ragdoll(null);
        var ragdoll = limb.parent.GetComponent<RagdollEnabler>();
        // One frame before checking, as destroys only land at a frame's end.
        Engine.Step(0.02f);
        Assert.False(limb.GetComponent<Collider>().enabled || ragdoll.GetComponent<Collider>().enabled || limb.GetComponent<CharacterJoint>());
        Assert.True(limb.GetComponent<Rigidbody>().isKinematic);

        // Activation must turn colliders and physics on and rebuild the joint to the body it
        // returns, dropping CharacterJointDisabler.
        var body = ragdoll.ActivateRagdoll();
        Engine.Step(0.02f);
        Assert.True(limb.GetComponent<Collider>().enabled && ragdoll.GetComponent<Collider>().enabled);
        Assert.False(limb.GetComponent<Rigidbody>().isKinematic || limb.GetComponent<CharacterJointDisabler>());
        Assert.Same(body, limb.GetComponent<CharacterJoint>().connectedBody);
    }

    [Fact]
    public void HydrantSpawnsOneFountainOnceItsJointIsGone()
    {
        var fountain = new GameObject("Fountain");
        fountain.SetActive(false);
        fountain.AddComponent<FontanForce>();
        var hydrant = new GameObject("Hydrant");
        hydrant.AddComponent<FixedJoint>();
        hydrant.AddComponent<Gidrant>().fontan = fountain.transform;
        Run(0.1f);
        Assert.False(Object.FindObjectOfType<FontanForce>());
        // Once the joint is gone a fountain appears; after it is destroyed none comes back.
        Object.Destroy(hydrant.GetComponent<FixedJoint>());
        Run(0.1f);
        Object.Destroy(Object.FindObjectOfType<FontanForce>().gameObject);
        Run(0.1f);
        Assert.False(Object.FindObjectOfType<FontanForce>());
    }

    [Fact]
    public void FountainSettlesOnTheGroundAndLiftsWhatIsOverIt()
    {
        Ground("Terrain");
        var fountain = new GameObject("Fountain").transform;
        // Set 0.5 m up, the fountain must land on the ground top at y 0 in one frame.
        fountain.position = new Vector3(0, 0.5f, 0);
        fountain.gameObject.AddComponent<FontanForce>();
        var over = Box("Over", Vector3.zero, Human, 100);
        var beside = Box("Beside", new Vector3(2, 0, 0), Human, 100);
        Engine.Step(0.02f);
        Assert.Equal(Vector3.zero, fountain.position);
        // A body over it gets pushed up, while one 2 m aside, spanning x 1.7 to 2.3, stays still.
        Assert.True(over.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(Vector3.zero, beside.GetComponent<Rigidbody>().velocity);
    }
}
