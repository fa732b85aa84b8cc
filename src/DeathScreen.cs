/*
 * Fades an overlay image through three colors each time it is enabled, first to second and then
 * second to third, with each fade lasting about duration seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DeathScreen : MonoBehaviour
{
    [SerializeField]
    private float duration = 0.2f;
    [SerializeField]
    private Color firstColor;
    [SerializeField]
    private Color secondColor;
    [SerializeField]
    private Color thirdColor;

    [SerializeField]
    private Image imageComponent;
    private Color lerpedColor;

    private void OnEnable()
    {
        imageComponent.color = firstColor;
        StartCoroutine(DeathScreenCoroutine());
    }

    private IEnumerator DeathScreenCoroutine()
    {
        // Waiting on the first fade keeps the second from starting until the image has reached
        // secondColor.
        yield return StartCoroutine(ChangeColorCoroutine(firstColor, secondColor));
        StartCoroutine(ChangeColorCoroutine(secondColor, thirdColor));
    }

    protected IEnumerator ChangeColorCoroutine(Color currentColor, Color colorNext)
    {
        float t = 0f;
        do
        {
            if (t < 1f)
            {
                // With duration 0.2 and a step time of 0.02, t reaches 1 after ten steps;
                // Color.Lerp clamps t, so any overshoot past 1 lands exactly on colorNext.
                t += Time.deltaTime / duration;
            }
            lerpedColor = Color.Lerp(currentColor, colorNext, t);
            imageComponent.color = lerpedColor;
            yield return new WaitForFixedUpdate();
        } while (t < 1f);
    }
}
