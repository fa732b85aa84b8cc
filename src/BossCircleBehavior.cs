/*
 * As soon as the boss circle awakes, every listed segment part gets the same sprite, chosen by
 * wrapping the stage number over the sprite list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossCircleBehavior : MonoBehaviour {
  [SerializeField]
  private List<Sprite> segmentPartSprites;
  [SerializeField]
  private List<SpriteRenderer> mySegmentParts;

  private GameplayControl gameplayControl;
  
  private void Awake() {
    gameplayControl = FindObjectOfType<GameplayControl>();
    ChooseCurrentSegmentPartSprite();
  }

  private void ChooseCurrentSegmentPartSprite() {
    // This uses the same wrap as the boss sprite: with four sprites, stage 5 gives index 4 and
    // then 0.
    int currentSprite = gameplayControl.Stage - 1;
    if (currentSprite >= segmentPartSprites.Count) {
      do {
        currentSprite -= segmentPartSprites.Count;
      } while (currentSprite >= segmentPartSprites.Count);
    }
    SetSpriteForSegmentParts(currentSprite);
  }

  private void SetSpriteForSegmentParts(int currentSprite) {
    foreach (SpriteRenderer segmentPart in mySegmentParts) {
      segmentPart.sprite = segmentPartSprites[currentSprite];
    }
  }

  private void Update() {
    
  }
}
