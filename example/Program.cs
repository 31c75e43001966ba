using System;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;

// The start: builds the arena and plays it on the keys read from standard input. Each line is a frame
// count and the keys held for those frames, such as "30 left ctrl, w"; after each line the screen is printed.
public static class Program
{
    public static void Main(string[] args)
    {
        Arena.Build(args.Contains("--test"), args.Contains("--present"), args.Contains("--vr"));
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
        {
            var parts = line.Trim().Split(' ', 2);
            if (!int.TryParse(parts[0], out int frames))
            {
                Console.Error.WriteLine("not a frame count: " + line);
                continue;
            }
            Arena.Run(frames, parts.Length > 1 ? parts[1].Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries) : new string[0]);
            PrintScreen();
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine($"== {Time.time:F2} s");
        Console.WriteLine("screen: " + string.Join(" | ", GUILayout.labels));
        Console.WriteLine("texts: " + string.Join(" | ", new[] { "VRScore0", "VRScore1", "VRTextPlayer0", "VRTextPlayer1", "VRTime" }
            .Select(name => name + " " + GameObject.Find(name).GetComponent<TextMesh>().text)));
        Console.WriteLine("cameras: " + string.Join(" | ", new[] { "cam0", "cam1", "camM" }
            .Select(GameObject.Find).Where(cam => cam != null && cam.GetComponent<Camera>().enabled)
            .Select(cam => cam.name + " " + cam.GetComponent<Camera>().rect)));
        if (XRSettings.enabled) Console.WriteLine("headset: " + XRSettings.loadedDeviceName);
        Console.WriteLine("at: " + string.Join(" | ", new[] { "Ball", "Player+", "Player-" }
            .Select(name => name + " " + GameObject.Find(name).transform.position)));
    }
}
