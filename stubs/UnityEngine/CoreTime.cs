// Stand-in for the Unity engine: Time (a game clock of 1/60 s frames). Not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double timeD, unscaledD, fixedTimeD;
        internal static bool inFixed;
        static float delta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        /// <summary>
        /// Before the first frame this gives 0, and after it always exactly 1/60 s; Unity measures
        /// the real time the frame took.
        /// </summary>
        public static float unscaledDeltaTime { get { return frameCount == 0 ? 0f : Step; } }
        public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            delta = Step * timeScale;
            timeD += delta;
            unscaledD += Step;
        }
        internal static void Reset()
        {
            timeD = unscaledD = fixedTimeD = 0;
            delta = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
        }
    }
}
