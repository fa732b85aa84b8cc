using UnityEngine;

/// <summary>
/// One point of money. On a ring it waits until its segment is in place, then the ball collects it;
/// a boss reward is collected as soon as it spawns.
/// </summary>
public class MushroomBehavior : MonoBehaviour
{
    private bool canBeTouched;

    private GameplayControl gameplayControl;

    private void Awake()
    {
        // Read in Awake, because a boss reward is collected right after Instantiate.
        gameplayControl = FindObjectOfType<GameplayControl>();
    }

    public void CanBeTouched()
    {
        canBeTouched = true;
    }

    public void IncreaseMushroomPoints()
    {
        gameplayControl.IncreaseMoney();
        AudioPlayer.MushroomCollected();
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (canBeTouched && collision.gameObject.GetComponent<BallBehavior>())
        {
            IncreaseMushroomPoints();
        }
    }
}
