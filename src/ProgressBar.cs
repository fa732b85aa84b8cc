/*
 * Animates a row of progress points, one per sub-stage. Awake starts a coroutine that reveals the
 * points one at a time, waiting progressBarTimeDelay between them, and then highlights the current
 * one. Each NextStage call marks the current point complete and moves on. The second-to-last point
 * prepares the boss fight and the last point starts it. After the last point is completed, the
 * points are removed one by one, UI spawns a fresh bar, and this one destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] private float progressBarTimeDelay = 0.3f;

    [SerializeField] private List<ProgressPointBehavior> progressPoints;
    [SerializeField] private ProgressBar progressBarPrefab;

    private GameplayControl gameplayControl;
    private int currentPoint = 0;
    private UI gameUI;

    private void Awake()
    {
        gameUI = FindObjectOfType<UI>();
        gameplayControl = FindObjectOfType<GameplayControl>();
        StartCoroutine(ShowProgressBar());
    }

    /// <summary>
    /// Disabling the bar destroys it, so a disabled bar is gone for good rather than resumed later.
    /// </summary>
    private void OnDisable()
    {
        Destroy(gameObject);
    }

    private IEnumerator ShowProgressBar()
    {
        int currentBarPoint = 0;
        while (currentBarPoint < progressPoints.Count)
        {
            progressPoints[currentBarPoint].ShowPoint();
            currentBarPoint++;
            yield return new WaitForSeconds(progressBarTimeDelay);
        }

        ShowCurrentStage();
    }

    /// <summary>
    /// currentPoint counts from zero, and SetSubStage receives it plus one, so the first point
    /// reports sub-stage 1.
    /// </summary>
    public void ShowCurrentStage()
    {
        progressPoints[currentPoint].ShowCurrentStage();
        gameplayControl.SetSubStage(currentPoint + 1);
    }

    public void NextStage()
    {
        progressPoints[currentPoint].StageComplete();

        // With five points, moving to index 3 (Count - 2) calls PrepareToBossFight and moving to
        // index 4 (Count - 1) calls BossFight. Completing index 4 then goes to the else branch.
        if (currentPoint < progressPoints.Count - 1)
        {
            currentPoint++;
            if(currentPoint == progressPoints.Count - 1)
            {
                BossFight();
            }
            if(currentPoint == progressPoints.Count - 2)
            {
                gameplayControl.PrepareToBossFight();
            }
            ShowCurrentStage();
        }
        else
        {
            StartCoroutine(DestroyCurrentBarAndCreateNew());
            gameplayControl.StagePassed();
        }
    }

    private void BossFight()
    {
        progressPoints[currentPoint].BossFight();
        gameplayControl.BossFight();
    }

    /// <summary>
    /// Runs only after the final point is complete. It removes the points with the same delay used
    /// to show them, asks UI for a new bar, and only then destroys this one.
    /// </summary>
    private IEnumerator DestroyCurrentBarAndCreateNew()
    {
        int currentBarPoint = 0;
        while (currentBarPoint < progressPoints.Count)
        {
            progressPoints[currentBarPoint].DestroyPoint();
            currentBarPoint++;
            yield return new WaitForSeconds(progressBarTimeDelay);
        }

        gameUI.SpawnProgressBar();
        Destroy(gameObject);
    }
}
