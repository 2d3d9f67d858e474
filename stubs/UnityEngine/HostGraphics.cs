// Stands in for the phone's display: the screen buffer that cameras without a target texture draw into, the
// project's sorting layers (bottom first) and screenshots of the main camera's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public static List<string> SortingLayers = new List<string> { "Default" };

        private static RenderTexture screenBuffer;

        internal static RenderTexture ScreenBuffer
        {
            get
            {
                if ((object)screenBuffer == null || screenBuffer.width != Screen.width || screenBuffer.height != Screen.height)
                {
                    screenBuffer = new RenderTexture(Screen.width, Screen.height, 24);
                }
                return screenBuffer;
            }
        }

        // Draws the main camera's view into the screen buffer (black without a main camera).
        internal static RenderTexture RenderScreen()
        {
            RenderTexture screen = ScreenBuffer;
            Camera main = Camera.main;
            if (main != null)
            {
                main.Draw(screen);
            }
            else
            {
                Array.Fill(screen.pixels, new Color32(0, 0, 0, 255));
            }
            return screen;
        }

        public static Texture2D Screenshot()
        {
            RenderTexture screen = RenderScreen();
            Texture2D shot = new Texture2D(screen.width, screen.height, TextureFormat.RGBA32, false);
            Array.Copy(screen.pixels, shot.pixels, shot.pixels.Length);
            return shot;
        }
    }
}
