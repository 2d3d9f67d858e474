// Test helper: starts the player's scene with a fresh data folder, the phone set to its defaults and the scripts'
// statics as a fresh process has them; keeps what the app printed; makes test pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static readonly string Root = Path.GetFullPath(typeof(Game).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Root").Value);
    static readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    static Dictionary<FieldInfo, object> statics;
    static readonly FieldInfo[] themeSwitches = typeof(SettingsTheme).GetFields(BindingFlags.NonPublic | BindingFlags.Static);

    public static string DataFolder { get; private set; }
    public static string Log { get { return output.ToString(); } }
    public static string Errors { get { return errors.ToString(); } }

    // The scripts' statics (and the SDK stand-ins') back to their values in a fresh process; theme switches too.
    static void ResetStatics()
    {
        if (statics == null)
        {
            IEnumerable<Type> types = typeof(Coloring).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes()
                .Where(t => t.Namespace != "UnityEngine" && t.Namespace != "UnityEngine.UI" && t.Namespace != "Vectrosity"));
            statics = types.Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
        }
        foreach (KeyValuePair<FieldInfo, object> s in statics)
        {
            s.Key.SetValue(null, Copy(s.Value));
        }
        SettingsIni.iniSettings = new IniSettings();
    }

    // A static list, dictionary or array is given back as a copy of its first value, so what one scene added is gone.
    static object Copy(object value)
    {
        return value is Array a ? a.Clone() : value is System.Collections.ICollection && value.GetType().IsGenericType
            ? Activator.CreateInstance(value.GetType(), value) : value;
    }

    // Flips one of SettingsTheme's private theme switches (tests only); Start resets them.
    public static void Theme(string name, object value)
    {
        ResetStaticsOnce();
        themeSwitches.First(f => f.Name == name).SetValue(null, value);
    }

    static bool themed;
    static void ResetStaticsOnce()
    {
        if (!themed)
        {
            ResetStatics();
            themed = true;
        }
    }

    // A fresh start: the phone's defaults, a new data folder (or the one given, for a restart), then frames.
    public static void Start(string resources = null, string dataFolder = null, Action phone = null)
    {
        Console.SetOut(output);
        Console.SetError(errors);
        output.GetStringBuilder().Clear();
        errors.GetStringBuilder().Clear();
        ResetStaticsOnce();
        themed = false;
        Screen.width = 720;
        Screen.height = 1280;
        Screen.dpi = 320;
        Application.systemLanguage = SystemLanguage.English;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        SystemInfo.systemMemorySize = 2048;
        Host.InstalledApps.Clear();
        Host.PermissionDenied = false;
        Host.WebHosts.Clear();
        Host.Prices.Clear();
        Host.PaidProducts.Clear();
        Host.ClickInterstitials = false;
        if (phone != null)
        {
            phone();
        }
        DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("coloring-").FullName;
        Driver.Load(DataFolder, resources ?? Path.Combine(Root, "Resources"));
        Driver.Frames(10);
    }

    // A restart of the app on the same data folder.
    public static void Restart(Action phone = null)
    {
        Start(Host.ResourcesFolder, DataFolder, phone);
    }

    // A resources folder whose coloring pages all hold two closed boxes (black, or the shade given) side by side on a transparent page
    // (size x size): the left box spans [size/8, 3size/8], the right one [5size/8, 7size/8], both in y [size/4, 3size/4].
    public static string PageWithBoxes(int size = 256, byte shade = 0)
    {
        string folder = Directory.CreateTempSubdirectory("coloring-res-").FullName;
        foreach (string file in Directory.GetFiles(Path.Combine(Root, "Resources"), "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(folder, Path.GetRelativePath(Path.Combine(Root, "Resources"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        Color32[] pixels = new Color32[size * size];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                bool line = false;
                foreach (int left in new[] { size / 8, 5 * size / 8 })
                {
                    bool inX = x >= left && x <= left + size / 4, inY = y >= size / 4 && y <= 3 * size / 4;
                    line |= (inX && (Math.Abs(y - size / 4) < 3 || Math.Abs(y - 3 * size / 4) < 3))
                        || (inY && (Math.Abs(x - left) < 3 || Math.Abs(x - left - size / 4) < 3));
                }
                pixels[y * size + x] = line ? new Color32(shade, shade, shade, 255) : new Color32(255, 255, 255, 0);
            }
        }
        Texture2D page = new Texture2D(size, size, TextureFormat.RGBA32, false);
        page.SetPixels32(pixels);
        byte[] png = page.EncodeToPNG();
        foreach (string file in Directory.GetFiles(Path.Combine(folder, "ColoringPages"), "*.bytes", SearchOption.AllDirectories))
        {
            File.WriteAllBytes(file, png);
        }
        return folder;
    }

    // The colour at a screen pixel as the camera shows it now.
    public static Color32 Pixel(int x, int y)
    {
        Texture2D shot = Host.Screenshot();
        return shot.GetPixels32()[y * shot.width + x];
    }
}
