/*
 * Turns a typed command into the call its button would make, but only while that button is active
 * in the hierarchy and none of its covers is. Menu buttons are covered by the blocker. The push
 * and pause buttons are covered by the pause and death screens. Resume, restart and "rate us" have
 * no covers because they live on those screens. Each case joins OnScreen and Do with &&, so the
 * action runs only when the check passes. Because Do always returns true, the result tells whether
 * the tap was delivered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Delivers a typed command as the tap that its button gets, as Unity's event system would, and
    /// only while that button is on screen and nothing covers it.
    /// </summary>
    public static class Taps
    {
        /// <summary>
        /// Program also prints this list as help and uses it to tell a hidden button from an
        /// unknown command.
        /// </summary>
        public static readonly string[] Commands = { "play", "push", "pause", "resume", "restart", "sound", "present", "shop", "facebook", "rate" };

        /// <summary>False when the command's button is not on screen now.</summary>
        public static bool Tap(string command)
        {
            GameplayControl game = Object.FindObjectOfType<GameplayControl>();
            MenuUI menu = Object.FindObjectOfType<MenuUI>();
            UI gameUI = Object.FindObjectOfType<UI>();
            // Covers are read from GameScenes on every call, so they follow each screen's current
            // state.
            GameObject[] menuCover = { GameScenes.blocker };
            GameObject[] gameCover = { GameScenes.pauseScreen, GameScenes.deathScreen };
            switch (command)
            {
                case "play":
                    PlayButton play = Object.FindObjectOfType<PlayButton>();
                    // The null check comes first because FindObjectOfType may find no play button,
                    // for example right after one was tapped and removed itself.
                    return OnScreen(play ? play.gameObject : null, menuCover) && Do(() => play.OnPointerClick(new PointerEventData()));
                case "push":
                    PushBallButton push = Object.FindObjectOfType<PushBallButton>();
                    return OnScreen(push ? push.gameObject : null, gameCover) && Do(() => push.OnPointerDown(new PointerEventData()));
                case "pause":
                    return OnScreen(GameScenes.buttons["pause"], gameCover) && Do(gameUI.PauseButtonPressed);
                case "resume":
                    return OnScreen(GameScenes.buttons["resume"]) && Do(gameUI.PlayButtonPressed);
                case "restart":
                    return OnScreen(GameScenes.buttons["restart"]) && Do(gameUI.RestartButtonPressed);
                case "sound":
                    // UpdateInfo follows the switch so the on and off labels match the new volume.
                    return OnScreen(GameScenes.buttons["sound"], menuCover) && Do(() => { game.SwitchSound(); menu.UpdateInfo(); });
                case "present":
                    return OnScreen(GameScenes.buttons["present"], menuCover) && Do(menu.PresentButtonPressed);
                case "shop":
                    return OnScreen(GameScenes.buttons["shop"], menuCover)
                        && Do(() => { game.ShopButtonPressed(); Object.Instantiate(GameScenes.comingSoonPrefab, menu.transform); });
                case "facebook":
                    return OnScreen(GameScenes.buttons["facebook"], menuCover) && Do(game.Facebook);
                case "rate":
                    // Either the menu's rate button or the one on the "rate us" screen will do.
                    return (OnScreen(GameScenes.buttons["rate"], menuCover) || OnScreen(GameScenes.buttons["rate us"])) && Do(game.RateUs);
            }
            return false;
        }

        /// <summary>
        /// A missing button is never on screen. With no covers, All returns true.
        /// </summary>
        private static bool OnScreen(GameObject button, params GameObject[] covers) =>
            button && button.activeInHierarchy && covers.All(cover => !cover.activeInHierarchy);

        private static bool Do(System.Action tap)
        {
            tap();
            return true;
        }
    }
}
