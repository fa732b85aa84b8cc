/*
 * Stretches a sprite over the camera view and fades it from white to a set color, then deactivates
 * itself so that enabling it again replays the flash.
 */
using System.Collections;
using UnityEngine;

public class FlashBehavior : MonoBehaviour
{
    private const float camOrthographicSize = 4.5f;
    [SerializeField]
    private SpriteRenderer _renderer;

    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private Color lerpedColor;

    private void OnEnable()
    {
        Resize();
        StartCoroutine(ChangeColorCoroutine(Color.white, lerpedColor));
    }

    protected IEnumerator ChangeColorCoroutine(Color currentColor, Color colorNext)
    {
        float t = 0f;
        do
        {
            if (t < 1f)
            {
                t += Time.deltaTime / duration;
            }
            // The last step has t at or above 1, which Color.Lerp clamps, so lerpedColor ends
            // equal to the target it began with and the next enable fades to the same color.
            lerpedColor = Color.Lerp(currentColor, colorNext, t);
            _renderer.color = lerpedColor;
            yield return new WaitForFixedUpdate();
        } while (t < 1f);

        gameObject.SetActive(false);
    }

    private void Resize()
    {
        // The view height is twice the orthographic size, 9 units; on a 1080x1920 screen the width
        // is 9/1920*1080 = 5.0625, so a 1x1 sprite gets a scale of (5.0625, 9, 1).
        float worldScreenHeight = camOrthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        transform.localScale = (new Vector3(worldScreenWidth /
            _renderer.sprite.bounds.size.x, worldScreenHeight /
            _renderer.sprite.bounds.size.y, 1));
    }
}
