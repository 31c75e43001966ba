using System;
using System.Reflection;
using UnityEngine;

// The arena that the game's scene holds, built in code: the objects the scripts look up, with the
// components, serialized values and prefabs that they need. Art and sound are blank placeholders.
public static class Arena
{
    public const float PlanetRadius = 300f;
    public const float GoalZ = 136f;
    public const int GroundLayer = 8;
    public const float FrameTime = 1f / 60f;

    public static void Build(bool test = false, bool present = false, bool vr = false)
    {
        PlayerLoop.Reset();
        var middle = new GameObject("Middle");
        var planet = new GameObject("Planet") { tag = "Planet", layer = GroundLayer };
        planet.AddComponent<SphereCollider>().radius = PlanetRadius;
        planet.AddComponent<GravityAttractor>().groundedMask = 1 << GroundLayer;

        var electroBound = Effect("electroBound", false, 0.5f);
        var electro = Effect("electro", false, 0.3f);
        electro.gameObject.AddComponent<CFX_Demo_RandomDirectionTranslate>().speed = 5f;
        var electroPush = Effect("electroPush", true, 5f);
        electroPush.gameObject.AddComponent<CFX_Demo_Translate>().speed = 10f;
        electroPush.gameObject.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = 0.5f;
        var goalHit = Effect("goalHit", false, 1f);
        goalHit.gameObject.AddComponent<CFX_Demo_RandomDir>();

        var ball = Place(new GameObject("Ball"), 0f, 2.5f, 0f);
        Body(ball, 0.5f, 0.5f, 0.5f);
        Source(ball, Clip("bound", 0.5f));
        Set(ball.AddComponent<GravityBody>(), ("isGravitating", true));
        Set(ball.AddComponent<Ball>(), ("electroBound", electroBound));
        Child(ball, "Plasmorb").AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);

        Goal("Goal+", -GoalZ, goalHit);
        Goal("Goal-", GoalZ, goalHit);

        var cam0 = Car("Player+", 0, -25f, 0f, electroBound, electro, electroPush);
        var cam1 = Car("Player-", 1, 25f, 180f, electroBound, electro, electroPush);
        GameObject.Find("Player+").AddComponent<VRControl>().enabled = false;

        var xrRig = Place(new GameObject("XRRig"), -60f, 10f, 0f);
        xrRig.SetActive(false);
        var camM = Place(new GameObject("camM"), -60f, 120f, 0f);
        camM.AddComponent<Camera>().rect = new Rect(0.75f, 0f, 0.25f, 1f);
        camM.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = middle.transform;
        camM.SetActive(false);
        foreach (var text in new[] { "VRScore0", "VRScore1", "VRTextPlayer0", "VRTextPlayer1", "VRTime" })
            new GameObject(text).AddComponent<TextMesh>();
        foreach (var ps in new[] { "PS0", "PS1", "PSBase2" })
            new GameObject(ps).AddComponent<ParticleSystem>().playOnAwake = ps == "PSBase2";

        var controller = new GameObject("GameController");
        var music = Clip("muse8bit", 60f);
        Source(controller, music);
        var bound = new Transform[4];
        for (int i = 0; i < bound.Length; i++) bound[i] = new GameObject("bound" + i).transform;
        Set(controller.AddComponent<GameController>(), ("muse8bit", music), ("blast", Clip("blast", 2f)),
            ("testSwitch", test), ("presentSwitch", present), ("VRSwitch", vr),
            ("XRRig", xrRig), ("cam0", cam0), ("cam1", cam1), ("camM", camM), ("bound", bound));
    }

    // Frames of 1/60 s with these keys held; the run ends on Application.Quit.
    public static void Run(int frames, params string[] keys)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Input.SetKeys(keys);
            PlayerLoop.Frame(FrameTime);
        }
    }

    // A car of 2000 kg that rests on the planet, with its camera on its half of the screen.
    static GameObject Car(string name, int player, float z, float heading,
        ParticleSystem electroBound, ParticleSystem electro, ParticleSystem electroPush)
    {
        var car = Place(new GameObject(name) { tag = "Player", layer = GroundLayer + 1 }, z, 1f, heading);
        Body(car, 2000f, 2f, 1f);
        Set(car.AddComponent<GravityBody>(), ("gravityMod", 2000f));
        var fpc = car.AddComponent<FirstPersonController>();
        fpc.groundedMask = 1 << GroundLayer;
        fpc.jumpForce = 600000f;
        Set(fpc, ("moveForce", 60000f), ("player", player), ("srcDrive", car.AddComponent<AudioSource>()),
            ("drive", Clip("drive", 1f)), ("clipJump", Clip("jump", 0.5f)));
        Set(car.AddComponent<Rotofoil>(), ("rotHelper", Child(car, "rotHelper").transform), ("electroBound", electroBound),
            ("src", car.AddComponent<AudioSource>()), ("turn", Clip("turn", 0.3f)), ("sizzle", Clip("sizzle", 0.5f)),
            ("bump", Clip("bump", 0.3f)), ("player", player));
        Set(car.AddComponent<EnergyField>(), ("player", player), ("src", car.AddComponent<AudioSource>()),
            ("fire", Clip("fire", 0.5f)), ("dribble", Clip("dribble", 0.3f)), ("electro", electro),
            ("electroPush", electroPush), ("attractMod", 250f));
        var cam = Child(car, "cam" + player);
        cam.transform.Translate(0f, 3f, -8f);
        cam.AddComponent<Camera>().rect = new Rect(0f, player == 0 ? 0.5f : 0f, 1f, 0.5f);
        return cam;
    }

    // Turned +90° about y, so that its local z runs along world x and W stands at +x.
    static void Goal(string name, float z, ParticleSystem goalHit)
    {
        var goal = new GameObject(name);
        goal.transform.position = new Vector3(0f, MathF.Sqrt(PlanetRadius * PlanetRadius - z * z) + 2.5f, z);
        goal.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Source(goal, Clip("goal", 2f));
        Set(goal.AddComponent<Goal>(), ("goalHit", goalHit));
        foreach (var part in new[] { "E", "W", "S", "Sp" }) Child(goal, part);
    }

    // A prefab: an inactive template with a particle system that removes itself when it is done.
    static ParticleSystem Effect(string name, bool loop, float duration)
    {
        var effect = new GameObject(name);
        effect.SetActive(false);
        var ps = effect.AddComponent<ParticleSystem>();
        ps.loop = loop;
        ps.duration = duration;
        ps.lifetime = 0.5f;
        effect.AddComponent<CFX_AutoDestructShuriken>();
        return ps;
    }

    // On the planet above x = 0 and this z, upright, at this height and heading.
    static GameObject Place(GameObject go, float z, float height, float heading)
    {
        var up = new Vector3(0f, MathF.Sqrt(PlanetRadius * PlanetRadius - z * z), z).normalized;
        go.transform.position = up * (PlanetRadius + height);
        go.transform.rotation = Quaternion.FromToRotation(Vector3.up, up) * Quaternion.Euler(0f, heading, 0f);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        return child;
    }

    static void Body(GameObject go, float mass, float drag, float radius)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.drag = drag;
        go.AddComponent<SphereCollider>().radius = radius;
    }

    static void Source(GameObject go, AudioClip clip) => go.AddComponent<AudioSource>().clip = clip;

    static AudioClip Clip(string name, float length) => new AudioClip(name, length);

    // The inspector: sets the serialized fields of a component.
    static void Set(Component component, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
