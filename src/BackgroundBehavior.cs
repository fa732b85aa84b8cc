/*
 * Shows a background sprite chosen by the current stage, wrapping around the sprite array, and
 * stretches it to fill the screen.
 */
using UnityEngine;

public class BackgroundBehavior : MonoBehaviour
{
    /// <summary>
    /// Resize uses this constant instead of reading the camera, so the fit is right only while the
    /// camera's orthographic size is 4.5.
    /// </summary>
    private const float camOrthographicSize = 4.5f;
    [SerializeField] private GameplayControl gameplayControl;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private Sprite[] backgrounds;
    int currentBack;

    void Awake()
    {
        CalculateAndChangeCurrentBackground();
    }

    public void Resize()
    {
        // https://stackoverflow.com/questions/40655320/scale-2d-sprite-to-screen-size

        float worldScreenHeight = 2 * camOrthographicSize;
        // For a 1080×1920 portrait screen, the width is 9 / 1920 × 1080 = 5.0625 world units.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        transform.localScale = new Vector3(worldScreenWidth / _renderer.sprite.bounds.size.x, worldScreenHeight / _renderer.sprite.bounds.size.y, 1);
    }

    public void CalculateAndChangeCurrentBackground()
    {
        currentBack = gameplayControl.Stage - 1;

        if (currentBack > backgrounds.Length - 1)
        {
            // This repeated subtraction works as a modulo: with 3 sprites, stage 8 gives 7 → 4 →
            // 1.
            do { currentBack -= backgrounds.Length; }
            while (currentBack > backgrounds.Length - 1);
        }

        _renderer.sprite = backgrounds[currentBack];

        Resize();
    }
}
