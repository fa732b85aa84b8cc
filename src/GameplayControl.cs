/*
 * Runs the game loop and keeps its state: score, stage, a perfect-hit multiplier, best score,
 * money and the sound setting, with the last three stored through the Talritix service's prefs.
 * PlayMode creates the ball and CircleCreated activates it. Perfect hits grow the multiplier and
 * the score, and CircleDestoyed picks the next circle or ends a boss fight. KillBall saves the
 * record and shows the death screen, and Restart returns to the menu. Other components call its
 * public methods, and it passes updates on to the game and menu UI and sends analytics events.
 */
using Talritix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameplayControl : MonoBehaviour
{
    [SerializeField]
    private UI gameUI;
    [SerializeField]
    private MenuUI menuUI;
    [SerializeField]
    private Animator camAnimator;
    [SerializeField]
    private GameObject ballPrefab;
    [SerializeField]
    private GameObject ballMoveToPoint;
    [SerializeField]
    private GameObject flyingScorePrefab;
    [SerializeField]
    private GameObject wholeCirclePrefab;
    [SerializeField]
    private GameObject bossCirclePrefab;
    [SerializeField]
    private GameObject bossPrefab;
    [SerializeField]
    private float perfectTimer = 2f;
    [SerializeField]
    private List<Material> colorMaterials;
    [SerializeField]
    private BackgroundBehavior background;
    [SerializeField]
    private GameObject flash;

    private Talritix.Talritix talritix;

    /// <summary>
    /// Pref keys; if one is changed, values saved under the old key are no longer read.
    /// </summary>
    private const string bestScorePref = "BEST_SCORE";
    private const string moneyAmountPref = "MONEY_AMOUNT";
    private const string soundEnabledPref = "SOUND_ENABLED";
    private const string soundFlagPref = "SOUND_FLAG";

    /// <summary>
    /// Unity objects: the bool checks below are false once the object has been destroyed.
    /// </summary>
    private BossBehavior currentBoss;

    private BallBehavior currentBall;

    private GameObject currentBallMoveToPoint;
    private GameObject currentBallCenter;

    private CircleBehavior currentCircle;

    /// <summary>
    /// Set when a circle is made while a ball already exists; it stays true until
    /// BallExistsFlagUsed clears it.
    /// </summary>
    private bool ballExistsFlag;
    private bool nextCircleIsBossFight;
    /// <summary>
    /// True between CircleCreated and CircleDestoyed, which lets CreateBall activate a ball that is
    /// made after the circle.
    /// </summary>
    private bool circleCreated;

    private int stage = 1;
    private int subStage;
    private int score;
    /// <summary>
    /// Length of the current chain of perfect hits; it is reset to 0 once perfectTimer seconds pass
    /// without a new one.
    /// </summary>
    private int perfectMult;
    private int bestScore;
    private int money;

    /// <summary>
    /// Returned by GetCurrencyAmountOfPresent, while IncreaseMoneyByPresent adds only one coin per
    /// call.
    /// </summary>
    private int presentCurrencyAmount = 20;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Load reads prefs through talritix, so the service must be fetched first.
        talritix = CREATOR.GetTalritix();
        Load();
        CreateCircle();
        menuUI.UpdateInfo();
    }

    public void SetSubStage(int ss)
    {
        subStage = ss;
    }

    public List<Material> GetColorMaterials()
    {
        return colorMaterials;
    }

    public void Load()
    {
        BestScore = talritix.GetPrefIntData(bestScorePref);
        Money = talritix.GetPrefIntData(moneyAmountPref);
        LoadSound();
    }

    private void LoadSound()
    {
        int flag = talritix.GetPrefIntData(soundFlagPref);
        // A flag of 0 is treated as a first run: sound is turned on and both prefs are written, so
        // later runs read the saved setting.
        if (flag == 0)
        {
            flag = 1;
            talritix.SavePrefData(soundFlagPref, flag);
            SoundVolume = 1;
            talritix.SavePrefData(soundEnabledPref, SoundVolume);
        }
        else
        {
            SoundVolume = talritix.GetPrefIntData(soundEnabledPref);
        }
    }

    public int GetSecondsForDailyReward()
    {
        return talritix.GetSecondsToReward();
    }

    public int GetCurrencyAmountOfPresent()
    {
        return presentCurrencyAmount;
    }

    public void StartPresentGetting()
    {
        // Menu taps stay blocked until PresentFullyRecieved is called.
        menuUI.CannotTap();
        talritix.FireSingleEvent("player_received_2h_reward");
        talritix.NotifyRewardReceived();
    }

    public void PresentFullyRecieved()
    {
        menuUI.CanTap();
    }

    public void PushBall()
    {
        if (currentBall)
        {
            currentBall.PushBall();
        }
    }

    public int Stage {
        get {
            return stage;
        }
        set {
            stage = value;
        }
    }
    public int Score {
        get {
            return score;
        }
        set {
            score = value;
        }
    }
    public int BestScore {
        get {
            return bestScore;
        }
        set {
            bestScore = value;
        }
    }
    public int Money {
        get {
            return money;
        }
        set {
            money = value;
        }
    }
    public int SoundVolume { get; set; }

    public float GetPerfectTimer()
    {
        return perfectTimer;
    }

    public void IncreaseMoney()
    {
        Money++;
        SaveMoney();
        gameUI.UpdateMoneyText();
    }

    public void IncreaseMoneyByPresent()
    {
        Money++;
        SaveMoney();
        menuUI.UpdateMoneyText();
    }

    void SaveMoney()
    {
        talritix.SavePrefData(moneyAmountPref, Money);
    }

    public void IncreasePerfectMultAndAddScore(Transform segmentPart)
    {
        // The multiplier is raised before it is added to the score, so three perfects within the
        // timer add 1, 2 and 3, for 6 points.
        ProcessPerfect();
        Score += perfectMult;
        InstantiateFlyinsScoreAtPoint(segmentPart);
        gameUI.UpdateScore();
        currentBall.UpdateVisuals(perfectMult);
    }

    private void InstantiateFlyinsScoreAtPoint(Transform segmentPart)
    {
        GameObject instScore = Instantiate(flyingScorePrefab, segmentPart.position, 
            Quaternion.identity);
        // The prefab's first child must carry the Text component.
        Text scoreText = instScore.GetComponent<Transform>().GetChild(0).
            GetComponent<Text>();
        scoreText.text = "+" + perfectMult;
    }

    private void ProcessPerfect()
    {
        // ResetPerfectCoroutine is the only coroutine this class starts, so stopping all
        // coroutines cancels the pending reset and each perfect restarts the perfectTimer
        // countdown.
        StopAllCoroutines();
        perfectMult++;
        StartCoroutine(ResetPerfectCoroutine());
    }

    private IEnumerator ResetPerfectCoroutine()
    {
        // A realtime wait, so Time.timeScale does not affect it.
        yield return new WaitForSecondsRealtime(perfectTimer);
        ResetPerfectMult();
    }

    public void ResetPerfectMult()
    {
        perfectMult = 0;
    }

    public void CircleDestoyed()
    {
        circleCreated = false;
        currentBall.DeactivateBall();
        // Cancels the reset timer while no circle is active, so the multiplier carries into the
        // next circle; CircleCreated starts the timer again.
        StopAllCoroutines();
        currentBall.StopVisualDecreaser();

        // During a boss fight no circle is made here; BossDestroyed is where the next circle is
        // made and the background changes.
        if (currentBoss)
        {
            BossFightOver();
        }
        else
        {
            if (nextCircleIsBossFight)
            {
                CreateBossCircle();
            }
            else
            {
                CreateCircle();
            }
            gameUI.UpdateStage();
        }
    }

    public void BossFightOver()
    {
        currentBoss.BossFightOver();
        nextCircleIsBossFight = false;
    }

    public void StagePassed()
    {
        Stage++;
        gameUI.UpdateStageText();
    }

    public void CreateCircle()
    {
        // Records whether a ball already existed when the circle was made; the flag is read
        // through GetBallExists.
        if (FindObjectOfType<BallBehavior>())
        {
            ballExistsFlag = true;
        }
        currentCircle = Instantiate(wholeCirclePrefab, Vector3.zero,
           Quaternion.identity).GetComponent<CircleBehavior>();
    }

    public void CreateBossCircle()
    {
        if (FindObjectOfType<BallBehavior>())
        {
            ballExistsFlag = true;
        }
        currentCircle = Instantiate(bossCirclePrefab, Vector3.zero, Quaternion.identity)
            .GetComponent<CircleBehavior>();
    }

    public void BossDestroyed()
    {
        gameUI.UpdateStage();
        CreateCircle();
        ChangeBackground();
    }

    private void ChangeBackground()
    {
        flash.SetActive(true);
        background.CalculateAndChangeCurrentBackground();
    }

    public bool GetBallExists()
    {
        return ballExistsFlag;
    }

    public void BallExistsFlagUsed()
    {
        ballExistsFlag = false;
    }

    public void CircleCreated()
    {
        circleCreated = true;
        if (currentBall)
        {
            currentBall.ActivateBall();
            currentBall.StartVisualDecreaser(perfectMult);
            // Restarts the multiplier reset timer that CircleDestoyed cancelled.
            StartCoroutine(ResetPerfectCoroutine());
        }
    }

    public void ShopButtonPressed()
    {
        talritix.FireSingleEvent("shop_button_clicked");
    }

    public void PlayMode()
    {
        // Acts only when no ball exists, so repeated calls during play do nothing.
        if (!currentBall)
        {
            CreateBall();
            gameUI.gameObject.SetActive(true);
            camAnimator.SetTrigger("MoveCam");
        }
    }

    public void Facebook()
    {
        talritix.FireSingleEvent("facebook_button_clicked");
        talritix.NavigateToFacebookPage();
    }

    public void RateUs()
    {
        talritix.FireSingleEvent("rate_button_clicked");
        talritix.NavigateToStorePage();
    }

    public void SpawnProgressBar() {
        gameUI.SpawnProgressBar ();
    }

    public void CreateBall()
    {
        AudioPlayer.BallCreation ();
        currentBallMoveToPoint = Instantiate(ballMoveToPoint, Vector2.zero, Quaternion.identity);
        currentBall = Instantiate(ballPrefab, transform.position, Quaternion.identity)
            .GetComponent<BallBehavior>();

        // If CircleCreated has already run for the current circle, the ball is activated now;
        // otherwise CircleCreated does it.
        if (circleCreated)
        {
            currentBall.ActivateBall();
        }
        // The round id joins stage and sub-stage, so stage 3 with sub-stage 2 gives "3.2".
        talritix.FireRoundStartEvent(Stage + "." + subStage);
    }

    public void KillBall()
    {
        AudioPlayer.BallDeath ();
        Destroy(currentBall.gameObject);
        Destroy(currentBallCenter);
        Destroy(currentBallMoveToPoint);
        // The record is saved before the round end event is sent and the death screen is shown.
        SaveScore();
        talritix.FireRoundEndEvent(Stage + "." + subStage, Score);
        gameUI.DeathScreen();
    }

    public void Restart()
    {
        // Resets the run counters, while best score and money keep their values.
        subStage = 0;
        Stage = 1;
        perfectMult = 0;
        Score = 0;
        // The old circle and any boss are destroyed before a fresh circle is created for the menu.
        Destroy(currentCircle.gameObject);
        if (currentBoss)
        {
            Destroy(currentBoss.gameObject);
        }
        nextCircleIsBossFight = false;
        gameUI.gameObject.SetActive(false);
        CreateCircle();
        menuUI.gameObject.SetActive(true);
        menuUI.UpdateInfo();
        ChangeBackground();
    }

    private void SaveScore()
    {
        // Only a strictly higher score replaces the record, so a tie is not saved.
        if (Score > BestScore)
        {
            BestScore = Score;
            talritix.SavePrefData(bestScorePref, BestScore);
            gameUI.NewRecord(Score);
        }
    }

    public void PrepareToBossFight()
    {
        nextCircleIsBossFight = true;
    }

    public void BossFight()
    {
        AudioPlayer.BossCreation ();
        currentBoss = Instantiate(bossPrefab, Vector3.zero, Quaternion.identity)
            .GetComponent<BossBehavior>();
    }

    public void SwitchSound()
    {
        // Toggles between 1 and 0, and any stored value other than 1 turns sound on.
        if (SoundVolume == 1)
        {
            SoundVolume = 0;
        }
        else
        {
            SoundVolume = 1;
        }
        SaveSound();
    }

    public void SaveSound()
    {
        talritix.SavePrefData(soundEnabledPref, SoundVolume);
    }
}
