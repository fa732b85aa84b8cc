using UnityEngine;

/// <summary>
/// Once its segment is in place, the ball touching it makes the ring's next right hit a perfect hit.
/// </summary>
public class PerfectBehavior : MonoBehaviour
{
    [SerializeField] private GameObject flyingPerfectPrefab;

    private bool canBeTouched;

    public void CanBeTouched()
    {
        canBeTouched = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (canBeTouched && collision.gameObject.GetComponent<BallBehavior>())
        {
            FindObjectOfType<CircleBehavior>().Perfect();
            Instantiate(flyingPerfectPrefab, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
