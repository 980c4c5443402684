// The host's scene list: a builder for each scene name, as the engine's build settings would hold.
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        /// <summary>The levels that the host builds as pterodactyl levels; the others are dinosaur levels.</summary>
        public static readonly int[] PterLevels = { 4, 8, 12, 16, 20, 24, 28 };

        public static void Register()
        {
            Engine.RegisterScene("Intro", MenuScene.BuildIntro);
            Engine.RegisterScene("Menu", MenuScene.Build);
            for (int n = 1; n <= 30; n++)
            {
                int level = n;
                if (System.Array.IndexOf(PterLevels, level) >= 0)
                {
                    Engine.RegisterScene(level.ToString(CultureInfo.InvariantCulture), () => PterLevel.Build(level));
                }
                else
                {
                    Engine.RegisterScene(level.ToString(CultureInfo.InvariantCulture), () => DinoLevel.Build(level));
                }
            }
        }
    }
}
