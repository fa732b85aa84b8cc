/*
 * Shows a stage's boss: it scales the boss in from zero, picks its sprite from the stage number,
 * and on release spawns a stage-scaled burst of mushrooms and plays the stage-passing sounds.
 * BossFightOver only sets an animator trigger, while SetHappy runs the reward. DestroyBoss tells
 * GameplayControl before the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBehavior : MonoBehaviour {
  [SerializeField]
  private List<Sprite> sadCharacters;
  [SerializeField]
  private List<Sprite> happyCharacters;
  [SerializeField]
  private Animator myAnimator;
  [SerializeField]
  private AnimationClip sadAnimation;
  [SerializeField]
  private AnimationClip happyAnimation;
  [SerializeField]
  private SpriteRenderer spriteRenderer;
  [SerializeField]
  private Vector3 sizeIncreaser;
  [SerializeField]
  private MushroomBehavior mushroomPrefab;
  [SerializeField]
  private float mushroomSpawningTime = 1f;
  [SerializeField]
  private int rewardMultipliyer = 5;
  [SerializeField]
  private GameObject bossFreeParticlePrefab;

  private float spawnRewardDistanceMaxRandomizer = 0.5f;

  private GameplayControl gameplayControl;
  private Vector3 baseSize;
  private int currentCharacter;
  
  private void Start() {
    StartCoroutine(TuneSize());
    gameplayControl = FindObjectOfType<GameplayControl>();
    CalculateCurrentCharacter();
    myAnimator.Play("BaseLayer.BossAnimation");
  }

  /// <summary>
  /// The scale grows from zero towards the base scale by sizeIncreaser's length each step, and ends on
  /// it.
  /// </summary>
  private IEnumerator TuneSize() {
    // The base scale is read before zeroing, so whatever scale the object starts with becomes the
    // target.
    baseSize = transform.localScale;
    transform.localScale = Vector3.zero;
    do {
      transform.localScale = Vector3.MoveTowards(transform.localScale, baseSize, sizeIncreaser.magnitude);
      // Each step waits about one frame's duration.
      yield return new WaitForSeconds(Time.deltaTime);
    } while (transform.localScale != baseSize);
  }

  private void CalculateCurrentCharacter() {
    // The stage number counts from 1 here and wraps over the sprite list. With three sprites,
    // stage 7 gives index 6, then 3, then 0.
    currentCharacter = gameplayControl.Stage - 1;
    if (currentCharacter >= sadCharacters.Count) {
      do {
        currentCharacter -= sadCharacters.Count;
      } while (currentCharacter >= sadCharacters.Count);
    }
    spriteRenderer.sprite = sadCharacters[currentCharacter];
  }

  public void BossFightOver() {
    myAnimator.SetTrigger("BossFreeTrigger");
  }

  public void SetHappy() {
    StartCoroutine(SpawnReward());
    Instantiate(bossFreeParticlePrefab, transform);
    AudioPlayer.StagePassing();
    AudioPlayer.BossFree();
  }

  public void DestroyBoss() {
    gameplayControl.BossDestroyed();
    Destroy(gameObject);
  }

  private IEnumerator SpawnReward() {
    // The reward is Stage * rewardMultipliyer mushrooms spread evenly over mushroomSpawningTime.
    // With the defaults, stage 2 gives 10 mushrooms 0.1 seconds apart, each offset up to 0.5 units
    // on x and y.
    int mushroomAmount = gameplayControl.Stage * rewardMultipliyer;
    int mushroomCount = 0;
    do {
      MushroomBehavior currentMushroom = Instantiate(mushroomPrefab, transform.position + new Vector3(UnityEngine.Random.Range(-spawnRewardDistanceMaxRandomizer, spawnRewardDistanceMaxRandomizer), UnityEngine.Random.Range(-spawnRewardDistanceMaxRandomizer, spawnRewardDistanceMaxRandomizer)), Quaternion.identity).GetComponent<MushroomBehavior>();
      currentMushroom.IncreaseMushroomPoints();
      mushroomCount++;
      yield return new WaitForSeconds(mushroomSpawningTime / mushroomAmount);
    } while (mushroomCount < mushroomAmount);
  }
}
