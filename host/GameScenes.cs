/*
 * Builds the Preloader and Gameplay scenes in code. Register hands each builder to Engine under
 * its scene name. BuildGameplay makes the live objects first: camera, audio, background, flash,
 * ring mover, borders, menu and game UI. It then builds the prefabs for the ball, rings, segment,
 * boss and pop-ups, and hands them all to GameplayControl in one last chain of Set calls. The
 * static fields keep the buttons and screens that Taps checks. They are only filled once
 * BuildGameplay has run, and a rebuild overwrites them. Make is the shared helper that creates
 * each object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scene data that Unity would load: the Preloader and Gameplay scenes, their prefabs and the
    /// serialized values of every script. Art is blank and clips are silent.
    /// </summary>
    public static class GameScenes
    {
        /// <summary>
        /// Distance of each ring part from the ring's centre, in the ring's local units.
        /// </summary>
        private const float RingRadius = 2f;
        /// <summary>
        /// With 24 parts, neighbours sit 360 / 24 = 15 degrees apart.
        /// </summary>
        private const int RingParts = 24;

        // The scene's buttons and screens that Taps needs to know about.
        public static GameObject blocker, pauseScreen, deathScreen, rateUs, comingSoonPrefab;
        /// <summary>
        /// Keys are the names Taps looks up. BuildMenu adds sound, present, shop, facebook and
        /// rate; BuildGameUI adds pause, resume, restart and "rate us". Entries are written through
        /// the indexer, so building the scene again replaces them instead of throwing on a
        /// duplicate key.
        /// </summary>
        public static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
        // The progress points' fills for the current stage and a complete one, also read by the printout.
        public static readonly Color CurrentStageColor = new Color(1, 1, 0), StageCompleteColor = new Color(0, 1, 0);

        /// <summary>
        /// The names must match the ones Program passes to SceneManager.LoadScene and compares with
        /// Engine.activeScene.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Preloader", BuildPreloader);
            Engine.RegisterScene("Gameplay", BuildGameplay);
        }

        private static void BuildPreloader()
        {
            // Program runs frames while this scene is active and only starts taking commands once
            // Gameplay is the active scene.
            GameObject preloader = Make("Loading", null);
            preloader.AddComponent<Text>().text = "...";
            preloader.AddComponent<StartPreloader>();
        }

        private static void BuildGameplay()
        {
            // One blank sprite is shared by the flash, the progress points and every ring part.
            Sprite blank = Sprite.Create("Blank", new Vector2(1, 1));
            // These four materials become GameplayControl's colorMaterials. Their names are what
            // the printout shows for the ball and the segments.
            var colors = new List<Material>
            {
                new Material("Red", new Color(1, 0, 0)), new Material("Green", new Color(0, 1, 0)),
                new Material("Blue", new Color(0, 0, 1)), new Material("Yellow", new Color(1, 1, 0))
            };

            GameObject gameplay = Make("Gameplay", null);
            GameplayControl control = gameplay.AddComponent<GameplayControl>();

            GameObject camera = Make("Main Camera", null);
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            Animator camAnimator = camera.AddComponent<Animator>();
            // One second into MoveCam, the clip calls SpawnProgressBar.
            camAnimator.AddClip("MoveCam", Event(1f, "SpawnProgressBar"));
            camera.AddComponent<CameraBehavior>().Set("gameplayControl", control);

            GameObject sound = Make("Audio", null);
            sound.AddComponent<AudioSource>();
            AudioPlayer audioPlayer = sound.AddComponent<AudioPlayer>();
            // Each name is both the clip's name and the AudioPlayer field it is stored in.
            foreach (string clip in new[] { "pushBall", "ballCreation", "ballDeath", "perfectHit", "tap", "segmentHit", "circleDestroyed", "stagePassing", "bossCreation", "bossFree", "mushroomCollected" })
            {
                // 4410 mono samples at 44100 Hz give a 0.1 s clip.
                audioPlayer.Set(clip, AudioClip.Create(clip, 4410, 1, 44100, false));
            }

            GameObject backgroundObject = Make("Background", null);
            // Describe prints the name of the background sprite on screen, so these names
            // ("Background 1" to "Background 3") appear in the output.
            BackgroundBehavior background = backgroundObject.AddComponent<BackgroundBehavior>()
                .Set("gameplayControl", control).Set("_renderer", backgroundObject.AddComponent<SpriteRenderer>())
                .Set("backgrounds", Enumerable.Range(1, 3).Select(i => Sprite.Create("Background " + i, new Vector2(10, 18))).ToArray());

            GameObject flash = Make("Flash", null);
            // The flash starts fully transparent and inactive. Describe, through FindObjectOfType,
            // reports "Flash" only while it is active.
            flash.AddComponent<FlashBehavior>().Set("_renderer", Renderer(flash, blank, null)).Set("lerpedColor", new Color(1, 1, 1, 0));
            flash.SetActive(false);

            GameObject mover = Make("Ring mover", null);
            RotationMovePattern pattern = mover.AddComponent<RotationMovePattern>();
            // The single rotation pattern is both the only entry in the list and the test pattern.
            mover.AddComponent<CircleMoveController>().Set("patternList", new List<IMovePattern> { pattern }).Set("testPattern", pattern);

            // Each direction places one trigger border. For (1, 0) the border sits at (3.1, 0)
            // with a tall 1 by 12 box. For (0, 1) it sits at (0, 5) with a wide 8 by 1 box.
            foreach (Vector2 side in new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
            {
                GameObject border = Make("Border", null, side.x * 3.1f, side.y * 5f);
                BoxCollider2D box = border.AddComponent<BoxCollider2D>();
                box.size = side.x != 0 ? new Vector2(1, 12) : new Vector2(8, 1);
                box.isTrigger = true;
                border.AddComponent<Border>();
            }

            // The menu is built first because the game UI keeps a reference to its object.
            MenuUI menu = BuildMenu(control);
            UI gameUI = BuildGameUI(control, menu.gameObject, blank);

            // The same three boss sprites fill both the sad and the happy lists below.
            Sprite[] bossSprites = Enumerable.Range(1, 3).Select(i => Sprite.Create("Boss " + i, new Vector2(1, 1))).ToArray();
            // The mushroom and perfect prefabs are children-to-be of ring parts; the segment
            // prefab keeps references to both.
            GameObject mushroom = Trigger("Mushroom");
            mushroom.AddComponent<MushroomBehavior>();
            GameObject perfect = Trigger("Perfect");
            perfect.AddComponent<PerfectBehavior>().Set("flyingPerfectPrefab", FlyingText<FlyingPerfectAnimator>("Perfect text", "PERFECT", 0.05f));
            GameObject segment = Engine.Prefab("Segment");
            segment.AddComponent<SegmentBehavior>().Set("myRb", Body(segment, RigidbodyType2D.Kinematic))
                .Set("perfectPrefab", perfect).Set("mushroomPrefab", mushroom).Set("tunePositionSpeed", 12f).Set("waitForSecondsForTune", 0f);

            GameObject boss = Engine.Prefab("Boss");
            Animator bossAnimator = boss.AddComponent<Animator>();
            // SetHappy fires at 0.5 s and DestroyBoss at 2 s into BossFreeTrigger.
            bossAnimator.AddClip("BossFreeTrigger", Event(0.5f, "SetHappy"), Event(2f, "DestroyBoss"));
            boss.AddComponent<BossBehavior>().Set("sadCharacters", bossSprites.ToList()).Set("happyCharacters", bossSprites.ToList())
                .Set("myAnimator", bossAnimator).Set("spriteRenderer", Renderer(boss, bossSprites[0], null))
                .Set("sizeIncreaser", new Vector3(0.0625f, 0.0625f, 0.0625f)).Set("mushroomPrefab", mushroom.GetComponent<MushroomBehavior>())
                .Set("bossFreeParticlePrefab", Effect("Boss free"));

            // Wired last, once every prefab and scene object it refers to exists.
            control.Set("gameUI", gameUI).Set("menuUI", menu).Set("camAnimator", camAnimator)
                .Set("ballPrefab", Ball(Effect("Push"), Effect("Death boom"), Effect("Ball created")))
                .Set("ballMoveToPoint", OrbitPoint()).Set("flyingScorePrefab", FlyingScore())
                .Set("wholeCirclePrefab", Ring("Ring", false, segment, blank)).Set("bossCirclePrefab", Ring("Boss ring", true, segment, blank))
                .Set("bossPrefab", boss).Set("colorMaterials", colors).Set("background", background).Set("flash", flash);
        }

        /// <summary>
        /// Returns the menu's MenuUI after creating its labels, buttons, gift prefab and blocker
        /// under one "Menu" object, which stays active at start.
        /// </summary>
        private static MenuUI BuildMenu(GameplayControl control)
        {
            GameObject menuObject = Make("Menu", null);
            // Two labels both named "Sound"; UpdateInfo shows exactly one of them, depending on
            // the sound volume.
            GameObject soundOn = Label("Sound", menuObject.transform, "on").gameObject;
            GameObject soundOff = Label("Sound", menuObject.transform, "off").gameObject;
            GameObject playButtonPrefab = Engine.Prefab("Play button");
            playButtonPrefab.AddComponent<PlayButton>();
            GameObject gift = Engine.Prefab("Gift");
            gift.AddComponent<Image>();
            gift.AddComponent<GiftImageAnimator>();
            Animator giftAnimator = gift.AddComponent<Animator>();
            // Named as the default clip. The gift's StopMoving and DestroyGift events fire at 0.5
            // s and 1.5 s into it.
            giftAnimator.AddClip("Gift", Event(0.5f, "StopMoving"), Event(1.5f, "DestroyGift"));
            giftAnimator.defaultClip = "Gift";
            // Plain objects with no components. Taps decides whether they can be tapped by
            // checking that they are active and not covered.
            foreach (string button in new[] { "sound", "present", "shop", "facebook", "rate" })
            {
                buttons[button] = Make(button + " button", menuObject.transform);
            }
            // Taps instantiates this under the menu on each shop tap.
            comingSoonPrefab = Engine.Prefab("Coming soon");
            comingSoonPrefab.AddComponent<Text>().text = "Coming soon";
            comingSoonPrefab.AddComponent<ComingSoonText>().Set("sizeChangerPerFrame", new Vector3(0.125f, 0.125f, 0)).Set("moveSpeed", 0.01f);
            // Starts hidden. MenuUI.CannotTap and CanTap toggle it, and Taps treats it as a cover
            // over every menu button.
            blocker = Make("Blocker", menuObject.transform);
            blocker.AddComponent<Image>();
            blocker.SetActive(false);
            return menuObject.AddComponent<MenuUI>().Set("gameplayControl", control)
                .Set("bestScoreText", Label("Best score", menuObject.transform, "")).Set("moneyText", Label("Money", menuObject.transform, ""))
                .Set("soundOn", soundOn).Set("soundOff", soundOff).Set("presentReady", Label("Present", menuObject.transform, "ready").gameObject)
                .Set("presentTimeLeftText", Label("Present in", menuObject.transform, "")).Set("blocker", blocker)
                .Set("playButton", Make("Play button", menuObject.transform).AddComponent<PlayButton>())
                .Set("playButtonPrefab", playButtonPrefab.GetComponent<PlayButton>()).Set("giftImagePrefab", gift.GetComponent<GiftImageAnimator>());
        }

        /// <summary>
        /// Returns the in-game UI with its push area, pause, death, record and rate screens,
        /// progress bar prefab and pop-up texts. The UI object starts hidden.
        /// </summary>
        private static UI BuildGameUI(GameplayControl control, GameObject menu, Sprite blank)
        {
            GameObject uiObject = Make("Game UI", null);
            Transform ui = uiObject.transform;
            Make("Push area", ui).AddComponent<PushBallButton>().Set("gameplayControl", control);
            buttons["pause"] = Make("Pause button", ui);
            pauseScreen = Label("Pause", ui, "paused").gameObject;
            // The resume button is a child of the pause screen, so it counts as on screen only
            // while that screen is shown. The same holds for restart under the death screen and
            // the rate button under rateUs.
            buttons["resume"] = Make("Resume button", pauseScreen.transform);
            deathScreen = Label("Game over", ui, "restart?").gameObject;
            deathScreen.AddComponent<DeathScreen>().Set("imageComponent", deathScreen.AddComponent<Image>())
                .Set("firstColor", new Color(1, 1, 1, 1)).Set("secondColor", new Color(1, 0, 0, 0.5f)).Set("thirdColor", new Color(0, 0, 0, 0.5f));
            buttons["restart"] = Make("Restart button", deathScreen.transform);
            GameObject newRecord = Make("New record", ui);
            rateUs = Label("Rate us", ui, "enjoying the game? rate").gameObject;
            buttons["rate us"] = Make("Rate button", rateUs.transform);
            // Every overlay screen starts hidden.
            foreach (GameObject screen in new[] { pauseScreen, deathScreen, newRecord, rateUs })
            {
                screen.SetActive(false);
            }

            GameObject progressBar = Engine.Prefab("Progress bar");
            var points = new List<ProgressPointBehavior>();
            // Five points spaced half a unit apart, centred on the bar: i = 0..4 gives x = -1,
            // -0.5, 0, 0.5, 1.
            for (int i = 0; i < 5; i++)
            {
                GameObject point = Make("Point " + (i + 1), progressBar.transform, i * 0.5f - 1f, 0);
                // Describe compares each point's renderer colour against the two stage colours, so
                // those fields must keep using the shared constants.
                points.Add(point.AddComponent<ProgressPointBehavior>().Set("_renderer", Renderer(point, blank, new Material("Point", Color.white)))
                    .Set("_strokeRenderer", Renderer(Make("Stroke", point.transform), blank, null)).Set("offset", new Vector3(0, 1, 0))
                    .Set("offsetDivider", 8).Set("colorCurrentStage", CurrentStageColor).Set("colorStageComplete", StageCompleteColor)
                    .Set("colorPointDisappear", new Color(1, 1, 1, 0)).Set("trembleOffset", new Vector3(0.25f, 0, 0))
                    .Set("trembleOffsetDecreaser", new Vector3(0.125f, 0, 0)).Set("trembleSpeed", 0.05f));
            }
            // UI gets this prefab along with a spawn point at (0, 4) under the UI.
            progressBar.AddComponent<ProgressBar>().Set("progressPoints", points);

            // Stage, score and money each get a Text and its TextPopUp on the same object,
            // returned through the out parameter.
            UI gameUI = uiObject.AddComponent<UI>().Set("gameplayControl", control).Set("menuUI", menu).Set("pauseScreen", pauseScreen)
                .Set("deathScreen", deathScreen).Set("newRecord", newRecord).Set("newRecordScore", Label("New record", newRecord.transform, ""))
                .Set("rateUs", rateUs).Set("progressBarSpawnPoint", Make("Progress bar spawn point", ui, 0, 4)).Set("stageText", "")
                .Set("stageTextOnScreen", PopUpText("Stage", ui, out TextPopUp stagePopUp)).Set("stageTextPopUp", stagePopUp)
                .Set("scoreTextOnScreen", PopUpText("Score", ui, out TextPopUp scorePopUp)).Set("scoreTextPopUp", scorePopUp)
                .Set("moneyAmount", PopUpText("Money", ui, out TextPopUp moneyPopUp)).Set("moneyTextPopUp", moneyPopUp)
                .Set("progressBarPrefab", progressBar);
            // Hidden at start, so only the menu is visible when Gameplay first loads.
            uiObject.SetActive(false);
            return gameUI;
        }

        /// <summary>
        /// The ball prefab with a 0.15 radius collider, a short fading trail, a dynamic body and
        /// four child particle systems.
        /// </summary>
        private static GameObject Ball(GameObject push, GameObject deathBoom, GameObject created)
        {
            GameObject ball = Engine.Prefab("Ball");
            CircleCollider2D collider = ball.AddComponent<CircleCollider2D>();
            collider.radius = 0.15f;
            TrailRenderer trail = ball.AddComponent<TrailRenderer>();
            trail.time = 0.1f;
            trail.startWidth = 0.1f;
            trail.endWidth = 0.05f;
            trail.startColor = new Color(1, 1, 1, 0.5f);
            BallBehavior behavior = ball.AddComponent<BallBehavior>().Set("moveSpeedPerFrame", 0.1f).Set("pushMult", 8f)
                .Set("myRb", Body(ball, RigidbodyType2D.Dynamic)).Set("sprite", ball.AddComponent<SpriteRenderer>()).Set("trail", trail)
                .Set("pushParticle", push).Set("_transform", ball.transform).Set("deathBoomPrefab", deathBoom)
                .Set("ballCreatedParticle", created).Set("_collider", collider);
            // Each child object is named after the field it fills.
            foreach (string field in new[] { "particleComponent", "particleAuraComponent", "secondStageParticle", "secondStageParticleTrail" })
            {
                behavior.Set(field, Make(field, ball.transform).AddComponent<ParticleSystem>());
            }
            return ball;
        }

        /// <summary>
        /// The point the ball moves to, driven by BallMovePattern with the values set here.
        /// </summary>
        private static GameObject OrbitPoint()
        {
            GameObject point = Engine.Prefab("Orbit point");
            point.AddComponent<BallMovePattern>().Set("moveSpeed", 2f).Set("moveWidth", 1f).Set("moveHeight", 1f).Set("moveSpeedPerFrame", 0.1f);
            return point;
        }

        /// <summary>A ring of parts on a circle, each turned so that its local up points outward.</summary>
        private static GameObject Ring(string name, bool boss, GameObject segment, Sprite blank)
        {
            // One hit and one perfect effect prefab are shared by every part of this ring.
            GameObject ring = Engine.Prefab(name);
            GameObject hitBoom = Effect("Hit boom"), perfectBoom = Effect("Perfect boom");
            var parts = new GameObject[RingParts];
            for (int i = 0; i < RingParts; i++)
            {
                // Example: part 6 has angle 90, so it sits at (0, 2) with rotation 0, and its
                // local up points straight out from the centre.
                float angle = 360f * i / RingParts;
                parts[i] = Make("Part " + i, ring.transform, RingRadius * Mathf.Cos(angle * Mathf.Deg2Rad), RingRadius * Mathf.Sin(angle * Mathf.Deg2Rad));
                parts[i].transform.localRotation = Quaternion.Euler(0, 0, angle - 90);
                Renderer(parts[i], blank, null);
                CircleCollider2D collider = parts[i].AddComponent<CircleCollider2D>();
                collider.radius = 0.3f;
                // Part colliders start disabled; code outside this builder must enable them.
                collider.enabled = false;
                parts[i].AddComponent<SegmentPartBehavior>().Set("hitBoom", hitBoom).Set("perfectBoom", perfectBoom)
                    .Set("_rigidbody", Body(parts[i], RigidbodyType2D.Kinematic));
            }
            // The segments list starts empty and is filled at run time.
            ring.AddComponent<CircleBehavior>().Set("segments", new List<GameObject>()).Set("segmentPrefab", segment)
                .Set("circleParts", parts).Set("isItBossCircle", boss);
            // Only the boss ring gets BossCircleBehavior. Its renderer list follows the same order
            // as parts, because each renderer was added above.
            if (boss)
            {
                ring.AddComponent<BossCircleBehavior>()
                    .Set("segmentPartSprites", Enumerable.Range(1, 3).Select(i => Sprite.Create("Boss part " + i, new Vector2(1, 1))).ToList())
                    .Set("mySegmentParts", parts.Select(p => p.GetComponent<SpriteRenderer>()).ToList());
            }
            return ring;
        }

        /// <summary>
        /// The score label is a child of the flying object, not on the root itself.
        /// </summary>
        private static GameObject FlyingScore()
        {
            GameObject score = Engine.Prefab("Flying score");
            Text text = Label("Flying score", score.transform, "");
            score.AddComponent<FlyingScoreAnimator>().Set("myText", text).Set("eraseColor", new Color(1, 1, 1, 0));
            return score;
        }

        /// <summary>
        /// Unlike FlyingScore, this label sits on the root. T must derive from FlyingScoreAnimator
        /// so the same field names apply.
        /// </summary>
        private static GameObject FlyingText<T>(string name, string text, float speed) where T : FlyingScoreAnimator
        {
            GameObject flying = Engine.Prefab(name);
            Text label = flying.AddComponent<Text>();
            label.text = text;
            flying.AddComponent<T>().Set("myText", label).Set("flyingSpeed", speed).Set("eraseColor", new Color(1, 1, 1, 0));
            return flying;
        }

        /// <summary>A perfect or a mushroom: a small trigger just inside its part.</summary>
        private static GameObject Trigger(string name)
        {
            // Ring builds parts with local up pointing outward, so a negative local y places this
            // 0.35 toward the ring's centre.
            GameObject prefab = Engine.Prefab(name);
            prefab.transform.localPosition = new Vector3(0, -0.35f, 0);
            CircleCollider2D trigger = prefab.AddComponent<CircleCollider2D>();
            // Same radius as the ball's collider. isTrigger lets OnTriggerEnter2D fire without
            // physically blocking the ball.
            trigger.radius = 0.15f;
            trigger.isTrigger = true;
            return prefab;
        }

        /// <summary>
        /// A prefab holding only an empty ParticleSystem, used for pushes, deaths, creation, hits
        /// and the boss's release.
        /// </summary>
        private static GameObject Effect(string name)
        {
            GameObject effect = Engine.Prefab(name);
            effect.AddComponent<ParticleSystem>();
            return effect;
        }

        /// <summary>
        /// The TextPopUp goes on the label's own object, and the caller gets both.
        /// </summary>
        private static Text PopUpText(string name, Transform parent, out TextPopUp popUp)
        {
            Text text = Label(name, parent, "");
            popUp = text.gameObject.AddComponent<TextPopUp>().Set("maxTextScale", 0.5f).Set("textDecreaser", 0.05f);
            return text;
        }

        private static Text Label(string name, Transform parent, string text)
        {
            Text label = Make(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// A null material is allowed. Describe reads the ball's sharedMaterial with ?. for that
        /// reason.
        /// </summary>
        private static SpriteRenderer Renderer(GameObject gameObject, Sprite sprite, Material material)
        {
            SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            renderer.sharedMaterial = material;
            return renderer;
        }

        private static Rigidbody2D Body(GameObject gameObject, RigidbodyType2D type)
        {
            Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
            body.bodyType = type;
            return body;
        }

        /// <summary>
        /// Builds an animation event that calls the named method at the given time in seconds.
        /// </summary>
        private static AnimationEvent Event(float time, string functionName) => new AnimationEvent { time = time, functionName = functionName };

        /// <summary>
        /// x and y are set after parenting, so they are local to the parent. With a null parent the
        /// object stays at the root.
        /// </summary>
        private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            gameObject.transform.localPosition = new Vector3(x, y, 0);
            return gameObject;
        }
    }
}
