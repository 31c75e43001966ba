/*
 * Gives every test the same fresh game. Start writes back the first values of the game's mutable
 * statics, sends console output to a new buffer and builds the arena. The other helpers find
 * objects, read labels and texts, count sounds and place bodies. Tests run one at a time because
 * all of this state is global.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as example/ does, with the scripts' statics as a new process has them.
static class Game
{
    public static StringWriter Output = new StringWriter();

    /// <summary>
    /// Read once, before the first Start, from every static field in the game's assembly that is
    /// neither const nor readonly. A field holding an object gets back that same object, so changes
    /// made inside the object are not undone.
    /// </summary>
    static readonly (FieldInfo field, object value)[] firstValues = typeof(GameController).Assembly.GetTypes()
        .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(field => !field.IsLiteral && !field.IsInitOnly)
        .Select(field => (field, field.GetValue(null))).ToArray();

    public static void Start(bool test = false, bool present = false, bool vr = false)
    {
        foreach (var (field, value) in firstValues) field.SetValue(null, value);
        Output = new StringWriter();
        Console.SetOut(Output);
        Arena.Build(test, present, vr);
        Arena.Run(1);
    }

    public static void Tap(string key)
    {
        Arena.Run(6, key);
        Arena.Run(3);
    }

    // Blast in the MENU, then the second of START.
    public static void Play()
    {
        Tap("left ctrl");
        Arena.Run(70);
    }

    public static Transform Find(string name) => GameObject.Find(name).transform;
    public static Rigidbody Body(string name) => GameObject.Find(name).GetComponent<Rigidbody>();
    public static bool Shows(string label) => GUILayout.labels.Contains(label);
    public static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;
    /// <summary>
    /// Counts the output lines exactly equal to "sound: " followed by the clip name; each Start
    /// resets the output.
    /// </summary>
    public static int Played(string clip) => Output.ToString().Split('\n').Count(line => line == "sound: " + clip);
    public static GameObject[] Objects(string name) => PlayerLoop.objects.Where(o => o.name == name).ToArray();

    // Where a car's field pulls the ball to: 3 ahead and 1 up.
    public static Vector3 Front(Transform car) => car.position + car.forward * 3f + car.up;

    /// <summary>
    /// Solves x² + y² + z² = (radius + height)² for the positive y, so the point lies height above
    /// the surface. With x = z = 0 it is (0, radius + height, 0); if x² + z² exceeds the squared
    /// distance, the root is NaN.
    /// </summary>
    public static Vector3 OnPlanet(float x, float z, float height) =>
        new Vector3(x, MathF.Sqrt(MathF.Pow(Arena.PlanetRadius + height, 2) - x * x - z * z), z);

    public static void Put(string name, Vector3 position, Vector3 velocity)
    {
        Find(name).position = position;
        Body(name).velocity = velocity;
    }
}
