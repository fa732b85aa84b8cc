/*
 * Pops an object up from zero scale while it drifts upward, holds it for pauseTimer seconds, then
 * shrinks it and sinks it back before destroying it.
 */
using System.Collections;
using UnityEngine;

public class ComingSoonText : MonoBehaviour
{
    [SerializeField]
    private Vector3 sizeChangerPerFrame;
    [SerializeField]
    private float pauseTimer = 1f;
    [SerializeField]
    private float moveSpeed = 1f;
    private Vector3 baseScale;

    private void Awake()
    {
        StartCoroutine(TuneSize());
    }

    private IEnumerator TuneSize()
    {
        baseScale = transform.localScale;
        transform.localScale = Vector3.zero;
        // Each fixed step adds sizeChangerPerFrame, and only the x component ends the loop, so a
        // base x of 1 with a step of 0.1 takes ten steps; moveSpeed is applied per step, not per
        // second.
        do
        {
            transform.localScale += sizeChangerPerFrame;
            transform.position += Vector3.up * moveSpeed;
            yield return new WaitForFixedUpdate();
        } while (transform.localScale.x < baseScale.x);
        yield return new WaitForSeconds(pauseTimer);
        do
        {
            transform.localScale -= sizeChangerPerFrame;
            transform.position += Vector3.down * moveSpeed;
            yield return new WaitForFixedUpdate();
        } while (transform.localScale.x > Vector3.zero.x);

        Destroy(gameObject);
    }
}
