/*
 * Keeps one audio player alive across scene loads and lets any code play its sounds through static
 * methods, at the volume held by the gameplay control. Awake removes extra instances, copies the
 * inspector clips into static fields and caches the audio source, so every static method depends
 * on Awake having run first. PushBall reuses the cached source so the sound never overlaps itself.
 * The other sounds each play once through a temporary source at the main camera position.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    [SerializeField]
    public AudioClip
        pushBall,
        ballCreation,
        ballDeath,
        perfectHit,
        tap;
    /// <summary>
    /// These two clips are private but still set in the inspector, and the static methods are the
    /// only way to reach them.
    /// </summary>
    [SerializeField]
    AudioClip
        segmentHit,
        circleDestroyed;
    [SerializeField]
    public AudioClip
        stagePassing,
        bossCreation,
        bossFree,
        mushroomCollected;
    static GameplayControl gameplayControl;
    /// <summary>
    /// Static copies let callers play a sound without holding a reference to the surviving
    /// instance.
    /// </summary>
    static AudioClip
        staticPushBall,
        staticBallCreation,
        staticBallDeath,
        staticPerfectHit,
        staticTap,
        staticSegmentHit,
        staticCircleDestroyed,
        staticStagePassing,
        staticBossCreation,
        staticBossFree,
        staticMushroomCollected;
    static AudioSource _audio;


    void Awake()
    {
        // The count includes this instance, so more than one means a player already persists from
        // an earlier scene.
        bool duplicate = FindObjectsOfType<AudioPlayer>().Length > 1;
        // Destroy only takes effect at the end of the frame, so the rest of Awake still runs on
        // the duplicate.
        if (duplicate) Destroy(gameObject);
        else DontDestroyOnLoad(gameObject);

        // This runs before the duplicate check, so a duplicate that arrives with a newly loaded
        // scene refreshes the shared reference that the static methods read.
        gameplayControl = FindObjectOfType<GameplayControl>();
        // A duplicate leaves the persisting player's clips and source in place.
        if (duplicate) return;

        var player = GetComponent<AudioPlayer>();

        staticPushBall = player.pushBall;
        staticBallCreation = player.ballCreation;
        staticBallDeath = player.ballDeath;
        staticPerfectHit = player.perfectHit;
        staticTap = player.tap;
        staticSegmentHit = player.segmentHit;
        staticCircleDestroyed = player.circleDestroyed;
        staticStagePassing = player.stagePassing;
        staticBossCreation = player.bossCreation;
        staticBossFree = player.bossFree;
        staticMushroomCollected = player.mushroomCollected;        

        _audio = GetComponent<AudioSource>();

        // PushBall plays whatever clip the source holds, so this assignment is what gives PushBall
        // its sound.
        _audio.clip = staticPushBall;
    }

    public static void PushBall()
    {
        // If the clip is still playing, rapid pushes are skipped instead of restarting it.
        if (!_audio.isPlaying)
        {
            _audio.volume = gameplayControl.SoundVolume;

            _audio.Play();
        }
    }

    public static void MushroomCollected()
    {
        // PlayClipAtPoint creates a temporary source at the camera that removes itself when the
        // clip ends, so sounds can overlap.
        AudioSource.PlayClipAtPoint(staticMushroomCollected, Camera.main.transform.position, gameplayControl.SoundVolume);
    }

    public static void BallCreation()
    {
        AudioSource.PlayClipAtPoint(staticBallCreation, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void BallDeath()
    {
        AudioSource.PlayClipAtPoint(staticBallDeath, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void PerfectHit()
    {
        AudioSource.PlayClipAtPoint(staticPerfectHit, Camera.main.transform.position, gameplayControl.SoundVolume);
    }

    public static void Tap()
    {
        AudioSource.PlayClipAtPoint(staticTap, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void SegmentHit()
    {
        AudioSource.PlayClipAtPoint(staticSegmentHit, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void CircleDestroyed()
    {
        AudioSource.PlayClipAtPoint(staticCircleDestroyed, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void StagePassing()
    {
        AudioSource.PlayClipAtPoint(staticStagePassing, Camera.main.transform.position, gameplayControl.SoundVolume);
    }

    public static void BossCreation()
    {
        AudioSource.PlayClipAtPoint(staticBossCreation, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
    public static void BossFree()
    {
        AudioSource.PlayClipAtPoint(staticBossFree, Camera.main.transform.position, gameplayControl.SoundVolume);
    }
}
