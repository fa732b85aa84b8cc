/*
 * Animates a floating score label: Start runs three coroutines side by side, one pulsing the
 * scale, one moving and swaying the object, and one fading the text color. The fade destroys the
 * object when it ends, which also stops the two endless loops. Subclasses change only the path, by
 * overriding MoveObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlyingScoreAnimator : MonoBehaviour
{
    [SerializeField]
    protected float flyingSpeed = 3f;
    [SerializeField]
    protected float maxRotation = 30f;
    [SerializeField]
    protected float rotationIncreaser = 0.1f;
    [SerializeField]
    protected Color eraseColor;
    [SerializeField]
    protected Text myText;
    [SerializeField]
    protected float duration = 0.3f;

    protected Vector3 baseScale;
    protected float maxSizeIncreaserCoefficient = 1.2f;
    protected float coefficientIncreaser = 0.1f;
    protected float coefficientDecreaser = 0.02f;
    protected float currentIncreaseCoefficient;
    protected bool sizeAnimFlag = true;
    protected bool rotationFlag = true;
    protected float rotation;
    /// <summary>
    /// Starts at -1, so the fade takes two durations: Color.Lerp clamps a negative t, which holds
    /// the start color for about 0.3 s before the 0.3 s fade.
    /// </summary>
    protected float t = -1f;
    protected Color lerpedColor;

    private void Start()
    {
        baseScale = transform.localScale;
        StartCoroutine(SizeAnim());
        StartCoroutine(ChangeColorCoroutine(myText.color, eraseColor));
        StartCoroutine(Move());
    }

    protected IEnumerator ChangeColorCoroutine(Color currentColor, Color colorNext)
    {
        do
        {
            if (t < 1f)
            {
                t += Time.deltaTime / duration;
            }
            lerpedColor = Color.Lerp(currentColor, colorNext, t);
            myText.color = lerpedColor;
            yield return new WaitForFixedUpdate();
        } while (t < 1f);

        Destroy(gameObject);
    }

    protected IEnumerator Move()
    {
        // Picks a random first sway direction.
        if (Random.value > 0.5f)
        {
            rotationFlag = true;
        }
        else
        {
            rotationFlag = false;
        }

        while (true)
        {
            MoveObject();
            transform.eulerAngles = new Vector3(transform.eulerAngles.x,
                transform.eulerAngles.y, rotation);
            // rotation starts at 0 and swings between about -maxRotation and +maxRotation by
            // rotationIncreaser per step; with 30 and 0.1 it takes about 600 steps to cross from
            // one side to the other.
            if (rotationFlag)
            {
                rotation += rotationIncreaser;
                if (rotation > maxRotation)
                {
                    rotationFlag = !rotationFlag;
                }
            }
            else
            {
                rotation -= rotationIncreaser;
                if (rotation < -maxRotation)
                {
                    rotationFlag = !rotationFlag;
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    protected virtual void MoveObject()
    {
        transform.position += Vector3.up * flyingSpeed * Time.deltaTime;
    }

    protected IEnumerator SizeAnim()
    {
        while (true)
        {
            // currentIncreaseCoefficient starts at 0, so the label grows from nothing by 0.1 per
            // step until it passes 1.2, then shrinks by 0.02 per step with no floor until the fade
            // destroys it.
            transform.localScale = baseScale * currentIncreaseCoefficient;
            if (sizeAnimFlag)
            {
                currentIncreaseCoefficient += coefficientIncreaser;
                if (currentIncreaseCoefficient > maxSizeIncreaserCoefficient)
                {
                    sizeAnimFlag = !sizeAnimFlag;
                }
            }
            else
            {
                currentIncreaseCoefficient -= coefficientDecreaser;
            }
            // Waits for the last frame's delta, about one frame per step.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
