// The start: builds in code the scene that a level would hold, plays the engine's frames at 50 a
// second, and does the player's clicks and pedal.
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Vehicles.Car;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Simulated seconds, raised by 0.02 per frame in Until; it carries over between Until calls,
    /// so the 60 second cap holds for the whole run, not for each wait.
    /// </summary>
    static float t;

    // Its pivot at the bottom of its box.
    static GameObject Make(string name, Vector3 position, Vector3 size, Transform parent = null, float mass = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        // A zero size leaves the object with no collider, as the spawner marks are made.
        if (size != Vector3.zero)
        {
            var box = go.AddComponent<Collider>();
            box.size = size;
            // Lifts the box by half its height so the position is its bottom: a 1.8 high human
            // gets center y 0.9 and spans y 0 to 1.8.
            box.center = new Vector3(0, size.y / 2, 0);
        }
        if (mass > 0)
        {
            go.AddComponent<Rigidbody>().mass = mass;
        }
        return go;
    }

    /// <summary>
    /// Roots of live colliders within 500 m that carry AIChar; Distinct drops repeats, since a
    /// pedestrian's ragdoll and arm share its root, and the inactive template is not live, so only
    /// spawned copies count.
    /// </summary>
    static Transform[] Pedestrians() => Physics.OverlapSphere(Vector3.zero, 500).Select(c => c.transform.root).Where(r => r.GetComponent<AIChar>()).Distinct().ToArray();

    static void Main()
    {
        var human = new Vector3(0.6f, 1.8f, 0.6f);
        // Position y -1 plus center 0.5 puts the ground box from y -1 to 0, so its top is where
        // the pivots stand.
        Make("Terrain", new Vector3(0, -1, 0), new Vector3(400, 1, 400));

        var player = Make("Player", Vector3.zero, human, null, 70);
        var body = player.AddComponent<ThirdPersonCharacter>();
        var control = player.AddComponent<ThirdPersonUserControl>();
        control.gun = new GameObject("Gun");
        var life = player.AddComponent<CharLife>();
        player.AddComponent<CarDetecting>();

        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollowChar>().target = player.transform;
        // Disabled, yet its Awake still runs because the object is active, which sets
        // CameraFollowCar.Inst before the first click reads it.
        camera.AddComponent<CameraFollowCar>().enabled = false;

        var button = new GameObject("CarEnterBtn").AddComponent<CarEnterBtn>();
        button.charController = new GameObject("Walking controls");
        button.carController = new GameObject("Car controls");
        var menu = new GameObject("GameMenu").AddComponent<GameMenu>();
        menu.endMenu = new GameObject("End menu");
        menu.endMenu.SetActive(false);
        menu.gameObject.AddComponent<CharParameters>();
        menu.gameObject.AddComponent<Dostizhenia>();

        var car = Make("Car", new Vector3(2.5f, 0, 0), new Vector3(2, 1.5f, 4), null, 1500);
        var pedal = car.AddComponent<CarController>();
        car.AddComponent<CarUserControl>().enabled = false;
        car.AddComponent<CarAIControl>().enabled = false;
        var carBody = car.GetComponent<Rigidbody>();

        var money = Make("Money", Vector3.zero, new Vector3(0.2f, 0.1f, 0.2f));
        money.SetActive(false);
        var ped = Make("Pedestrian", Vector3.zero, human, null, 70);
        // Left inactive, so components added to it get no Awake and it takes no part in frames or
        // physics; it only serves as the entry in chars_prefs below.
        ped.SetActive(false);
        ped.AddComponent<Animator>();
        ped.AddComponent<ThirdPersonCharacter>();
        ped.AddComponent<AIChar>();
        ped.AddComponent<CharLife>().money = money.transform;
        ped.AddComponent<AttakeOnPlayer>();
        var ragdoll = Make("Ragdoll", Vector3.zero, human, ped.transform, 60);
        ragdoll.AddComponent<RagdollEnabler>();
        var arm = Make("Arm", new Vector3(0.4f, 1, 0), new Vector3(0.2f, 0.6f, 0.2f), ragdoll.transform, 5);
        arm.AddComponent<CharacterJoint>().connectedBody = ragdoll.GetComponent<Rigidbody>();

        var spawner = new GameObject("Peshehodes");
        spawner.AddComponent<Peshehodes>().chars_prefs = new[] { ped.transform };
        // The first mark lies on x 2.5, the line the car drives along z with its identity
        // rotation.
        foreach (var mark in new[] { new Vector3(2.5f, 0.5f, 25), new Vector3(-20, 0.5f, 20), new Vector3(20, 0.5f, 30) })
        {
            Make("Mark", mark, Vector3.zero, spawner.transform).AddComponent<Peshehod_mark>();
        }

        var fountain = new GameObject("Fountain");
        fountain.SetActive(false);
        fountain.AddComponent<FontanForce>();
        // The car spans x 1.5 to 3.5 and the hydrant x 3.4 to 3.8, so the car's side clips it on
        // the way along z.
        var hydrant = Make("Hydrant", new Vector3(3.6f, 0, 45), new Vector3(0.4f, 0.8f, 0.4f), null, 50);
        hydrant.AddComponent<FixedJoint>();
        hydrant.AddComponent<Gidrant>().fontan = fountain.transform;

        // The player's clicks and pedal.
        Until(() => t >= 3);
        foreach (var p in Pedestrians())
        {
            Say($"pedestrian wanders at {p.position}");
        }
        button.OnClick();
        Say($"click: player in, shown {player.activeSelf}, camera on car {CameraFollowCar.Inst.enabled}, car control {car.GetComponent<CarUserControl>().enabled}");
        // Each full-throttle call adds 0.5 m/s along forward, so the car reaches 10 m/s after 20
        // frames, 0.4 s, and then gets no more throttle.
        Action throttle = () => pedal.Move(0, carBody.velocity.z < 10 ? 1 : 0, 0, 0);
        Until(() => Dostizhenia.inst.KilledPeople > 0, throttle);
        // A killed pedestrian's root has lost its Rigidbody but keeps CharLife, which tells it
        // from live pedestrians and the player; First throws if none is within 5 m.
        var corpse = Physics.OverlapSphere(car.transform.position, 5).Select(c => c.transform.root).First(r => r.GetComponent<CharLife>() && !r.GetComponent<Rigidbody>());
        Say($"car at {carBody.velocity.z} m/s kills pedestrian at {corpse.position}: ragdoll live {!corpse.GetComponentInChildren<Rigidbody>().isKinematic}, money above {Physics.OverlapSphere(corpse.position + Vector3.up, 0.1f).Any(c => c.name == "Money")}, experience {CharParameters.inst.exp}, kills {Dostizhenia.inst.KilledPeople}");
        Until(() => Physics.OverlapSphere(hydrant.transform.position, 0.2f).Contains(car.GetComponent<Collider>()), throttle);
        // The engine breaks a joint that is hit hard enough.
        Object.Destroy(hydrant.GetComponent<FixedJoint>());
        Say($"car knocks the hydrant over at {hydrant.transform.position}");
        Action brake = () => pedal.Move(0, carBody.velocity.z > 0 ? -1 : 0, 0, 0);
        // The Destroy above only lands at the end of the next frame; meanwhile each brake call
        // takes 0.5 m/s off while the car still rolls forward.
        Until(() => hydrant.transform.position.y > 1, brake);
        Say($"fountain at {Object.FindObjectOfType<FontanForce>().transform.position} lifts the hydrant to {hydrant.transform.position}");
        Until(() => carBody.velocity.z <= 0, brake);
        button.OnClick();
        Say($"click: player out at {player.transform.position}, car at {car.transform.position}, gun shown {control.gun.activeSelf}, camera on player {camera.GetComponent<CameraFollowChar>().enabled}");

        // The player walks up to the nearest pedestrian and strikes once; it fights back.
        var victim = Pedestrians().OrderBy(p => Vector3.Distance(p.position, player.transform.position)).First();
        // Each frame the player walks at up to 3 m/s straight at the victim; stopping under 1.2 m
        // keeps it inside the 1.5 m reach.
        Until(() => Vector3.Distance(victim.position, player.transform.position) < 1.2f, () => body.Move((victim.position - player.transform.position).normalized, false, false));
        body.Attake(1);
        // Clearing the strike at once lets stamina start refilling in the next Update.
        body.Attake(0);
        Say($"player strikes pedestrian at {victim.position}: its lifes {victim.GetComponent<CharLife>().lifes}, fighting {victim.GetComponent<AIChar>().Fighting_mode_ai}");
        float lifes = life.lifes;
        Until(() => menu.endMenu.activeSelf, () =>
        {
            if (life.lifes != lifes)
            {
                lifes = life.lifes;
                Say($"pedestrian strikes the player: lifes {lifes}, its stamina {victim.GetComponent<ThirdPersonCharacter>().staminaParam:F2}");
            }
        });
        Say($"player dies: end menu shown, lifes {life.lifes}");
        menu.Replay();
        Say($"replay: end menu shown {menu.endMenu.activeSelf}, player lifes {life.lifes}");
    }

    static void Until(Func<bool> done, Action each = null)
    {
        // done is checked before each frame, so a condition already true runs none; at 60 s it
        // returns whether or not done holds.
        for (; !done() && t < 60; t += 0.02f)
        {
            each?.Invoke();
            Engine.Step(0.02f);
        }
    }

    static void Say(string text) => Console.WriteLine($"{t:F1}s {text}");
}
