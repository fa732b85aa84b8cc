/*
 * Runs the game in a console. Main registers the scenes, loads the Preloader and runs frames until
 * Gameplay is active, blocking until then. It then reads one command per line until end of input
 * or "quit". "wait N" runs N frames. A known tap goes through Taps and is followed by one frame. A
 * command that cannot run gets a message. After every line, even a failed one, Describe prints the
 * scene as text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Starts the game as Unity would: loads the Preloader, runs the frames, takes one typed command a
    /// line and prints the screen as text after each.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Prefs are kept in prefs.json, so saved values such as the present timer carry over
            // between runs.
            PlayerPrefs.UseFile("prefs.json");
            GameScenes.Register();
            SceneManager.LoadScene("Preloader");
            while (Engine.activeScene != "Gameplay")
            {
                Engine.Frame();
            }
            Console.WriteLine("Commands: " + string.Join(", ", Taps.Commands) + ", wait N (frames of 1/60 s), quit");
            Console.WriteLine(Describe());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "wait")
                {
                    // A missing or non-numeric count runs one frame. For example, "wait 30" runs
                    // 30 frames, half a second at 1/60 s each.
                    Engine.Run(words.Length > 1 && int.TryParse(words[1], out int frames) ? frames : 1);
                }
                else if (Taps.Tap(words[0]))
                {
                    // One frame after the tap lets its effects appear in the printout that
                    // follows.
                    Engine.Frame();
                }
                else
                {
                    // A known command whose button is hidden or covered gets a different message
                    // from an unknown word.
                    Console.WriteLine(Taps.Commands.Contains(words[0]) ? $"No {words[0]} button on screen now." : $"Unknown command: {words[0]}");
                }
                Console.WriteLine(Describe());
            }
        }

        /// <summary>The screen as text: each shown text by its object's name, then the stage bar, the ball and the ring.</summary>
        public static string Describe()
        {
            string texts = string.Join(" | ", Object.FindObjectsOfType<Text>().Reverse().Select(t => t.name + ": " + t.text));
            string screen = $"[{Time.time:F2} s] {texts}";
            BackgroundBehavior background = Object.FindObjectOfType<BackgroundBehavior>();
            if (background)
            {
                screen += $"\n  Background: {background.GetComponent<SpriteRenderer>().sprite.name}";
            }
            screen += Object.FindObjectOfType<FlashBehavior>() ? " | Flash" : "";
            screen += Object.FindObjectOfType<BossBehavior>() ? " | Boss" : "";
            ProgressBar bar = Object.FindObjectOfType<ProgressBar>();
            if (bar)
            {
                // Colours are compared by their text form. A point filled with StageCompleteColor
                // prints "done", CurrentStageColor prints "now", and anything else prints "-".
                string[] points = bar.transform.Cast<Transform>().Select(point => point.GetComponent<SpriteRenderer>().color.ToString()).Select(fill =>
                    fill == GameScenes.StageCompleteColor.ToString() ? "done" : fill == GameScenes.CurrentStageColor.ToString() ? "now" : "-").ToArray();
                screen += $"\n  Bar: {string.Join(", ", points)} (boss)";
            }
            BallBehavior ball = Object.FindObjectOfType<BallBehavior>();
            if (ball)
            {
                screen += $"\n  Ball: {ball.GetComponent<SpriteRenderer>().sharedMaterial?.name} at {Angle(ball.transform)}°";
            }
            CircleBehavior ring = Object.FindObjectOfType<CircleBehavior>();
            if (ring)
            {
                screen += "\n  Ring:";
                // Ring parts are also children of the ring but have no SegmentBehavior, so they
                // are skipped here.
                foreach (Transform segment in ring.transform)
                {
                    SegmentBehavior behavior = segment.GetComponent<SegmentBehavior>();
                    if (!behavior)
                    {
                        continue;
                    }
                    // The range runs from the angle of the segment's first child to that of its
                    // last.
                    screen += $" {behavior.GetSegmentColor()?.name} {Angle(segment.GetChild(0))}-{Angle(segment.GetChild(segment.childCount - 1))}°";
                    // Perfects and mushrooms are found one level down, as children of the
                    // segment's children.
                    screen += string.Concat(segment.Cast<Transform>().SelectMany(part => part.Cast<Transform>()).Select(item =>
                        item.GetComponent<PerfectBehavior>() ? $" +perfect at {Angle(item)}°" : item.GetComponent<MushroomBehavior>() ? $" +mushroom at {Angle(item)}°" : ""));
                    screen += behavior.CanBeTouched() ? "," : " (coming),";
                }
            }
            // Each segment entry ends with a comma; only the last one is trimmed.
            return screen.TrimEnd(',');
        }

        /// <summary>
        /// World-space angle from the origin in whole degrees, wrapped into 0 to 359. For example,
        /// a transform at (0, -2) gives -90, which becomes 270.
        /// </summary>
        private static int Angle(Transform transform) =>
            (int)Mathf.Repeat(Mathf.Atan2(transform.position.y, transform.position.x) * Mathf.Rad2Deg, 360f);
    }
}
