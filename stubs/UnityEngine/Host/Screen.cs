// Stands in for the Unity engine: UnityEngine.Screen, a fixed size (GAME_SCREEN_WIDTH/GAME_SCREEN_HEIGHT, default 1280x720).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int Size(string variable, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(variable), out int v) && v > 0 ? v : fallback;

        public static int width => Size("GAME_SCREEN_WIDTH", 1280);
        public static int height => Size("GAME_SCREEN_HEIGHT", 720);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }
}
