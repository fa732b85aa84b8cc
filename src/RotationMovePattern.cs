using UnityEngine;

/// <summary>
/// Turns the ring steadily by rotationSpeed degrees a second, one part each physics step.
/// </summary>
public class RotationMovePattern : IMovePattern {
  [SerializeField]
  private float rotationSpeed = 30f;

  private float currentRotationSpeed;

  public override void MoveWithPattern(Transform circleTransform) {
    circleTransform.Rotate(new Vector3(0, 0, currentRotationSpeed * Time.deltaTime));
  }

  public override void ResetParams() {
    currentRotationSpeed = rotationSpeed;
  }
}
