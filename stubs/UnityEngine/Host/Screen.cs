// Stands in for the Unity engine: UnityEngine.Screen, a fixed size (GAME_SCREEN_WIDTH/GAME_SCREEN_HEIGHT, default 1280x720).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int Size(string variable, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(variable), out int v) && v > 0 ? v : fallback;

        public static int width => Size("GAME_SCREEN_WIDTH", 1280);
        public static int height => Size("GAME_SCREEN_HEIGHT", 720);
        public static float dpi => 160f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
