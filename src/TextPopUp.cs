using UnityEngine;
using System.Collections;

/// <summary>
/// Makes a text pop: its scale jumps up by maxTextScale and shrinks back by textDecreaser each
/// fixed step. For example, 10 and 0.1 give about 100 steps.
/// </summary>
public class TextPopUp : MonoBehaviour
{
    [SerializeField] private float maxTextScale = 10f;
    [SerializeField] private float textDecreaser = 0.1f;
    private Vector3 baseScale;
    private float textScale;
    private Transform textTransform;


    private void Awake()
    {
        textTransform = GetComponent<Transform>();
        baseScale = textTransform.localScale;
    }

    public void PopUp()
    {
        // Stopping first restarts the pop from full size on repeated calls instead of running two
        // at once.
        StopAllCoroutines();
        StartCoroutine(PopUpCoroutine());
    }
    private IEnumerator PopUpCoroutine()
    {
        textScale = maxTextScale;
        while (textScale > 0)
        {
            textTransform.localScale = new Vector3(baseScale.x + textScale, baseScale.y + textScale);
            textScale -= textDecreaser;
            yield return new WaitForFixedUpdate();
        }
        textTransform.localScale = baseScale;
    }
}
