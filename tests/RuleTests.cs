/*
 * Checks the rules that gameplay rests on: hit timing, best score, score multiplier, rate prompt,
 * segment cap, stage wrap, the sound pref, ads and purchases. Many tests call game methods
 * directly rather than playing until the state arises.
 */
using System;
using System.Linq;
using System.Reflection;
using Billing;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using Host;
using Talritix;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules that gameplay rests on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Contact_RightAndWrongInOneWindowLeaveTheBallAlive_BorderKillsIt()
    {
        Play();
        PushInto(s => s.GetSegmentColor() == BallColor, 0);
        RunUntil(() => Game.Score == 1, 30);
        // A wrong hit reported within the window after a right hit leaves the ball alive.
        Ball.UncorrectHit();
        Engine.Run(30);
        Assert.True(Ball);
        // A margin of -15 widens each segment by 15 degrees at both ends. The push therefore waits
        // for an angle clear of every segment, and that push kills the ball.
        PushAt(angle => Segments().All(s => !Inside(angle, s, -15)));
        Assert.False(Ball);
        Assert.Equal("restart?", Text("Game over"));
    }

    [Fact]
    public void Score_OnlyAStrictlyHigherScoreBecomesTheBest()
    {
        // The stored best of 1 equals the score reached, so no new record is shown.
        PlayWhere(ThreeColours, ("BEST_SCORE", 1));
        PushInto(s => s.GetSegmentColor() == BallColor);
        PushInto(s => s.GetSegmentColor() != BallColor);
        Assert.Equal(1, Game.Score);
        Assert.Null(Text("New record"));
    }

    [Fact]
    public void Score_MultiplierGrowsWithQuickHitsAndFallsBackAfterThePerfectTime()
    {
        Play();
        Transform part = Segments()[0].transform.GetChild(0);
        // Two quick hits score 1 then 2, for 3. After 125 frames the multiplier is back at 1, so
        // the third hit adds 1.
        Game.IncreasePerfectMultAndAddScore(part);
        Game.IncreasePerfectMultAndAddScore(part);
        Assert.Equal(3, Game.Score);
        Engine.Run(125);
        Game.IncreasePerfectMultAndAddScore(part);
        Assert.Equal(4, Game.Score);
    }

    [Fact]
    public void Record_RateUsPromptOnlyAboveSeventyFiveAndOnce()
    {
        Play();
        UI gameUI = Object.FindObjectOfType<UI>();
        // 75 shows no prompt and 76 does. Once the prompt has been hidden, a record of 90 does not
        // bring it back.
        gameUI.NewRecord(75);
        Assert.Null(Text("Rate us"));
        gameUI.NewRecord(76);
        Assert.NotNull(Text("Rate us"));
        GameScenes.rateUs.SetActive(false);
        gameUI.NewRecord(90);
        Assert.Null(Text("Rate us"));
    }

    [Fact]
    public void Ring_SegmentCountGrowsWithStageUpToItsCap()
    {
        Boot();
        Game.Stage = 20;
        Game.CreateCircle();
        RingPlaced();
        // Stage 20 gives 6 segments, the cap.
        Assert.Equal(6, Segments().Count);
    }

    [Fact]
    public void Stage_BackgroundBossAndBossRingWrapByStage()
    {
        Boot();
        Game.Stage = 4;
        BackgroundBehavior background = Object.FindObjectOfType<BackgroundBehavior>();
        // Stage 4 still maps to background 1, while stage 5 gets boss 2 and its matching ring-part
        // sprite.
        background.CalculateAndChangeCurrentBackground();
        Assert.Equal("Background 1", background.GetComponent<SpriteRenderer>().sprite.name);
        Game.Stage = 5;
        Game.BossFight();
        // With the size increaser set, the boss must reach scale one after 20 frames.
        BossBehavior boss = Object.FindObjectOfType<BossBehavior>().Set("sizeIncreaser", new Vector3(0.3f, 0.3f, 0.3f));
        Game.CreateBossCircle();
        Engine.Frame();
        Assert.Equal("Boss 2", boss.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Boss part 2", Ring.GetComponentInChildPart().sprite.name);
        Engine.Run(20);
        Assert.Equal(Vector3.one, boss.transform.localScale);
    }

    [Fact]
    public void Sound_SwitchTurnsAnyOtherStoredValueIntoOne()
    {
        // A stored value of 5 reads as off. Toggling it writes 1 and shows on.
        Boot(1, ("SOUND_FLAG", 1), ("SOUND_ENABLED", 5));
        Assert.Equal("off", Text("Sound"));
        Assert.True(Taps.Tap("sound"));
        Assert.Equal(("on", 1), (Text("Sound"), PlayerPrefs.GetInt("SOUND_ENABLED")));
    }

    [Fact]
    public void Ads_NeedInitializeAndShowOnlyWhatIsLoaded()
    {
        // Clearing the static instance through reflection makes GetInstance throw until Initialize
        // runs.
        typeof(AdMobUtils).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Throws<NullReferenceException>(() => AdMobUtils.GetInstance());
        AdMobUtils.Initialize();
        AdMobUtils ads = AdMobUtils.GetInstance();
        Reward rewarded = null;
        Func<Reward, int> listener = reward => { rewarded = reward; return 0; };
        // Before a request nothing is shown and the listener is not called. After one request the
        // ad shows, pays an amount of 1 and still reports loaded.
        Assert.False(ads.ShowRewardedVideo(listener));
        Assert.Null(rewarded);
        ads.RequestRewardedVideo();
        Assert.True(ads.ShowRewardedVideo(listener));
        Assert.Equal(1, rewarded.Amount);
        Assert.True(ads.IsRewardedLoaded());
    }

    [Fact]
    public void Purchase_OnlyAPaidAnswerRunsTheCallback()
    {
        GameAnalytics.events.Clear();
        Talritix.Talritix service = CREATOR.GetTalritix();
        int bought = 0;
        // An unpaid product leaves the callback alone. A product marked paid runs it once and logs
        // a single business event with its price.
        service.BuyProduct(new IAPRequest(TalritixAppConfig.IAP_NO_ADS, () => bought++));
        Assert.Equal(0, bought);
        BillingStore.MarkPaid(TalritixAppConfig.IAP_CONSUMABLE, 99);
        service.BuyProduct(new IAPRequest(TalritixAppConfig.IAP_CONSUMABLE, () => bought++));
        Assert.Equal(1, bought);
        Assert.Equal(new[] { "Business 99 USD iap android_consumable_id store" }, GameAnalytics.events);
    }
}
