using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as a new process would and plays it through the example's scene.</summary>
static class Play
{
    public static StringWriter Output;

    // The scripts' statics as they are before any script has run.
    static readonly Dictionary<FieldInfo, object> initialStatics = typeof(GameController).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

    /// <summary>
    /// A start with the scripts' statics as a new process has them, in the given persistent
    /// folder, or in a new one whose prefs file holds the given "KEY=value" lines.
    /// </summary>
    public static Scene Start(string folder = null, params string[] prefs)
    {
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        AndroidJavaObject.ShowCoinsAnswer = 1;
        if (folder == null)
        {
            folder = Directory.CreateTempSubdirectory("spinner").FullName;
            File.WriteAllLines(Path.Combine(folder, "prefs.txt"), prefs);
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(Output = new StringWriter());
        var scene = new Scene();
        scene.Start();
        return scene;
    }

    /// <summary>Uses up the three swipes and waits until the spinner has slowed to game over.</summary>
    public static void ToGameOver(Scene scene, float swipe = 400)
    {
        for (int i = 0; i < 3; i++) scene.Swipe(0, swipe);
        scene.Wait(25);
    }
}
