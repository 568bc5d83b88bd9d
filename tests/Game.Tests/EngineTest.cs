/*
 * Base class for the engine tests. Each constructor first resets the engine host and the static
 * ad, purchasing, Play Games, social and localization helpers. It then writes back a snapshot of
 * the game assembly's settable static fields, so values one test leaves in those statics do not
 * reach the next test. The xUnit collection keeps these tests from running in parallel, because
 * they all share that static state. Helpers build objects and advance frames or simulated time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Parallel runs would race on EngineHost and on the restored statics, which belong to the whole
/// process.
/// </summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// Every test starts from a fresh engine stand-in (no objects, empty prefs, time 0) and with the
/// game's static fields as they were before any test ran.
/// </summary>
[Collection("engine")]
public abstract class EngineTest
{
    /// <summary>
    /// Filled once per process and reused by every later test.
    /// </summary>
    static List<(FieldInfo, object)> statics;

    protected EngineTest()
    {
        // Fixes the culture, so culture-sensitive number formatting and parsing give the same text
        // on every machine.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.Reset();
        UnityEngine.Advertisements.Advertisement.ResetStandIn();
        UnityEngine.Purchasing.UnityPurchasing.ResetStandIn();
        GooglePlayGames.PlayGamesPlatform.ResetStandIn();
        Social.ResetStandIn();
        SmartLocalization.LanguageManager.ResetStandIn();
        // The snapshot is taken only when the first test is constructed, before that test runs.
        // Reading a field runs its type's static initialiser, so the snapshot holds the
        // initialised values.
        if (statics == null) statics = Snapshot();
        // Copying again on restore keeps a test that mutates a restored list or array from
        // changing the snapshot.
        foreach ((FieldInfo f, object v) in statics) f.SetValue(null, Copy(v));
    }

    static List<(FieldInfo, object)> Snapshot()
    {
        List<(FieldInfo, object)> list = new List<(FieldInfo, object)>();
        foreach (Type t in typeof(LoadGame).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) list.Add((f, Copy(f.GetValue(null))));
        return list;
    }

    static object Copy(object v)
    {
        // The copy is shallow. A generic list becomes a new list of the same type holding the same
        // elements. Arrays are cloned. Any other reference is shared as is.
        if (v is IList l && v.GetType().IsGenericType)
        {
            IList c = (IList)Activator.CreateInstance(v.GetType());
            foreach (object o in l) c.Add(o);
            return c;
        }
        return v is Array a ? a.Clone() : v;
    }

    /// <summary>A new scene object with the given components.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    protected static Animator FadeWithClip(out FadeController fade)
    {
        GameObject go = new GameObject("Fade");
        Animator animator = go.AddComponent<Animator>();
        // Tests that wait for a fade rely on this 0.5-second Close clip and its Ok event.
        animator.AddClip("Close", 0.5f, "Ok");
        fade = go.AddComponent<FadeController>();
        return animator;
    }

    protected static void Frames(int n = 1) { for (int i = 0; i < n; i++) EngineHost.Frame(); }
    protected static void RunFor(float seconds) { EngineHost.RunFor(seconds); }
    /// <summary>
    /// Returns whether the condition became true before the time limit, which defaults to 30 s.
    /// </summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 30f) { return EngineHost.RunUntil(condition, seconds); }
}
