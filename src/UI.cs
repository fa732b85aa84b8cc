using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the in-game screen. Enabling it hides the menu and refreshes the money, stage and score
/// texts, and disabling it shows the menu again. Buttons here pause, resume and restart the game,
/// and the death and record screens are toggled from here. It also keeps the current ProgressBar,
/// replacing the reference whenever SpawnProgressBar creates a new one, and forwards stage advances
/// to it.
/// </summary>
public class UI : MonoBehaviour
{
    [Header("Cache")]
    [SerializeField] private GameplayControl gameplayControl;
    [SerializeField] private GameObject menuUI;
    [SerializeField] private GameObject pauseScreen;
    [SerializeField] private GameObject deathScreen;
    [SerializeField] private GameObject newRecord;
    [SerializeField] private Text newRecordScore;
    [SerializeField] private GameObject rateUs;

    [Header("Game UI")]
    [SerializeField] private ProgressBar progressBar;
    [SerializeField] private GameObject progressBarSpawnPoint;

    [SerializeField] private Text stageTextOnScreen;
    [SerializeField] private TextPopUp stageTextPopUp;
    [SerializeField] private string stageText;

    [SerializeField] private Text scoreTextOnScreen;
    [SerializeField] private TextPopUp scoreTextPopUp;

    [SerializeField] private Text moneyAmount;
    [SerializeField] private TextPopUp moneyTextPopUp;

    [SerializeField] private GameObject progressBarPrefab;

    private bool rateUsShown;

    private void OnEnable()
    {
        menuUI.gameObject.SetActive(false);
        UpdateMoneyText();
        UpdateStageText();
        UpdateScore();
    }

    private void OnDisable()
    {
        menuUI.gameObject.SetActive(true);
    }

    public void PauseButtonPressed()
    {
        AudioPlayer.Tap();
        // With timeScale at 0, scaled waits such as WaitForSeconds stop, so the progress bar
        // animations freeze until PlayButtonPressed sets the scale back to 1.
        Time.timeScale = 0f;
        pauseScreen.SetActive(true);
    }

    public void PlayButtonPressed()
    {
        Time.timeScale = 1f;
        AudioPlayer.Tap();
        pauseScreen.SetActive(false);
    }

    public void RestartButtonPressed()
    {
        deathScreen.SetActive(false);
        newRecord.SetActive(false);
        rateUs.SetActive(false);
        // The bar may already be destroyed, so it is checked first; Unity's bool test is false for
        // a destroyed object.
        if(progressBar)
        {
            Destroy(progressBar.gameObject);
        }
        gameplayControl.Restart();
    }

    public void DeathScreen()
    {
        deathScreen.SetActive(true);
    }
    public void NewRecord(int score)
    {
        AudioPlayer.StagePassing();
        newRecord.SetActive(true);
        newRecordScore.text = gameplayControl.BestScore.ToString();
        // The rate-us prompt appears at most once per UI instance, the first time a record arrives
        // with a score above 75; 76 shows it, 75 does not.
        if(!rateUsShown)
        {
            if (score > 75)
            {
                rateUs.SetActive(true);
                rateUsShown = true;
            }
        }
    }

    public void SpawnProgressBar()
    {
        // Called by ProgressBar after it clears its points. The new bar is placed at the spawn
        // point as a child of this UI.
        progressBar = Instantiate(progressBarPrefab, progressBarSpawnPoint.transform.position, Quaternion.identity, transform).GetComponent<ProgressBar>();
    }

    public void UpdateStage()
    {
        progressBar.NextStage();
    }

    public void UpdateScore()
    {
        scoreTextOnScreen.text = gameplayControl.Score.ToString();
        scoreTextPopUp.PopUp();
    }

    public void UpdateStageText()
    {
        stageTextOnScreen.text = stageText + gameplayControl.Stage;
        stageTextPopUp.PopUp();
    }

    public void UpdateMoneyText()
    {
        moneyAmount.text = gameplayControl.Money.ToString();
        moneyTextPopUp.PopUp();
    }
}
