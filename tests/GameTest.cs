using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (its own scene builder, the engine loop stepped, its taps) and
/// reads the results from the game's objects, texts and prefs.
/// </summary>
public abstract class GameTest
{
    protected static GameplayControl Game => Object.FindObjectOfType<GameplayControl>();
    protected static BallBehavior Ball => Object.FindObjectOfType<BallBehavior>();
    protected static CircleBehavior Ring => Object.FindObjectOfType<CircleBehavior>();
    protected static Material BallColor => Ball.GetComponent<SpriteRenderer>().sharedMaterial;

    /// <summary>Loads the Preloader with these prefs and a seeded random, as far as the first Gameplay frame.</summary>
    protected static void Boot(int seed = 1, params (string key, int value)[] prefs)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameAnalytics.events.Clear();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Random.InitState(seed);
        GameScenes.Register();
        SceneManager.LoadScene("Preloader");
        RunUntil(() => Engine.activeScene == "Gameplay", 60);
    }

    /// <summary>Boots, waits for the ring and taps play; the ball orbits and the bar is up.</summary>
    protected static void Play(int seed = 1, params (string key, int value)[] prefs)
    {
        Boot(seed, prefs);
        RingPlaced();
        Assert.True(Taps.Tap("play"));
        RunUntil(() => Object.FindObjectOfType<ProgressBar>() && Ball.transform.position.magnitude > 0.9f, 120);
    }

    /// <summary>The first seed from 1 on where the game, once playing, shows what is asked.</summary>
    protected static void PlayWhere(Func<bool> wanted, params (string key, int value)[] prefs)
    {
        for (int seed = 1; seed < 100; seed++)
        {
            Play(seed, prefs);
            if (wanted())
            {
                return;
            }
        }
        Assert.Fail("no seed gives that ring");
    }

    /// <summary>A ring that still holds a wrong colour after one right hit.</summary>
    protected static bool ThreeColours() => Segments().Select(s => s.GetSegmentColor()).Distinct().Count() >= 3;

    protected static void RunUntil(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Engine.Frame();
        }
        Assert.True(done(), "not reached in " + maxFrames + " frames");
    }

    protected static void RingPlaced() => RunUntil(() => Segments().Count > 0 && Segments().All(s => s.CanBeTouched()), 200);

    protected static List<SegmentBehavior> Segments() =>
        Ring.transform.Cast<Transform>().Select(t => t.GetComponent<SegmentBehavior>()).Where(s => s).ToList();

    protected static float Angle(Transform transform) =>
        Mathf.Repeat(Mathf.Atan2(transform.position.y, transform.position.x) * Mathf.Rad2Deg, 360f);

    protected static bool Near(float angle, Transform target) => Mathf.Abs(Mathf.Repeat(angle - Angle(target) + 180f, 360f) - 180f) < 4f;

    /// <summary>Whether the angle lies inside the segment's parts, margin degrees clear of both ends.</summary>
    protected static bool Inside(float angle, SegmentBehavior segment, float margin)
    {
        float from = Angle(segment.transform.GetChild(0)), span = Mathf.Repeat(Angle(segment.transform.GetChild(segment.transform.childCount - 1)) - from, 360f);
        float at = Mathf.Repeat(angle - from, 360f);
        return at >= margin && at <= span - margin;
    }

    /// <summary>Waits until the orbiting ball's angle suits, pushes it, and runs that many frames.</summary>
    protected static void PushAt(Func<float, bool> angleSuits, int framesAfter = 40)
    {
        RunUntil(() => Ball && Ball.GetComponent<Rigidbody2D>().velocity == Vector2.zero && Ball.transform.position.magnitude < 1.1f
            && Segments().All(s => s.CanBeTouched()) && angleSuits(Angle(Ball.transform)), 900);
        Assert.True(Taps.Tap("push"));
        Engine.Run(framesAfter);
    }

    protected static void PushInto(Func<SegmentBehavior, bool> target, int framesAfter = 40) =>
        PushAt(angle => Segments().Any(s => target(s) && Inside(angle, s, 10)), framesAfter);

    /// <summary>Breaks the current ring with right hits only; gives the colour of the last.</summary>
    protected static Material ClearRing()
    {
        CircleBehavior current = Ring;
        Material last = null;
        for (int i = 0; i < 30 && Ring == current && Segments().Count > 0; i++)
        {
            last = BallColor;
            PushInto(s => s.GetSegmentColor() == BallColor);
        }
        Assert.True(Ring != current || Segments().Count == 0);
        return last;
    }

    protected static string Text(string name) => Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name)?.text;

    /// <summary>What the action prints.</summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
