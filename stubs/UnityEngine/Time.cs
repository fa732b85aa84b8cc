// Stand-in for the Unity engine: frame time and the waits a coroutine can yield.
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds of this frame; in fixed steps and the coroutines they resume, the fixed step.</summary>
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float fixedUnscaledDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)Engine.scaledTime;
    }

    public class YieldInstruction
    {
    }

    /// <summary>Waits that many seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits that many seconds of real time, whatever the time scale.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>Waits until the next physics step has run.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal int frame, fixedStep;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
