using System.Collections;
using UnityEngine;

/// <summary>
/// Animates one point of the progress bar with coroutines: it slides in from an offset, fades its
/// fill and stroke colours, trembles for a boss fight, and slides back out. Awake records the
/// resting position and moves the point away by offset, so a ShowPoint call is needed to bring it
/// back. Each public method only starts coroutines, so several can run together, as the two colour
/// fades and the slide do in DestroyPoint.
/// </summary>
public class ProgressPointBehavior : MonoBehaviour
{
    private Color nullColor = new Color(1, 1, 1, 0);
    [SerializeField] private float duration = 1.0f;
    private Color lerpedColor = Color.white;

    [SerializeField] private Vector3 pointIncreaser;

    [SerializeField] private Vector3 pointMaxSize;
    [SerializeField] private Vector3 pointMinSize;

    [SerializeField] private Vector3 offset;
    private Vector3 targetPosition;

    private Color colorIni;
    [SerializeField] private Color colorPointAppear;
    [SerializeField] private Color colorPointDisappear;

    [SerializeField] private Color colorCurrentStage;
    [SerializeField] private Color colorStageComplete;

    [SerializeField] private int offsetDivider = 10;

    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private SpriteRenderer _strokeRenderer;

    [SerializeField] private Vector3 trembleOffset;
    [SerializeField] private Vector3 trembleOffsetDecreaser;
    [SerializeField] private float trembleSpeed = 0.1f;

    private void Awake()
    {
        // The serialized pointMinSize is overwritten with the starting scale, so the shrink target
        // is always the scale the point starts with.
        pointMinSize = transform.localScale;
        colorIni = _renderer.color;
        targetPosition = transform.position;
        transform.position += offset;
    }

    public void ShowPoint()
    {
        StartCoroutine(TunePositionStart());
        StartCoroutine(ChangeStrokeColorCoroutine(nullColor, Color.white));
    }

    public void DestroyPoint()
    {
        // The fill fade starts from the material's _Color and the stroke fade from the stroke's
        // current colour, so the disappearance continues from whatever state the point has
        // reached.
        Color currentColor = _renderer.material.GetColor("_Color");
        Color currentStrokeColor = _strokeRenderer.color;
        StartCoroutine(ChangeColorCoroutine(currentColor, colorPointDisappear));
        StartCoroutine(ChangeStrokeColorCoroutine(currentStrokeColor, colorPointDisappear));
        StartCoroutine(TunePositionFinish());
    }

    public void ShowCurrentStage()
    {
        StartCoroutine(ChangeColorCoroutine(nullColor, colorCurrentStage));
    }

    public void BossFight()
    {
        StartCoroutine(PointTrembleOnBossFight());
    }

    public void StageComplete()
    {
        StartCoroutine(ChangeColorCoroutine(colorCurrentStage, colorStageComplete));
    }

    private IEnumerator ChangeColorCoroutine(Color currentColor, Color colorNext)
    {
        // Each colour coroutine keeps its own 0..1 progress, so fill and stroke fade side by side.
        float t = 0;
        do
        {
            if (t < 1)
            {
                t += Time.deltaTime / duration;
            }
            // Color.Lerp clamps t to 0..1, so an overshoot on the last step still lands exactly on
            // colorNext. If each step adds 0.02, for example, the fade takes about 50 fixed steps.
            lerpedColor = Color.Lerp(currentColor, colorNext, t);
            _renderer.color = lerpedColor;
            yield return new WaitForFixedUpdate();

        } while (t < 1);
    }

    /// <summary>
    /// Same fade as ChangeColorCoroutine, applied to the stroke renderer. Both coroutines write the
    /// shared lerpedColor field just before using it, so running them together does not mix their
    /// values.
    /// </summary>
    private IEnumerator ChangeStrokeColorCoroutine(Color currentColor, Color colorNext)
    {
        float t = 0;
        do
        {
            if (t < 1)
            {
                t += Time.deltaTime / duration;
            }
            lerpedColor = Color.Lerp(currentColor, colorNext, t);
            _strokeRenderer.color = lerpedColor;
            yield return new WaitForFixedUpdate();

        } while (t < 1);
    }

    /// <summary>
    /// Shrinks by pointIncreaser each fixed step while the height is above pointMinSize.y. The last
    /// step can go slightly below it.
    /// </summary>
    private IEnumerator DecreaseLastStageCoroutine()
    {
        while (transform.localScale.y > pointMinSize.y)
        {
            transform.localScale -= pointIncreaser;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Grows while the width is below pointMaxSize.x, then rounds to a whole uniform scale; for
    /// example, a width of 1.96 becomes 2 on every axis.
    /// </summary>
    private IEnumerator EnlargeCurrentStageCoroutine()
    {
        while (transform.localScale.x < pointMaxSize.x)
        {
            transform.localScale += pointIncreaser;
            yield return new WaitForSeconds(Time.fixedUnscaledDeltaTime);
        }

        int scale = Mathf.RoundToInt(transform.localScale.x);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    private IEnumerator TunePositionStart()
    {
        // Runs at least once. Each step moves by offset / offsetDivider, so an offset of (0, 2, 0)
        // with a divider of 10 takes about ten fixed steps, stopping once y is at or below
        // targetPosition.y.
        do
        {
            transform.position -= offset / offsetDivider;
            yield return new WaitForFixedUpdate();
        }
        while (transform.position.y > targetPosition.y);
    }

    private IEnumerator PointTrembleOnBossFight()
    {
        // Swings to alternate sides of the start position. Each swing shrinks trembleOffset by
        // trembleOffsetDecreaser, down to zero. For example, 0.3 with 0.1 gives three swings and then a return
        // to the base position.
        int tremblePositionSign = 1;
        Vector3 basePosition = transform.position;

        // trembleOffset is changed in place, so once it has reached zero, any later BossFight call
        // finishes at once.
        while (trembleOffset != Vector3.zero)
        {
            Vector3 currentTrembleOffset = trembleOffset * tremblePositionSign;
            Vector3 trembleTargetPosition = basePosition + currentTrembleOffset;
            do
            {
                // MoveTowards lands exactly on the target in its final step, which is what lets
                // the exact inequality below end the loop.
                transform.position = Vector3.MoveTowards(transform.position, trembleTargetPosition, trembleSpeed);
                yield return new WaitForFixedUpdate();
            }
            while (transform.position != trembleTargetPosition);
            trembleOffset = Vector3.MoveTowards(trembleOffset, Vector3.zero, trembleOffsetDecreaser.magnitude);
            tremblePositionSign *= -1;

            if(trembleOffset == Vector3.zero)
            {
                do
                {
                    transform.position = Vector3.MoveTowards(transform.position, basePosition, trembleSpeed);
                    yield return new WaitForFixedUpdate();
                }
                while (transform.position != basePosition);
            }
        }
    }

    /// <summary>
    /// Mirrors TunePositionStart: it moves by offset / offsetDivider each fixed step until y
    /// reaches one offset above the starting position.
    /// </summary>
    private IEnumerator TunePositionFinish()
    {
        Vector3 finishPosition = transform.position + offset;
        do
        {
            transform.position += offset / offsetDivider;
            yield return new WaitForFixedUpdate();
        }
        while (transform.position.y < finishPosition.y);
    }
}
