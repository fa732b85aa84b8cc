/*
 * Shows the player's menu data and pays out the daily present. UpdateInfo copies the best score,
 * money, sound state and present countdown from GameplayControl and puts back a play button if the
 * last one is gone. PresentButtonPressed acts only when no seconds are left and then starts
 * GivePresent. GivePresent pays the present one coin at a time, then reports completion and
 * refreshes the menu.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu: best score, money, sound, the present and the play button. A blocker over it stops taps
/// while the present is being given.
/// </summary>
public class MenuUI : MonoBehaviour
{
    [SerializeField] private GameplayControl gameplayControl;
    [SerializeField] private Text bestScoreText;
    [SerializeField] private Text moneyText;
    [SerializeField] private GameObject soundOn;
    [SerializeField] private GameObject soundOff;
    [SerializeField] private GameObject presentReady;
    [SerializeField] private Text presentTimeLeftText;
    [SerializeField] private GameObject blocker;
    [SerializeField] private PlayButton playButton;
    [SerializeField] private PlayButton playButtonPrefab;
    [SerializeField] private GiftImageAnimator giftImagePrefab;
    /// <summary>
    /// Seconds between coins. For example, a present of 20 coins pays out over about 20 × 0.05 = 1
    /// s.
    /// </summary>
    [SerializeField] private float presentMoneyDelay = 0.05f;

    public void UpdateInfo()
    {
        bestScoreText.text = gameplayControl.BestScore.ToString();
        UpdateMoneyText();
        // Only a volume of exactly 1 counts as sound on; any other value shows the off label.
        soundOn.SetActive(gameplayControl.SoundVolume == 1);
        soundOff.SetActive(gameplayControl.SoundVolume != 1);

        int secondsLeft = gameplayControl.GetSecondsForDailyReward();
        presentReady.SetActive(secondsLeft <= 0);
        presentTimeLeftText.gameObject.SetActive(secondsLeft > 0);
        // The text is set even while it is hidden. For example, 3725 seconds shows as 01:02:05.
        presentTimeLeftText.text = TimeSpan.FromSeconds(secondsLeft).ToString(@"hh\:mm\:ss");

        // PlayButton removes itself after a tap, so a new one is put on the menu for the next game.
        if (!playButton)
        {
            playButton = Instantiate(playButtonPrefab, transform);
        }
    }

    public void UpdateMoneyText()
    {
        moneyText.text = gameplayControl.Money.ToString();
    }

    public void CannotTap()
    {
        blocker.SetActive(true);
    }

    public void CanTap()
    {
        blocker.SetActive(false);
    }

    public void PresentButtonPressed()
    {
        if (gameplayControl.GetSecondsForDailyReward() <= 0)
        {
            StartCoroutine(GivePresent());
        }
    }

    private IEnumerator GivePresent()
    {
        gameplayControl.StartPresentGetting();
        Instantiate(giftImagePrefab, transform);
        // The present's size is read again on every pass of the loop.
        for (int i = 0; i < gameplayControl.GetCurrencyAmountOfPresent(); i++)
        {
            gameplayControl.IncreaseMoneyByPresent();
            yield return new WaitForSeconds(presentMoneyDelay);
        }
        // The menu is refreshed only after the last coin, so the countdown and button states
        // update once the payout ends.
        gameplayControl.PresentFullyRecieved();
        UpdateInfo();
    }
}
