using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives one coloured segment of a circle. ChooseColor is the entry point: it picks a colour,
/// registers it with the parent CircleBehavior, places the segment at a random offset and starts
/// sliding it into place. Only after the slide ends does CanBeTouched return true and the part
/// colliders switch on. When a part is hit, DestroySegment or DestroySegmentOnPerfectHit adds the
/// score, may destroy the circle, then detaches the segment and flings it and its parts with
/// physics for two seconds before destruction.
/// </summary>
public class SegmentBehavior : MonoBehaviour
{
    [SerializeField] private Material segmentColor;

    [SerializeField] private Rigidbody2D myRb;

    private Collider _collider;

    [SerializeField] private GameObject perfectPrefab;
    private GameObject myPerfect;

    [SerializeField] private GameObject mushroomPrefab;
    private GameObject myMushroom;


    private CircleBehavior baseCircle;

    private bool canBeTouched = false;
    private bool isHitted = false;

    private List<Material> colorMaterials;


    [SerializeField] private float pushMult = 5f;
    [SerializeField] private float tunePositionSpeed = 0.1f;
    [SerializeField] private float waitForSecondsForTune = 0.1f;

    private GameplayControl gameplayControl;

    private void Awake()
    {
        gameplayControl = FindObjectOfType<GameplayControl>();
        // The segment has to be a child of an object carrying CircleBehavior, because baseCircle
        // is read from the parent.
        baseCircle = transform.parent.gameObject.GetComponent<CircleBehavior>();
    }


    private IEnumerator TunePosition()
    {
        // Loops until the local position is exactly zero. Each step moves at most
        // tunePositionSpeed * Time.deltaTime, then waits waitForSecondsForTune. Only after that
        // are the circle notified, touching allowed, part colliders enabled, and any perfect or
        // mushroom marker activated.
        while (transform.localPosition != Vector3.zero)
        {
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, transform.parent.position, (tunePositionSpeed * Time.deltaTime));
            yield return new WaitForSeconds(waitForSecondsForTune);
        }

        baseCircle.SegmentOnPosition();
        canBeTouched = true;

        ActivateSegmentParts();

        if (myPerfect)
        {
            myPerfect.GetComponent<PerfectBehavior>().CanBeTouched();
        }

        if(myMushroom)
        {
            myMushroom.GetComponent<MushroomBehavior>().CanBeTouched();
        }

        yield return 0;
    }

    private void ActivateSegmentParts()
    {
        foreach (Transform segmentPart in transform)
        {
            segmentPart.GetComponent<Collider2D>().enabled = true;
        }
    }

    public Material GetSegmentColor()
    {
        return segmentColor;
    }

    public void CreatePerfect()
    {
        // Random.Range with ints excludes the maximum, so every child index from 0 to childCount -
        // 1 can be chosen as the marker's parent part.
        int segmentPartNumber = Random.Range(0, transform.childCount);
        myPerfect = Instantiate(perfectPrefab, transform.GetChild(segmentPartNumber));
    }

    public void CreateMushroom()
    {
        int segmentPartNumber = Random.Range(0, transform.childCount);
        myMushroom = Instantiate(mushroomPrefab, transform.GetChild(segmentPartNumber));
    }

    public bool CanBeTouched()
    {
        return canBeTouched;
    }

    public bool IsHitted()
    {
        return isHitted;
    }

    public void SegmentHitted()
    {
        isHitted = true;
    }

    public void ChooseColor()
    {
        // A new list is built so that the removals below do not touch the list GameplayControl
        // returns.
        colorMaterials = new List<Material>(gameplayControl.GetColorMaterials());
        // When a ball exists, the segment takes the ball's material and then calls
        // BallExistsFlagUsed, skipping the random pick.
        if (gameplayControl.GetBallExists())
        {
            
            segmentColor = FindObjectOfType<BallBehavior>().GetComponent<SpriteRenderer>().sharedMaterial;
            gameplayControl.BallExistsFlagUsed();
        }
        else
        {
            // Removing the circle's last listed colour keeps this segment different from it. For
            // the final segment, the first colour is removed too. For example, with red, green,
            // blue and yellow available, circle colours [red, blue] and this being the last
            // segment, blue and red are dropped and green or yellow is picked.
            List<Material> circleColors = baseCircle.GetColors();
            if(circleColors.Count > 0)
            {
                colorMaterials.Remove(circleColors[circleColors.Count - 1]);
            }
            if(baseCircle.GetSegmentsCreated() == baseCircle.GetSegmentCount() - 1)
            {
                colorMaterials.Remove(circleColors[0]);
            }
            int materialIndex = Random.Range(0, colorMaterials.Count);
            segmentColor = colorMaterials[materialIndex];
        }
        // All parts share this one material, which SegmentPartBehavior compares by reference
        // against the ball's material.
        foreach (Transform segmentPart in transform)
        {
            segmentPart.GetComponent<SpriteRenderer>().sharedMaterial = segmentColor;
        }
        baseCircle.AddToColor(segmentColor);
        TunePositionStart();
    }

    private void TunePositionStart()
    {
        float x, y;
        CalculateCoords(out x, out y);
        transform.localPosition = new Vector2(x, y);
        StartCoroutine(TunePosition());
    }

    private static void CalculateCoords(out float x,out float y)
    {
        // Random.Range on ints excludes the maximum, so each axis gets a whole number in 5..9 or
        // -10..-6, placing the start in one of four diagonal quadrants around the parent.
        if (Random.value > 0.5)
        {
            //правая сторона
            x = Random.Range(5, 10);
        }
        else
        {
            //левая сторона
            x = Random.Range(-10, -5);
        }

        if (Random.value > 0.5)
        {
            y = Random.Range(5, 10);
        }
        else
        {
            y = Random.Range(-10, -5);
        }
    }

    public void DestroySegment(Transform segmentPart)
    {
        gameplayControl.IncreasePerfectMultAndAddScore(segmentPart);
        // Runs before the segment is removed, while it is still a child, so a child count of one
        // means it is the circle's only remaining segment.
        DestroyCircleIfSegmentIsLast();
        RemoveSegment(segmentPart);
    }

    public void DestroySegmentOnPerfectHit(Transform segmentPart)
    {
        gameplayControl.IncreasePerfectMultAndAddScore(segmentPart);
        DestroyCircleIfSegmentIsLast();
        RemoveSegmentOnPerfectHit(segmentPart);
    }

    private void RemoveSegment(Transform segmentPart)
    {
        // Detaching lowers the circle's child count at once, while the object itself is destroyed
        // two seconds later after flying out. Every part gets the hit part's position times
        // pushMult; a part at (1, -2) with pushMult 5 gives (5, -10).
        Destroy(gameObject,2);
        transform.parent = null;

        // Switching to Dynamic lets physics move the segment with the velocity set below.
        myRb.bodyType = RigidbodyType2D.Dynamic;

        myRb.velocity = new Vector2(segmentPart.position.x * pushMult,segmentPart.position.y * pushMult);
        baseCircle.RemoveColor(segmentColor);

        foreach (Transform segmentParts in transform)
        {
            segmentParts.GetComponent<Collider2D>().enabled = false;
            Rigidbody2D segmentPartRigidBody = segmentParts.GetComponent<Rigidbody2D>();
            segmentPartRigidBody.velocity = new Vector2(segmentPart.position.x * pushMult, segmentPart.position.y * pushMult);
        }
    }

    /// <summary>
    /// Same as RemoveSegment, except each part is flung by its own position times pushMult, so the
    /// parts scatter in different directions.
    /// </summary>
    public void RemoveSegmentOnPerfectHit(Transform segmentPart)
    {
        Destroy(gameObject, 2);
        transform.parent = null;

        myRb.bodyType = RigidbodyType2D.Dynamic;

        myRb.velocity = new Vector2(segmentPart.position.x * pushMult, segmentPart.position.y * pushMult);
        baseCircle.RemoveColor(segmentColor);

        foreach (Transform segmentParts in transform)
        {
            segmentParts.GetComponent<Collider2D>().enabled = false;
            Rigidbody2D segmentPartRigidBody = segmentParts.GetComponent<Rigidbody2D>();
            segmentPartRigidBody.velocity = new Vector2(segmentParts.position.x * pushMult, segmentParts.position.y * pushMult);
        }
    }

    private void DestroyCircleIfSegmentIsLast()
    {
        if(transform.parent.childCount <= 1)
        {
            baseCircle.DestroyCircle();
        }
    }

}
