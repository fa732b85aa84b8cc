/*
 * Each physics step moves the connected circle with either a serialized test pattern or one
 * pattern picked at random from a list when Connect is called. Until Connect sets the circle
 * transform, FixedUpdate does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleMoveController : MonoBehaviour {
  [SerializeField]
  private List<IMovePattern> patternList;
  [SerializeField]
  private IMovePattern testPattern;
  [SerializeField]
  private bool testPatternMode = true;

  private Transform circleTransform;
  private int currentPattern;

  private void FixedUpdate() {
    MoveCircleWithPattern();

  }

  private void MoveCircleWithPattern() {
    if (circleTransform) {
      if (testPatternMode) {
        testPattern.MoveWithPattern(circleTransform);
      }
      else {
        patternList[currentPattern].MoveWithPattern(circleTransform);
      }
    }
  }

  public void Connect() {
    ChoosePattern();
    // Both the chosen pattern and the test pattern are reset, whichever mode is active.
    patternList[currentPattern].GetComponent<IMovePattern>().ResetParams();
    testPattern.ResetParams();
    circleTransform = FindObjectOfType<CircleBehavior>().GetComponent<Transform>();
    if (testPatternMode) {
      Debug.Log(testPattern.name);
    }
  }

  private void ChoosePattern() {
    currentPattern = Random.Range(0, patternList.Count);
  }
}
