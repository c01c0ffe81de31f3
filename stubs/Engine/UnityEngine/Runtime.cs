// Stand-in for Unity's runtime services: Debug (prints to standard output), Application (the
// data folder is FISH_DATA or a folder under the user's home; streaming assets are the
// repository's StreamingAssets/), Screen, Input and UnityException.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        private static string dataPath;
        private static string assetsPath;

        /// <summary>Raised when the player quits, for the host to stop running frames.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        /// <summary>There is no browser: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>Frames a second the game asks for; -1 (Unity's default) is the platform's own rate.</summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("FISH_DATA");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fish");
                    }
                    Directory.CreateDirectory(path);
                    dataPath = path;
                }
                return dataPath;
            }
        }

        /// <summary>The StreamingAssets folder of the repository this runs from.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                if (assetsPath == null)
                {
                    assetsPath = FindUp(Environment.CurrentDirectory) ?? FindUp(AppContext.BaseDirectory) ?? Path.GetFullPath("StreamingAssets");
                }
                return assetsPath;
            }
        }

        private static string FindUp(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "StreamingAssets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }

        /// <summary>The whole screen: the stand-in has no notch.</summary>
        public static Rect safeArea
        {
            get { return new Rect(0, 0, width, height); }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    /// <summary>The quality level the game chose; nothing is drawn, so it changes nothing else.</summary>
    public static class QualitySettings
    {
        public static int level { get; private set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }

    public static class Shader
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown,
    }

    /// <summary>Input as the host's taps give it; the stand-in device lies landscape.</summary>
    public static class Input
    {
        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.LandscapeLeft; }
        }

        private static readonly Dictionary<KeyCode, int> keyDownFrames = new Dictionary<KeyCode, int>();
        private static bool held;
        private static int downFrame = -1;
        private static int upFrame = -1;

        /// <summary>The pointer in screen pixels, origin bottom-left.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Not Unity's: what a finger or the left mouse button does, for a host or test. The pointer
        /// moves to position now; a press or release shows from the next frame.
        /// </summary>
        public static void SetMouse(bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (pressed != held)
            {
                held = pressed;
                if (pressed)
                {
                    downFrame = Time.frameCount + 1;
                }
                else
                {
                    upFrame = Time.frameCount + 1;
                }
            }
        }

        /// <summary>Not Unity's: a key press (as the Android back button gives Escape), shown from the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keyDownFrames[key] = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDownFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && downFrame == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upFrame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && (held ? Time.frameCount >= downFrame : Time.frameCount < upFrame);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
