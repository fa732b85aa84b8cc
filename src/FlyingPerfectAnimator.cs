/*
 * A flying score that steps toward the world origin by flyingSpeed on each step instead of rising.
 */
using UnityEngine;

public class FlyingPerfectAnimator : FlyingScoreAnimator
{
    protected override void MoveObject()
    {
        transform.position = Vector3.MoveTowards(transform.position, Vector3.zero, flyingSpeed);
    }
}
