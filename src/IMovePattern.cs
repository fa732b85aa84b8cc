using UnityEngine;

/// <summary>
/// A way of moving the ring each physics step. CircleMoveController resets the patterns when a ring
/// connects, then moves the ring with one of them.
/// </summary>
public abstract class IMovePattern : MonoBehaviour {
  public abstract void MoveWithPattern(Transform circleTransform);

  public abstract void ResetParams();
}
