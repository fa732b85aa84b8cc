using UnityEngine;

/// <summary>
/// Handles ball collisions on one part of a segment. A ball whose material matches this part scores
/// a hit, at most once per segment. Otherwise the part snaps back to its starting pose and the ball
/// is told about the miss. SetSegment has to be called before any collision, because the handler
/// reads mySegment first.
/// </summary>
public class SegmentPartBehavior : MonoBehaviour
{
    [SerializeField] private GameObject hitBoom;
    [SerializeField] private GameObject perfectBoom;

    private SegmentBehavior mySegment;
    private CircleBehavior myCircle;
    private GameplayControl gameplayControl;

    [SerializeField] private Rigidbody2D _rigidbody;

    private SpriteRenderer mySpriteRenderer;

    private Vector3 basePosition;
    private Quaternion baseRotation;



    private void Start()
    {
        // The base local pose is captured here so ResetPhysics can undo a bump. _rigidbody is
        // fetched again, replacing the serialized reference.
        _rigidbody = GetComponent<Rigidbody2D>();
        basePosition = transform.localPosition;
        baseRotation = transform.localRotation;
        myCircle = FindObjectOfType<CircleBehavior>();

        gameplayControl = FindObjectOfType<GameplayControl>();
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSegment(SegmentBehavior segment)
    {
        mySegment = segment;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Hits count only after the segment has slid into place and before any of its parts has
        // been hit, so each segment scores once.
        if (mySegment.CanBeTouched() && !(mySegment.IsHitted()))
        {
            GameObject ball = collision.gameObject;
            if (ball.GetComponent<BallBehavior>())
            {
                BallBehavior ballObject = ball.GetComponent<BallBehavior>();

                if (ball.GetComponent<SpriteRenderer>().sharedMaterial == mySpriteRenderer.sharedMaterial)
                {
                    ballObject.CorrectHit();

                    mySegment.SegmentHitted();

                    // On a perfect hit, removal goes through the circle's PerfectHit. Otherwise a
                    // boom tinted with the part's colour is spawned and the segment is destroyed
                    // here.
                    if (myCircle.GetPerfect())
                    {
                        Instantiate(perfectBoom, ball.transform.position, Quaternion.identity, transform);
                        myCircle.PerfectHit(mySpriteRenderer.sharedMaterial);
                    }
                    else
                    {
                        GameObject boom = Instantiate(hitBoom, ball.transform.position, Quaternion.identity, transform);
                        ParticleSystem.MainModule setting = boom.GetComponent<ParticleSystem>().main;
                        setting.startColor = mySpriteRenderer.sharedMaterial.color;

                        mySegment.DestroySegment(transform);
                    }
                    // Runs after either branch and raises this part's speed by half.
                    _rigidbody.velocity *= 1.5f;
                }
                else
                {
                    ResetPhysics();
                    ballObject.UncorrectHit();
                }
            }
        }
    }

    private void ResetPhysics()
    {
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0;
        transform.localPosition = basePosition;
        transform.localRotation = baseRotation;
    }
}
