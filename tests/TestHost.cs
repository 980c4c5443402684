// Test helper: a fresh start of the game for each test, in a new save folder, with the game's
// static state as it was when the program started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    private static List<(FieldInfo, object)> statics;

    /// <summary>Starts the game afresh in the given scene and returns the player.</summary>
    public static Session Start(string scene = "Intro")
    {
        RestoreStatics();
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "dino-tests", Guid.NewGuid().ToString("N"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Random.InitState(1);
        Session session = new Session();
        session.Start(scene);
        return session;
    }

    /// <summary>Starts the program again in the same save folder, as a restart would.</summary>
    public static Session Restart(string scene = "Intro")
    {
        string data = Application.persistentDataPath;
        Engine.Quit();
        RestoreStatics();
        Engine.Reset();
        Application.persistentDataPath = data;
        Session session = new Session();
        session.Start(scene);
        return session;
    }

    private static void RestoreStatics()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (Type type in typeof(AllValues).Assembly.GetTypes())
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly && !type.IsGenericTypeDefinition)
                    {
                        statics.Add((f, Copy(f.GetValue(null))));
                    }
                }
            }
        }
        foreach ((FieldInfo f, object value) in statics)
        {
            f.SetValue(null, Copy(value));
        }
    }

    private static object Copy(object value)
    {
        Array array = value as Array;
        return array != null ? array.Clone() : value;
    }

    public static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object named " + name);
        return go.GetComponent<T>();
    }
}
