/*
 * Moves a target point along an ellipse centred on the world origin. The ellipse's radii grow in
 * fixed steps until the height reaches moveHeight, and the point's direction of travel eases
 * across when reversed. BallBehavior follows this point and calls Move, StopMove and
 * ReverseDirection on it.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class BallMovePattern : MonoBehaviour {
  [SerializeField]
  private float moveSpeed;
  [SerializeField]
  private float moveWidth;
  [SerializeField]
  private float moveHeight;
  [SerializeField]
  private float moveSpeedPerFrame;
  [SerializeField]
  private float myMoveHeight;
  [SerializeField]
  private float myMoveWidth;
  [SerializeField]
  private float widthAndHeightIncreaser = 0.1f;
  [SerializeField]
  private float currentMoveSpeedIncreaser = 0.1f;
  [SerializeField]
  private float directionChangerIncrement = 0.01f;
  [SerializeField]
  private float directionMultiplier = 1.0f;

  private float currentMoveSpeedPerFrame;

  private float timeCounter;

  private bool moveRight = true;
  private bool move = true;
  private float timerCheckMoving = 2f;

  private void Awake() {
    StartCoroutine(OrbitTuner());
    Invoke("CheckMoving", timerCheckMoving);
  }

  /// <summary>
  /// The do-while adds widthAndHeightIncreaser to both radii at least once per call. With 0.1 per
  /// step, growing the height from 0 to 3 takes 30 steps.
  /// </summary>
  private IEnumerator OrbitTuner() {
    do {
      myMoveHeight += widthAndHeightIncreaser;
      myMoveWidth += widthAndHeightIncreaser;
      // Waiting for the fixed update ties the growth rate to the physics rate rather than the
      // frame rate.
      yield return new WaitForFixedUpdate();
    } while (myMoveHeight < moveHeight);
  }

  /// <summary>
  /// Runs once after the delay. It re-enables movement and restarts the orbit growth if it has not
  /// finished.
  /// </summary>
  private void CheckMoving() {
    if (!move) {
      move = true;
    }

    if (myMoveHeight < moveHeight) {
      StopAllCoroutines();
      StartCoroutine(OrbitTuner());
    }
  }

  public void ReverseDirection() {
    moveRight = !moveRight;
    currentMoveSpeedPerFrame = 0f;
  }

  public void StopMove() {
    move = false;
  }

  public void Move() {
    move = true;
  }

  private void Update() {
    if (move) {
      if (moveRight) {
        // directionMultiplier moves by directionChangerIncrement per frame toward +1 or -1. With
        // 0.01, a full reversal takes about 200 frames, so the point slows, stops and turns
        // instead of jumping.
        if (directionMultiplier < 1.0f) {
          directionMultiplier += directionChangerIncrement;
        }
      }
      else {
        if (directionMultiplier > -1.0f) {
          directionMultiplier -= directionChangerIncrement;
        }
      }
      
      // timeCounter is the angle in radians. The point is placed at (cos * width, sin * height)
      // around the origin and keeps its own z.
      timeCounter += Time.deltaTime * moveSpeed * directionMultiplier;

      float x = Mathf.Cos(timeCounter) * myMoveWidth;
      float y = Mathf.Sin(timeCounter) * myMoveHeight;

      if (currentMoveSpeedPerFrame < moveSpeedPerFrame) {
        currentMoveSpeedPerFrame += currentMoveSpeedIncreaser;
      }

      Vector3 newPosition = new Vector3(x, y, transform.position.z);

      transform.position = Vector3.zero + newPosition;
    }
  }
}
