/*
 * Builds a target circle: it splits the fixed circle parts into a stage-dependent number of
 * segments, lets each segment choose a colour, and gives groups of same-coloured segments a
 * perfect or mushroom bonus. It then turns the whole circle to a random angle. It keeps the list
 * of colours on the circle, which the ball reads to pick its colour and which AddToColor,
 * RemoveColor and perfect hits change. Once every segment reports being in position,
 * GameplayControl is told the circle is ready.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleBehavior : MonoBehaviour {
  [SerializeField]
  private int segmentsCount = 1;
  [SerializeField]
  private int minCirclePartInSegment = 3;
  [SerializeField]
  private int maxSegmentsAmount = 6;
  [SerializeField]
  private List<GameObject> segments;

  [SerializeField]
  private GameObject segmentPrefab;

  [SerializeField]
  private int[] circlePartsInSegment;

  [SerializeField]
  private GameObject[] circleParts;

  [SerializeField]
  private List<Material> currentColors = new List<Material>();

  private float perfectOrMushroomChance = 0.6f;

  private GameplayControl gameplayControl;
  private CircleMoveController circleController;
  
  [SerializeField]
  private int segmentsOnPosition;
  [SerializeField]
  private int segmentsCreated;

  [SerializeField]
  private bool perfect;
  [SerializeField]
  private bool isItBossCircle;
  
  private bool bossFight;

  /// <summary>
  /// Connect looks up a CircleBehavior through its own scene search, so it is called only here,
  /// once this circle is in the scene.
  /// </summary>
  void Start() {
    gameplayControl = FindObjectOfType<GameplayControl>();
    circleController = FindObjectOfType<CircleMoveController>();
    circleController.Connect();
    CircleCreation();
  }

  public void Perfect() {
    perfect = true; 
  }

  public bool GetPerfect() {
    return perfect;
  }

  public void PerfectHit(Material perfectMaterial) {
    AudioPlayer.PerfectHit();
    for (int i = 0; i < transform.childCount; i++) {
      // Each matching segment is launched outward at five times the position of its middle child
      // part, then destroyed through its own behaviour. The index steps back so that, when the
      // segment leaves this transform, the next child is not skipped.
      if (transform.GetChild(i).gameObject.GetComponent<SegmentBehavior>().GetSegmentColor() == perfectMaterial) {
        transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetChild(i).GetChild(transform.GetChild(i).childCount/2).position.x * 5, transform.GetChild(i).GetChild(transform.GetChild(i).childCount/2).position.y * 5);
        transform.GetChild(i).gameObject.GetComponent<SegmentBehavior>().DestroySegmentOnPerfectHit(transform.GetChild(i).GetChild(0));
        i--;
      }
    }
    RemoveAllColors(perfectMaterial);
    Debug.Log("Perfect Over");
    perfect = false;
  }

  private void RemoveAllColors(Material perfectMaterial) {
    // Remove drops only the first match, so the index steps back and rechecks the same slot until
    // every copy of the material is gone.
    for (int i = 0; i < currentColors.Count; i++) {
      if (currentColors[i] == perfectMaterial) {
        currentColors.Remove(perfectMaterial); 
        i--;
      }
    }
  }

  private void CircleCreation() {
    CalculateAmountOfSegments();
    circlePartsInSegment = new int[segmentsCount];
    int partFirstAvailableIndex = 0;
    int countOfRemainingParts = circleParts.Length;
    for (int i = 0; i < circlePartsInSegment.Length; i++) {
      segments.Add(Instantiate(segmentPrefab, transform));
      if (i < circlePartsInSegment.Length - 1) {
        // Each segment except the last takes from minCirclePartInSegment up to just under an even
        // share of the parts left, since the integer Random.Range excludes its top. The last
        // segment takes whatever remains. Example: with 12 parts, 3 segments and a minimum of 3,
        // the first gets Range(3, 4) = 3, the second Range(3, 9 / 2 = 4) = 3, and the last the
        // other 6.
        circlePartsInSegment[i] = Random.Range(minCirclePartInSegment, countOfRemainingParts / (circlePartsInSegment.Length - i));
        countOfRemainingParts -= circlePartsInSegment[i];
        var lastPartIndex = partFirstAvailableIndex + circlePartsInSegment[i] - 1;
        for(int y = partFirstAvailableIndex; y <= lastPartIndex; y++) {
          // Parts are assigned in array order, so each segment receives a run of consecutive
          // parts.
          circleParts[partFirstAvailableIndex].transform.parent = segments[i].transform;
          circleParts[partFirstAvailableIndex].GetComponent<SegmentPartBehavior>().SetSegment(segments[i].GetComponent<SegmentBehavior>());
          partFirstAvailableIndex++;
        }
      }
      else {
        circlePartsInSegment[i] = circleParts.Length - partFirstAvailableIndex;
        for (int x = partFirstAvailableIndex; x < circleParts.Length; x++) {
          circleParts[partFirstAvailableIndex].transform.parent = segments[i].transform;
          circleParts[partFirstAvailableIndex].GetComponent<SegmentPartBehavior>().SetSegment(segments[i].GetComponent<SegmentBehavior>());
          partFirstAvailableIndex++;
        }
      }
      segments[i].GetComponent<SegmentBehavior>().ChooseColor();
      SegmentCreated();
    }
    // The integer Random.Range gives a whole-degree turn from 0 to 359.
    int rotateValue = Random.Range(0, 360);
    transform.Rotate(new Vector3(0, 0, rotateValue));
  }

  private void CalculateAmountOfSegments() {
    if (!isItBossCircle) {
      // Outside a boss circle the count is Stage / 2 plus 2 to 4, capped at maxSegmentsAmount. For
      // example, stage 5 gives 2 + 2..4 = 4..6. A boss circle always uses the maximum.
      segmentsCount = gameplayControl.Stage / 2 + Random.Range(1, 4) + 1;
      if (segmentsCount > maxSegmentsAmount) {
        segmentsCount = maxSegmentsAmount;
      }
    }
    else {
      segmentsCount = maxSegmentsAmount;
    }
  }

  public void AddToColor(Material color) {
    currentColors.Add(color);
  }

  public List<Material> GetColors() {
    return currentColors;
  }

  public void RemoveColor(Material color) {
    currentColors.Remove(color);
  }

  public void SegmentOnPosition() {
    segmentsOnPosition++;
    // GameplayControl.CircleCreated is called once the number of segments in position reaches
    // segmentsCount.
    if (segmentsOnPosition >= segmentsCount) {
      gameplayControl.CircleCreated();
    }
  }
  
  private void SegmentCreated() {
    segmentsCreated++;
    // This fires after the last segment in CircleCreation has chosen its colour, so all colours
    // are known before bonuses are placed.
    if (segmentsCreated == segmentsCount) {
      FindSameColors();
    }
  }

  private void FindSameColors() {
    // groupedIndexes lets each child join at most one group. For colours A, B, A, A, the pass from
    // child 0 forms {0, 2, 3}, and the pass from child 2 finds 3 already taken and forms nothing.
    List<int> groupedIndexes = new List<int>();
    for (int i = 0; i < transform.childCount-1; i++) {

      List<int> sameColorSegmentsIndex = new List<int>();
      for (int y = i + 1; y < transform.childCount; y++) {
        
        if (transform.GetChild(i).GetComponent<SegmentBehavior>().GetSegmentColor() ==
            transform.GetChild(y).GetComponent<SegmentBehavior>().GetSegmentColor()) {
          if (!groupedIndexes.Contains(i)) {
            sameColorSegmentsIndex.Add(i);
            groupedIndexes.Add(i);
            
          }
          if (!groupedIndexes.Contains(y)) {
            sameColorSegmentsIndex.Add(y);
            groupedIndexes.Add(y);
          }
        }
      }
  
      if (sameColorSegmentsIndex.Count > 0) {
        // Boss circles get no bonus. Every other group gets exactly one bonus, on a random member.
        if (!isItBossCircle) {
          CreatePerfectOrMushroom(sameColorSegmentsIndex);
        }
      }
    }
  }

  private void CreatePerfectOrMushroom(List<int> currentSameColorSegments) {
    // Random.value above 0.6 means a perfect, so roughly four groups in ten get a perfect and the
    // rest a mushroom.
    if (UnityEngine.Random.value > perfectOrMushroomChance) {
      CreatePerfectAt(currentSameColorSegments);
    }
    else {
      CreateMushroomAt(currentSameColorSegments);
    }
  }

  private void CreatePerfectAt(List<int> segmentIndex) {
    int rng = Random.Range(0, segmentIndex.Count);
    transform.GetChild(segmentIndex[rng]).GetComponent<SegmentBehavior>().CreatePerfect();
  }
  
  private void CreateMushroomAt(List<int> segmentIndex) {
    int rng = Random.Range(0, segmentIndex.Count);
    transform.GetChild(segmentIndex[rng]).GetComponent<SegmentBehavior>().CreateMushroom();
  }

  public int GetSegmentCount() {
    return segmentsCount;
  }

  public int GetSegmentsCreated() {
    return segmentsCreated;
  }

  public void DestroyCircle() {
    // The object lives one more second, while GameplayControl is told at once.
    Destroy(gameObject, 1f);
    gameplayControl.CircleDestoyed();
  }
}
