/*
 * Passes a SpawnProgressBar call on to the serialized GameplayControl.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraBehavior : MonoBehaviour {
  [SerializeField]
  private GameplayControl gameplayControl;

  private void Start() {
    
  }

  private void Update() {
    
  }

  public void SpawnProgressBar() {
    gameplayControl.SpawnProgressBar();
  }
}
