/*
 * Calls GameplayControl.KillBall whenever a collider whose object carries BallBehavior enters this
 * trigger.
 */
using UnityEngine;

public class Border : MonoBehaviour {
  private GameplayControl gameplayControl;
  
  private void Start() {
    gameplayControl = FindObjectOfType<GameplayControl>();
  }

  private void OnTriggerEnter2D(Collider2D collision) {
    if (collision.gameObject.GetComponent<BallBehavior>()) {
      gameplayControl.KillBall();
    }
  }
}
