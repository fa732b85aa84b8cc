/*
 * Drives the player's ball: it follows a separate moving target point, is flung outward by
 * PushBall, takes its colour from the colours left on the circle, and grows or fades its trail and
 * aura particles with the perfect multiplier. A push stops the ball following the target and
 * reverses the target's orbit. The next collision resumes following and, after
 * checkCollisionTimer, judges the hits reported through CorrectHit and UncorrectHit in that
 * window: it either picks a new colour or destroys the ball. UpdateVisuals sets the visuals for a
 * multiplier and starts a coroutine that steps them back down to the base trail values captured in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallBehavior : MonoBehaviour {
  [SerializeField]
  private float moveSpeedPerFrame;
  [SerializeField]
  private float checkCollisionTimer = 0.1f;
  [SerializeField]
  private float pushMult = 1f;
  [SerializeField]
  private int perfectTrailMultipliyer = 5;
  [SerializeField]
  private int secondSetagePerfectMultipliyer = 10;
  [SerializeField]
  private int perfectTrailDivider = 5;
  [SerializeField]
  private float perfectAuraConstantSize = 0.8f;
  [SerializeField]
  private float perfectAuraConstantMaxSize = 1.2f;
  [SerializeField]
  private int perfectTrailMaxRateOverTime = 150;

  [SerializeField]
  private Rigidbody2D myRb;
  [SerializeField]
  private SpriteRenderer sprite;
  [SerializeField]
  private TrailRenderer trail;
  [SerializeField]
  private ParticleSystem particleComponent;
  [SerializeField]
  private ParticleSystem particleAuraComponent;
  [SerializeField]
  private ParticleSystem secondStageParticle;
  [SerializeField]
  private ParticleSystem secondStageParticleTrail;
  [SerializeField]
  private GameObject pushParticle;
  [SerializeField]
  private Transform _transform;
  [SerializeField]
  private GameObject deathBoomPrefab;
  [SerializeField]
  private GameObject ballCreatedParticle;
  [SerializeField]
  private Collider2D _collider;

  /// <summary>
  /// The particle main modules are cached in Awake. Writing startColor or startSize to these
  /// structs changes the particle systems they came from.
  /// </summary>
  private ParticleSystem.MainModule particleAuraModule;
  private ParticleSystem.MainModule particleModule;
  private ParticleSystem.MainModule secondStageParticleModule;
  private ParticleSystem.MainModule secondStageParticleTrailModule;

  private BallMovePattern moveToPoint;
  private GameplayControl gameplayControl;
  private CircleBehavior currentCircle;
  
  private float currentMoveSpeedPerFrame;
  private float timeCounter;

  private bool canMove = true;
  
  // true for right move, false for left
  private bool moveRight = true;
  private bool move;

  private int pushBorder = 10;

  /* Perfect score visuals */
  // This is to save trail params in awake, to not get it from trail every time we need it
  private float baseTrailStartWidth;
  private float baseTrailEndWidth;
  private float baseTrailLength;
  private float baseTrailColorAlpha;
  // This for max trail param level
  private float maxTrailLength = 0.5f;
  private float maxTrailWidth = 0.3f;
  private float maxTrailColorAlpha = 1f;
  // Perfect multiplier at which max trail param level is reached
  private float maxTrailPerfectMultIncreaser = 15f;

  /// <summary>
  /// Set by CorrectHit and UncorrectHit during the check window and read, then cleared, by
  /// CheckCollisionsRightness.
  /// </summary>
  private bool correctHit; 
  private bool uncorrectHit;

  private void Awake() {
    particleAuraModule = particleAuraComponent.main;
    particleModule = particleComponent.main;
    secondStageParticleModule = secondStageParticle.main;
    secondStageParticleTrailModule = secondStageParticleTrail.main;
    // These base trail values are what CaclulateTrailParams grows from, and a multiplier of zero
    // restores them.
    baseTrailLength = trail.time;
    baseTrailStartWidth = trail.startWidth;
    baseTrailEndWidth = trail.endWidth;
    baseTrailColorAlpha = trail.startColor.a;
    Instantiate(ballCreatedParticle, transform.position, Quaternion.identity);
  }

  void Start() {
    // Each lookup takes the first object of that type in the scene, so a GameplayControl, a
    // CircleBehavior and a BallMovePattern must exist when the ball starts.
    gameplayControl = FindObjectOfType<GameplayControl>();
    currentCircle = FindObjectOfType<CircleBehavior>();
    moveToPoint = FindObjectOfType<BallMovePattern>();
    PickColor();
    // Following starts at once, so a new ball heads toward the target point from its first frame.
    Move();
  }

  void Update() {
    CircularMovement();
  }

  public void PushBall() {
    // While the ball is deactivated a push is ignored entirely, with no sound, particle or
    // velocity change.
    if (canMove) {
      AudioPlayer.PushBall();
      GameObject currentParticle = Instantiate(pushParticle, transform.position, Quaternion.identity);
      ParticleSystem.MainModule pushParticleMain = currentParticle.GetComponent<ParticleSystem>().main;
      pushParticleMain.startColor = sprite.sharedMaterial.color;
      // The push points from the world origin toward the ball, so the ball is thrown outward. Each
      // axis is clamped to plus or minus pushBorder before normalising, and the result is scaled
      // to pushMult. Example: a ball at (3, 4) gets velocity (0.6, 0.8) times pushMult.
      float multX = Mathf.Clamp(transform.position.x, -pushBorder, pushBorder);
      float multY = Mathf.Clamp(transform.position.y, -pushBorder, pushBorder);
      myRb.velocity = new Vector2(multX, multY).normalized * pushMult;
      // Reversing the target's orbit and stopping the follow leaves the ball moving only by
      // physics until its next collision.
      ReverseDirection();
      StopMove();
    }
  }

  private void OnCollisionEnter2D(Collision2D collision) {
    // The IsInvoking guard makes several contacts within one checkCollisionTimer window count as a
    // single check, so every hit reported in that window is judged together.
    if (!IsInvoking("CheckCollisionsRightness")) {
      Move();
      Invoke("CheckCollisionsRightness", checkCollisionTimer);
    }
  }

  public void CorrectHit() {
    correctHit = true; 
  }

  public void UncorrectHit() {
    uncorrectHit = true; 
  }

  private void CheckCollisionsRightness() {
    // A wrong hit on its own destroys the ball. A wrong hit together with a right one, or no wrong
    // hit at all, clears both flags and picks a fresh colour.
    if (uncorrectHit) {
      if (correctHit) {
        correctHit = false;
        uncorrectHit = false;
        PickColor();
      }
      else {
        KillBall();
      }
    }
    else {
      correctHit = false;
      uncorrectHit = false;
      PickColor();
    }
  }

  private void KillBall() {
    // The explosion is spawned at the serialized _transform's position, and removing the ball is
    // left to GameplayControl.KillBall.
    Instantiate(deathBoomPrefab, _transform.position, Quaternion.identity);
    gameplayControl.KillBall();
  }

  public void ActivateBall() {
    canMove = true;
  }

  public void DeactivateBall() {
    canMove = false;
  }

  public void PickColor() {
    // GetColors returns the circle's own list, so the ball can only take a colour still present on
    // the circle. The integer Random.Range excludes its upper bound, giving an index from 0 to
    // Count - 1. With an empty list the ball keeps its current material.
    List<Material> colors = FindObjectOfType<CircleBehavior>().GetColors();
    if (colors.Count > 0) {
      int choice = UnityEngine.Random.Range(0, colors.Count);
      sprite.material = colors[choice];
      trail.material = colors[choice];
      SetColor(colors, choice);
    } else {
      colors.Clear();
    }
  }

  private void SetColor(List<Material> colors, int choice) {
    ParticleSystem.ColorOverLifetimeModule colorOverLifetime = particleComponent.colorOverLifetime;
    ParticleSystem.ColorOverLifetimeModule auraColorOverLifetime = particleAuraComponent.colorOverLifetime;
    ParticleSystem.TrailModule trails = secondStageParticle.trails;
    ParticleSystem.TrailModule trails1 = secondStageParticleTrail.trails;
    Gradient gradient = new Gradient();
    Gradient gradientAura = new Gradient();
    Gradient gColorOverLifetime = new Gradient();
    // lightened is the chosen colour moved 30 percent of the way toward white, and it is used for
    // the trail particles.
    Color lightened = Color.Lerp(colors[choice].color, Color.white, 0.3f);
    gradient.SetKeys(
      new[] {
        new GradientColorKey(lightened, 0.0f),
        new GradientColorKey(lightened, 1.0f)
      },
      new[] {
        new GradientAlphaKey(1.0f, 0.0f),
        new GradientAlphaKey(0.0f, 1.0f)
      }
    );
    gradientAura.SetKeys(
      new[] {
        new GradientColorKey(colors[choice].color, 0.0f),
        new GradientColorKey(colors[choice].color, 1.0f)
      },
      new[] {
        new GradientAlphaKey(1.0f, 0.0f),
        new GradientAlphaKey(0.0f, 1.0f)
      }
    );
    // This gradient keeps the chosen colour up to 0.5 of the lifetime and switches to white by
    // 0.51, while alpha fades from 1 to 0 across the whole life.
    gColorOverLifetime.SetKeys(
      new[] {
        new GradientColorKey(colors[choice].color, 0.5f),
        new GradientColorKey(Color.white, 0.51f)
      },
      new[] {
        new GradientAlphaKey(1.0f, 0.0f),
        new GradientAlphaKey(0.0f, 1.0f)
      }
    );
    // Clearing the aura and then emitting three particles shows the new colour at once, instead of
    // waiting for the old aura particles to die.
    particleAuraComponent.Clear();
    colorOverLifetime.color = gradient;
    auraColorOverLifetime.color = gradientAura;
    trails.colorOverTrail = colors[choice].color;
    trails.colorOverLifetime = gColorOverLifetime;
    trails1.colorOverTrail = colors[choice].color;
    trails1.colorOverLifetime = gColorOverLifetime;
    particleModule.startColor = lightened;
    particleAuraModule.startColor = colors[choice].color;
    particleAuraComponent.Emit(3);
  }

  private void ReverseDirection() {
    moveToPoint.ReverseDirection();
  }

  private void Move() {
    move = true;
    moveToPoint.Move();
  }

  private void StopMove() {
    move = false;
    moveToPoint.StopMove();
  }

  private void CircularMovement() {
    if (move) {
      transform.position = Vector3.MoveTowards(transform.position, moveToPoint.transform.position, moveSpeedPerFrame);
    }
  }

  /* Visual effects vor Perfect */
  public void UpdateVisuals(int perfectMult) {
    // Any running decreaser is stopped first, so only one coroutine at a time writes these
    // visuals.
    StopVisualDecreaser();
    CaclulateTrailParams(perfectMult);

    // With the default fields the aura size is 0.8 + perfectMult / 5, capped at 1.2, and the cap
    // is reached from a multiplier of 2. Once capped, the second-stage emission rate is
    // (perfectMult - 10) * 10, so a multiplier of 12 gives 20 per second. Below the cap that
    // emission is set to zero.
    float perfectAuraConstant = perfectAuraConstantSize + (float)perfectMult / perfectTrailDivider;
    
    if (perfectAuraConstant >= perfectAuraConstantMaxSize) {
      perfectAuraConstant = perfectAuraConstantMaxSize;
      ParticleSystem.EmissionModule secondStageParticleEmission = secondStageParticle.emission;
      secondStageParticleEmission.rateOverTime = (perfectMult - 10) * secondSetagePerfectMultipliyer;
    }
    else {
      ParticleSystem.EmissionModule secondStageParticleEmission = secondStageParticle.emission;
      secondStageParticleEmission.rateOverTime = 0f;
    }
    
    ParticleSystem.MinMaxCurve perfectAuraMinMaxCurve = new ParticleSystem.MinMaxCurve(perfectAuraConstant);
    particleAuraModule.startSize = perfectAuraMinMaxCurve;
    
    // A multiplier of zero leaves the visuals at the values just set and starts no decay.
    if (perfectMult > 0) {
      StartVisualDecreaser(perfectMult);
    }
  }

  private void CaclulateTrailParams(float perfectMult) {
    // trailGrowingMult is how far the trail moves from its base toward its maximum, clamped to
    // 0..1. With the default 15, a multiplier of 6 gives 0.4, and 15 or more gives the full
    // maximum. Each parameter becomes base plus that share of (maximum minus base).
    float trailGrowingMult = Mathf.Clamp(perfectMult / maxTrailPerfectMultIncreaser, 0, 1f);
    
    // Trail color
    float currentTrailMaxColorAlpha = trailGrowingMult * (maxTrailColorAlpha - baseTrailColorAlpha);
    // The trail start colour is reset to white, and only its alpha is interpolated.
    trail.startColor = new Color(1, 1, 1, currentTrailMaxColorAlpha + baseTrailColorAlpha);

    // Trail Widths
    float currentTrailMaxWidth = trailGrowingMult * (maxTrailWidth - baseTrailStartWidth);
    trail.startWidth = currentTrailMaxWidth + baseTrailStartWidth;
    currentTrailMaxWidth = trailGrowingMult * (maxTrailWidth - baseTrailEndWidth);
    // The end width gets only half of its growth toward maxTrailWidth.
    trail.endWidth = currentTrailMaxWidth / 2 + baseTrailEndWidth;

    // Trail Length
    float currentTrailMaxLength = trailGrowingMult * (maxTrailLength - baseTrailLength);
    trail.time = currentTrailMaxLength + baseTrailLength;
  }

  public void StartVisualDecreaser(int perfectMult) {
    StartCoroutine(VisualsDecreaser(perfectMult));
  }

  public void StopVisualDecreaser() {
    StopAllCoroutines();
  }
  
  /// <summary>
  /// Steps the visuals from perfectMult down to zero in constDivider equal decrements, each after
  /// perfectTimer / constDivider real seconds. The whole fade therefore takes about one perfect
  /// timer and ignores Time.timeScale. Example: perfectMult 5 with a 2 second timer waits 0.2 s per
  /// step and lowers the local multiplier by 0.5 each time.
  /// </summary>
  IEnumerator VisualsDecreaser(int perfectMult) {
    const int constDivider = 10;
    float localPerfectMult = perfectMult;
    float perfectTimer = gameplayControl.GetPerfectTimer();
    while (localPerfectMult > 0) {
      CaclulateTrailParams(localPerfectMult);
      yield return new WaitForSecondsRealtime(perfectTimer / constDivider);
      localPerfectMult -= (float)perfectMult / constDivider;
      float newStartSizeConstant = perfectAuraConstantSize + localPerfectMult / perfectTrailDivider;
      if (newStartSizeConstant >= perfectAuraConstantMaxSize) {
        newStartSizeConstant = perfectAuraConstantMaxSize;
        ParticleSystem.EmissionModule secondStageParticleEmission = secondStageParticle.emission;
        secondStageParticleEmission.rateOverTime = (localPerfectMult - 10) * secondSetagePerfectMultipliyer;
      }
      else {
        ParticleSystem.EmissionModule secondStageParticleEmission = secondStageParticle.emission;
        secondStageParticleEmission.rateOverTime = 0f;
      }
      ParticleSystem.MinMaxCurve perfectAuraMinMaxCurve = new ParticleSystem.MinMaxCurve(newStartSizeConstant);
      particleAuraModule.startSize = perfectAuraMinMaxCurve;

      // The trail particle emission is localPerfectMult * perfectTrailMultipliyer, capped at
      // perfectTrailMaxRateOverTime. With the defaults it reaches the cap of 150 at a multiplier
      // of 30.
      ParticleSystem.EmissionModule perfectTrailEmissionModule = particleComponent.emission;
      float newRateOverTime = localPerfectMult * perfectTrailMultipliyer;
      if (newRateOverTime > perfectTrailMaxRateOverTime) {
        newRateOverTime = perfectTrailMaxRateOverTime;
      }
      perfectTrailEmissionModule.rateOverTime = newRateOverTime;
    }
    // After the loop the trail returns to the base values captured in Awake.
    CaclulateTrailParams(0);
  }
}
