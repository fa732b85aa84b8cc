/*
 * Plays the game the way the host does, one test per feature: scene loading, stepped frames and
 * named taps, with results read from scene objects, UI texts, saved prefs and recorded analytics
 * events. Most tests start through Boot, Play or PlayWhere from the base class, so each begins
 * with cleared prefs and a seeded random. The start test and the service test instead reset only
 * the state they touch. Engine, prefs and event state are static and shared, so the assembly turns
 * off parallel runs. The file also holds a small SecureData subclass and two extension helpers for
 * reaching segment parts.
 */
using System.Linq;
using GameAnalyticsSDK;
using Host;
using Talritix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each thing the game does, played as the host plays it.</summary>
public class GameplayTests : GameTest
{
    [Fact]
    public void Start_PreloaderLoadsGameplayWithSavedPrefsAndTheMenu()
    {
        // The setup is done by hand here rather than through Boot, because this test counts frames
        // after the load instead of waiting for Gameplay.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("BEST_SCORE", 12);
        PlayerPrefs.SetInt("MONEY_AMOUNT", 7);
        GameScenes.Register();
        SceneManager.LoadScene("Preloader");
        // After 18 frames the Preloader is still active, and 3 frames later Gameplay is. Together
        // the two asserts pin the scene switch to frames 19 to 21.
        Engine.Run(18);
        Assert.Equal("Preloader", Engine.activeScene);
        Engine.Run(3);
        Assert.Equal("Gameplay", Engine.activeScene);
        Assert.True(Ring);
        Assert.Equal(("12", "7", "on"), (Text("Best score"), Text("Money"), Text("Sound")));
        // Both sound prefs were deleted above, so reading 1 from each shows the game writes sound
        // on when nothing is stored.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SOUND_FLAG"), PlayerPrefs.GetInt("SOUND_ENABLED")));
    }

    [Fact]
    public void Ring_SegmentsFlyIntoPlaceInEveryColourAndTheRingTurns()
    {
        // Seed 3 fixes the random layout, so the colour and pickup checks below always see the
        // same ring.
        Boot(3);
        Engine.Run(2);
        // Two frames in, no segment sits at its local origin yet; this is the fly-in the test name
        // refers to.
        Assert.All(Segments(), s => Assert.NotEqual(Vector3.zero, s.transform.localPosition));
        RingPlaced();
        Assert.InRange(Segments().Count, 2, 4);
        Assert.All(Segments(), s => Assert.All(s.transform.Cast<Transform>(), part =>
            Assert.Same(s.GetSegmentColor(), part.GetComponent<SpriteRenderer>().sharedMaterial)));
        // Where two segments share a colour, one of their parts must hold a perfect or mushroom
        // child.
        foreach (IGrouping<Material, SegmentBehavior> same in Segments().GroupBy(s => s.GetSegmentColor()).Where(g => g.Count() > 1))
        {
            Assert.Contains(same.SelectMany(s => s.transform.Cast<Transform>()).SelectMany(p => p.Cast<Transform>()),
                t => t.GetComponent<PerfectBehavior>() || t.GetComponent<MushroomBehavior>());
        }
        float angle = Ring.transform.eulerAngles.z;
        Engine.Run(10);
        Assert.NotEqual(angle, Ring.transform.eulerAngles.z);
        // Stage 20 is set by hand and CreateCircle is called three times, with one frame each for
        // the segments to appear. Across those rings all four colours must show up.
        Game.Stage = 20;
        var colours = new System.Collections.Generic.HashSet<Material>();
        for (int ring = 0; ring < 3; ring++)
        {
            Game.CreateCircle();
            Engine.Frame();
            colours.UnionWith(Segments().Select(s => s.GetSegmentColor()));
        }
        Assert.Equal(4, colours.Count);
    }

    [Fact]
    public void Play_SpawnsTheBallAndGameUiThenTheProgressBar()
    {
        Boot();
        RingPlaced();
        // The checks right after the tap need no frame step. The ball, its move pattern and the
        // game UI already exist, the menu is gone and the start event for level 1.0 is logged.
        Assert.True(Taps.Tap("play"));
        Assert.True(Ball && Object.FindObjectOfType<BallMovePattern>());
        Assert.True(Object.FindObjectOfType<UI>() && !Object.FindObjectOfType<MenuUI>());
        Assert.Contains("Progression Start 1.0", GameAnalytics.events);
        Assert.False(Object.FindObjectOfType<ProgressBar>());
        // The progress bar is still absent at the tap and present 61 frames later.
        Engine.Run(61);
        Assert.True(Object.FindObjectOfType<ProgressBar>());
    }

    [Fact]
    public void Push_RightColourScoresAndClearingTheRingMovesTheBarOn()
    {
        Play();
        TrailRenderer trail = Ball.GetComponent<TrailRenderer>();
        float width = trail.startWidth;
        // A framesAfter of 0 lets the score be watched as it arrives within 30 frames. The flying
        // text reads +1 and the trail starts wider than before.
        PushInto(s => s.GetSegmentColor() == BallColor, 0);
        RunUntil(() => Game.Score == 1, 30);
        Assert.Equal("+1", Text("Flying score"));
        Assert.True(trail.startWidth > width);
        Engine.Run(10);
        CircleBehavior first = Ring;
        // ClearRing returns the ball colour before the last hit. The next ring's first segment
        // must carry that same material.
        Material last = ClearRing();
        Assert.NotSame(first, Ring);
        Assert.Same(last, Segments()[0].GetSegmentColor());
        Engine.Run(80);
        Transform bar = Object.FindObjectOfType<ProgressBar>().transform;
        // 80 frames after the ring is cleared, the bar's second child is coloured yellow.
        Assert.Equal(new Color(1, 1, 0), bar.GetChild(1).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void Death_WrongColourKillsTheBallAndSavesTheRecord()
    {
        // ThreeColours ensures a wrong-coloured segment is still there after the first right hit,
        // so the second push has something to miss with.
        PlayWhere(ThreeColours);
        PushInto(s => s.GetSegmentColor() == BallColor);
        PushInto(s => s.GetSegmentColor() != BallColor);
        Assert.False(Ball);
        // A score of 1 beats the empty best, so it is saved and shown as a new record. The
        // completion event carries level 1.1 and that score.
        Assert.Equal(1, PlayerPrefs.GetInt("BEST_SCORE"));
        Assert.Equal(("1", "restart?"), (Text("New record"), Text("Game over")));
        Assert.Contains("Progression Complete 1.1 score 1", GameAnalytics.events);
    }

    [Fact]
    public void Perfect_NextRightHitBreaksEverySegmentOfThatColour()
    {
        // Seeds are tried until a segment in the ball's own colour carries a perfect pickup in one
        // of its parts.
        PlayWhere(() => Segments().Any(s => s.GetSegmentColor() == BallColor && s.GetComponentInParts<PerfectBehavior>()));
        Material color = BallColor;
        int count = Segments().Count(s => s.GetSegmentColor() == color);
        PerfectBehavior perfect = Object.FindObjectOfType<PerfectBehavior>();
        // The push fires when the ball is within 4 degrees of the pickup. The text is checked only
        // 5 frames later.
        PushAt(angle => perfect && Near(angle, perfect.transform), 5);
        Assert.Equal("PERFECT", Text("Perfect text"));
        Engine.Run(30);
        Assert.DoesNotContain(Segments(), s => s.GetSegmentColor() == color);
        // Each broken segment of that colour adds one more than the one before. With 3 such
        // segments the score is 1+2+3 = 6, which is 3*4/2.
        Assert.Equal(count * (count + 1) / 2, Game.Score);
    }

    [Fact]
    public void Mushroom_AddsAndSavesMoney()
    {
        PlayWhere(() => Object.FindObjectOfType<MushroomBehavior>());
        MushroomBehavior mushroom = Object.FindObjectOfType<MushroomBehavior>();
        // Hitting the mushroom destroys it and adds one money, which is saved and shown.
        PushAt(angle => Near(angle, mushroom.transform));
        Assert.False(mushroom);
        Assert.Equal((1, "1"), (PlayerPrefs.GetInt("MONEY_AMOUNT"), Text("Money")));
    }

    [Fact]
    public void Boss_FreedAfterTheBarsRingsPaysMoneyAndRaisesTheStage()
    {
        Play();
        Transform bossPoint = Object.FindObjectOfType<ProgressBar>().transform.GetChild(4);
        // The boss point is the bar's fifth child. It is given a tremble offset and decreaser
        // through Set; once the boss ring is placed, its x must be back at the start value to 3
        // decimals.
        bossPoint.GetComponent<ProgressPointBehavior>().Set("trembleOffset", new Vector3(0.25f, 0, 0)).Set("trembleOffsetDecreaser", new Vector3(0.1f, 0, 0));
        float x = bossPoint.position.x;
        // Four cleared rings fill the bar, and the ring after them is a boss ring.
        for (int ring = 0; ring < 4; ring++)
        {
            ClearRing();
        }
        Assert.True(Ring.GetComponent<BossCircleBehavior>());
        RingPlaced();
        Assert.Equal(x, bossPoint.position.x, 3);
        Assert.True(Object.FindObjectOfType<BossBehavior>());
        // Clearing the boss ring pays 5 money and raises the stage to 2. It also switches the
        // background, shows a flash and removes the boss. After 100 frames a new progress bar has
        // replaced the old one.
        int money = Game.Money;
        ClearRing();
        RunUntil(() => Game.Stage == 2, 300);
        Assert.Equal((money + 5, "2"), (Game.Money, Text("Stage")));
        Assert.Equal("Background 2", Object.FindObjectOfType<BackgroundBehavior>().GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Object.FindObjectOfType<FlashBehavior>());
        Assert.False(Object.FindObjectOfType<BossBehavior>());
        ProgressBar bar = Object.FindObjectOfType<ProgressBar>();
        Engine.Run(100);
        Assert.NotSame(bar, Object.FindObjectOfType<ProgressBar>());
    }

    [Fact]
    public void Restart_BackToTheMenuAtStageOneAndPlayAgain()
    {
        Play();
        // Stage and score are set by hand so that the reset to 1 and 0 is visible. The
        // wrong-colour push then ends the run.
        Game.Stage = 3;
        Game.Score = 5;
        PushInto(s => s.GetSegmentColor() != BallColor);
        CircleBehavior old = Ring;
        Assert.True(Taps.Tap("restart"));
        // One frame after the restart tap, the menu is back and a new ring exists.
        Engine.Frame();
        Assert.True(Object.FindObjectOfType<MenuUI>() && !Object.FindObjectOfType<UI>());
        Assert.Equal((1, 0), (Game.Stage, Game.Score));
        Assert.NotSame(old, Ring);
        RingPlaced();
        Assert.True(Taps.Tap("play"));
        Assert.True(Ball);
    }

    [Fact]
    public void Pause_StopsTheGameUntilResumed()
    {
        Play();
        Assert.True(Taps.Tap("pause"));
        // Pausing sets the time scale to 0. The ball holds its position for 30 frames and the push
        // tap is refused.
        Assert.Equal(("paused", 0f), (Text("Pause"), Time.timeScale));
        Vector3 position = Ball.transform.position;
        Engine.Run(30);
        Assert.Equal(position, Ball.transform.position);
        Assert.False(Taps.Tap("push"));
        Assert.True(Taps.Tap("resume"));
        Engine.Run(5);
        Assert.NotEqual(position, Ball.transform.position);
    }

    [Fact]
    public void Sound_ToggledSavedAndUsedForEffects()
    {
        Boot();
        Assert.True(Taps.Tap("sound"));
        Assert.Equal(("off", 0), (Text("Sound"), PlayerPrefs.GetInt("SOUND_ENABLED")));
        RingPlaced();
        // Once sound is off, the effect played on the play tap prints volume 0.
        Assert.Contains("Sound ballCreation at volume 0", Printed(() => Taps.Tap("play")));
    }

    [Fact]
    public void Present_GivesTwentyMoneyThenWaitsTwoHours()
    {
        Boot();
        Assert.Equal("ready", Text("Present"));
        Assert.True(Taps.Tap("present"));
        // While the present is being given, other taps are refused until the blocker goes
        // inactive.
        Assert.False(Taps.Tap("play"));
        RunUntil(() => !GameScenes.blocker.activeSelf, 120);
        Assert.Equal((20, 20), (Game.Money, PlayerPrefs.GetInt("MONEY_AMOUNT")));
        // The countdown may read just under two hours, since a few seconds may have passed, or
        // exactly two hours.
        Assert.Matches("0?1:59:5.|02:00:00", Text("Present in"));
        Assert.True(Taps.Tap("present"));
        // A second tap during the wait leaves money at 20.
        Engine.Run(60);
        Assert.Equal(20, Game.Money);
    }

    [Fact]
    public void Menu_ShopFacebookAndRateButtons()
    {
        Boot();
        Assert.True(Taps.Tap("shop"));
        Assert.Equal("Coming soon", Text("Coming soon"));
        // Each button prints the address it opens. All three taps log one design event each, in
        // tap order.
        Assert.Contains("Opened https://fb.me/examplegamestudio", Printed(() => Taps.Tap("facebook")));
        Assert.Contains("Opened market://details?id=com.example.colorcage", Printed(() => Taps.Tap("rate")));
        Assert.Equal(new[] { "Design shop_button_clicked", "Design facebook_button_clicked", "Design rate_button_clicked" }, GameAnalytics.events);
    }

    [Fact]
    public void Talritix_PrefsUserDataTimerLinksAdsAndEvents()
    {
        PlayerPrefs.DeleteAll();
        GameAnalytics.events.Clear();
        Talritix.Talritix service = CREATOR.GetTalritix();
        service.SavePrefData("LEVEL", 4);
        service.SavePrefData("NAME", "ring");
        // Missing keys read as 0 and as an empty string. Missing user data reads as null.
        Assert.Equal((4, "ring", 0, ""), (service.GetPrefIntData("LEVEL"), service.GetPrefStringData("NAME"),
            service.GetPrefIntData("NONE"), service.GetPrefStringData("NONE")));
        service.SaveUserData("PROFILE", new Profile { coins = 9 });
        Assert.Equal(9, service.GetUserData<Profile>("PROFILE").coins);
        Assert.Null(service.GetUserData<Profile>("NONE"));
        // Before the first claim 0 seconds remain. The first claim returns 1, a second returns 0,
        // and then about 7200 seconds remain.
        Assert.Equal((0, 1, 0), (service.GetSecondsToReward(), service.ProcessDailyReward(), service.ProcessDailyReward()));
        Assert.InRange(service.GetSecondsToReward(), 7190, 7200);
        Assert.Contains("Opened market://details?id=com.example.colorcage", Printed(service.NavigateToStorePage));
        service.RequestInterstitial();
        service.ShowInterstitial();
        Assert.True(AdMobUtils.GetInstance().IsInterstitialLoaded());
        service.FireRoundStartEvent("2.1");
        service.FireRoundEndEvent("2.1", 30);
        service.FireSingleEvent("tapped", 2f);
        service.FireErrorEvent("broken");
        // Each service call records one analytics event, in the order of the calls.
        Assert.Equal(new[] { "Progression Start 2.1", "Progression Complete 2.1 score 30", "Design tapped 2", "Error Error broken" },
            GameAnalytics.events);
    }

    /// <summary>
    /// Gives the user-data round trip a concrete SecureData type with one field to compare.
    /// </summary>
    public class Profile : SecureData
    {
        public int coins;
    }
}

internal static class SegmentExtensions
{
    /// <summary>
    /// Reads the sprite renderer on the first child of the ring's first child, so a ring's part
    /// sprite can be checked.
    /// </summary>
    internal static SpriteRenderer GetComponentInChildPart(this CircleBehavior ring) =>
        ring.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();

    /// <summary>The first T on an object held by one of the segment's parts.</summary>
    internal static T GetComponentInParts<T>(this SegmentBehavior segment) where T : Component =>
        segment.transform.Cast<Transform>().SelectMany(p => p.Cast<Transform>()).Select(t => t.GetComponent<T>()).FirstOrDefault(c => c);
}
