/*
 * Static helpers for reading the graphics device, converting and generating colors, and changing
 * quality level and screen resolution. The device-type queries turn Unity's
 * SystemInfo.graphicsDeviceType into local enums and store the first result other than None in
 * static fields, so later calls skip the lookup. GPU listing runs an external tool next to the
 * executable and parses its output lines. If that fails, it returns the current device name marked
 * active. The quality and resolution setters apply the change through Unity and then raise the
 * matching static event. The color helpers are pure functions, and GetDistinctiveColorHSV is built
 * on Array1DTo3D and HSVToRGB.
 */
using UnityEngine;
using UnityEngine.Rendering;

using NordaVan.TCore.TUtilities.TTypes;
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class GraphicsHelper
    {
        /// <summary>
        /// One GPU entry parsed from the detection tool's output. GraphicsDeviceInfo fills only
        /// _sDescription and _bActive, so _sVideoProcessor stays null.
        /// </summary>
        public class GraphicsHelperGraphicDeviceInfo
        {
            public string _sDescription;
            public string _sVideoProcessor;
            public bool _bActive;
        }

        /// <summary>
        /// Coarse API family, found by substring match in GraphicsDeviceTypeGeneral. None also
        /// means "not cached yet".
        /// </summary>
        public enum EGraphicsDeviceTypeGeneral
        { None, Direct3D, OpenGL, Metal, Vulkan }

        /// <summary>
        /// Specific API. GraphicsDeviceType's switch never produces Direct3D9 or OpenGL2, and any
        /// Unity type it does not list comes back as None.
        /// </summary>
        public enum EGraphicsDeviceType
        {
            None, Direct3D9, Direct3D11, Direct3D12, OpenGL2, OpenGLCore, OpenGLES2, OpenGLES3, Metal, Vulkan
        }

        public enum EGraphicsDeviceVendor
        { Unknown, Intel, AMD, NVidia }

        /// <summary>
        /// Raised by SetQualityLevel with a null sender and the level Unity reports after the
        /// change.
        /// </summary>
        public static event DelegatesBasicTypes.DelegateIntArgument __onQualityLevelChanged;
        /// <summary>
        /// Raised only by the three-argument SetResolution, which every other SetResolution
        /// overload ends up calling.
        /// </summary>
        public static event DelegatesBasicTypes.DelegateResolutionExtendedArgument __onResolutionChanged;

        /// <summary>
        /// Both caches use None as "not computed", so a device whose type maps to None is looked up
        /// again on every call.
        /// </summary>
        private static EGraphicsDeviceTypeGeneral __graphicsDeviceTypeGeneralCache;
        private static EGraphicsDeviceType __graphicsDeviceTypeCache;

        /// <summary>
        /// Runs once before the first scene loads and logs the device details for diagnostics.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void GraphicsDevicePrint ()
        {
            Debug.Log ("[GraphicsHelper.GraphicsDevicePrint]\n"
                + " graphicsDeviceName: " + SystemInfo.graphicsDeviceName + "\n"
                + " graphicsDeviceType: " + SystemInfo.graphicsDeviceType.ToString () + "\n"
                + " graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion + "\n"
                + " graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor + "\n"
                + " graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID.ToString ()
            );
        }

        public static string GraphicsDeviceName ()
        {
            return SystemInfo.graphicsDeviceName;
        }

        public static EGraphicsDeviceVendor GraphicsDeviceVendor ()
        {
            string graphicsDeviceName = GraphicsDeviceName ();
            return GraphicsDeviceVendor (graphicsDeviceName);
        }

        /// <summary>
        /// Case-insensitive substring match, tested in the order Intel, AMD, NVidia, and the first
        /// hit wins. For example, "NVIDIA GeForce" lowercases to contain "nvidia" and gives NVidia.
        /// Null or no match gives Unknown.
        /// </summary>
        public static EGraphicsDeviceVendor GraphicsDeviceVendor (string graphicsDeviceName)
        {
            if (graphicsDeviceName == null)
            {
                return EGraphicsDeviceVendor.Unknown;
            }

            graphicsDeviceName = graphicsDeviceName.ToLower ();
            if (graphicsDeviceName.Contains ("intel"))
            {
                return EGraphicsDeviceVendor.Intel;
            }
            if (graphicsDeviceName.Contains ("amd"))
            {
                return EGraphicsDeviceVendor.AMD;
            }
            if (graphicsDeviceName.Contains ("nvidia"))
            {
                return EGraphicsDeviceVendor.NVidia;
            }

            // No found
            return EGraphicsDeviceVendor.Unknown;
        }

        public static EGraphicsDeviceTypeGeneral GraphicsDeviceTypeGeneral ()
        {
            // A cached value other than None is returned directly.
            if (__graphicsDeviceTypeGeneralCache != EGraphicsDeviceTypeGeneral.None)
            {
                return __graphicsDeviceTypeGeneralCache;
            }

            // Matches on the enum's name text. For example, Direct3D11 becomes "direct3d11" and
            // matches "direct3d", and OpenGLES3 becomes "opengles3", which contains "opengl".
            string graphicsDeviceType = SystemInfo.graphicsDeviceType.ToString ().ToLower ();
            EGraphicsDeviceTypeGeneral result = EGraphicsDeviceTypeGeneral.None;
            if (graphicsDeviceType.Contains ("direct3d"))
            {
                result = EGraphicsDeviceTypeGeneral.Direct3D;
            }
            else if (graphicsDeviceType.Contains ("opengl"))
            {
                result = EGraphicsDeviceTypeGeneral.OpenGL;
            }
            else if (graphicsDeviceType.Contains ("metal"))
            {
                result = EGraphicsDeviceTypeGeneral.Metal;
            }
            else if (graphicsDeviceType.Contains ("vulkan"))
            {
                result = EGraphicsDeviceTypeGeneral.Vulkan;
            }

            __graphicsDeviceTypeGeneralCache = result;
            return result;
        }

        public static EGraphicsDeviceType GraphicsDeviceType ()
        {
            if (__graphicsDeviceTypeCache != EGraphicsDeviceType.None)
            {
                return __graphicsDeviceTypeCache;
            }

            UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType = SystemInfo.graphicsDeviceType;
            EGraphicsDeviceType result = EGraphicsDeviceType.None;
            // Types not listed leave result at None, which is then stored but still counts as
            // uncached.
            switch (graphicsDeviceType)
            {
                case UnityEngine.Rendering.GraphicsDeviceType.Direct3D11:
                    result = EGraphicsDeviceType.Direct3D11;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.Direct3D12:
                    result = EGraphicsDeviceType.Direct3D12;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2:
                    result = EGraphicsDeviceType.OpenGLES2;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
                    result = EGraphicsDeviceType.OpenGLES3;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.OpenGLCore:
                    result = EGraphicsDeviceType.OpenGLCore;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.Metal:
                    result = EGraphicsDeviceType.Metal;
                    break;
                case UnityEngine.Rendering.GraphicsDeviceType.Vulkan:
                    result = EGraphicsDeviceType.Vulkan;
                    break;
            }

            __graphicsDeviceTypeCache = result;
            return result;
        }

        /// <summary>
        /// Each line is expected to start with a three-character marker. "[x]" marks the active
        /// device, and Substring(3) strips the marker but keeps the following space. For example,
        /// "[x] GPU A" gives description " GPU A" with active true. Returns null when there are no
        /// lines.
        /// </summary>
        public static GraphicsHelperGraphicDeviceInfo[] GraphicsDeviceInfo ()
        {
            string[] strings = GraphicsDeviceInfoStrings ();
            if (strings == null || strings.Length == 0)
            {
                return null;
            }

            GraphicsHelperGraphicDeviceInfo[] result = new GraphicsHelperGraphicDeviceInfo[strings.Length];
            for (int i = 0; i < strings.Length; i++)
            {
                string str = strings[i];
                GraphicsHelperGraphicDeviceInfo gdi = new GraphicsHelperGraphicDeviceInfo ();
                // GraphicsDeviceInfoStrings keeps only lines longer than four characters, so
                // Substring(3) always has characters to take.
                gdi._sDescription = str.Substring (3);
                gdi._bActive = str.StartsWith ("[x]");
                result[i] = gdi;
            }

            return result;
        }

        /// <summary>
        /// Starts Tools/DetectGPUs.exe, with the path resolved from the executable folder and no
        /// window, captures its standard output, and returns the non-trivial lines.
        /// </summary>
        public static string[] GraphicsDeviceInfoStrings ()
        {
            System.Diagnostics.Process processGraphicsDetect = new System.Diagnostics.Process ();
            processGraphicsDetect.EnableRaisingEvents = false;
            processGraphicsDetect.StartInfo.FileName = TFileIO.FileIOHelper.GetExecuteableFolderPath ("Tools/DetectGPUs.exe");
            processGraphicsDetect.StartInfo.CreateNoWindow = true;
            processGraphicsDetect.StartInfo.UseShellExecute = false;
            processGraphicsDetect.StartInfo.RedirectStandardOutput = true;
            processGraphicsDetect.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

            string outputString = null;
            try
            {
                processGraphicsDetect.Start ();
                // Standard output is read to the end before WaitForExit, so the child cannot block
                // on a full output pipe while this side waits.
                outputString = processGraphicsDetect.StandardOutput.ReadToEnd ();
                processGraphicsDetect.WaitForExit ();
            }
            catch (System.Exception ex)
            {
                // Any failure to start the tool or read from it falls back to one entry for the
                // current device, marked "[x] " like the tool's own output.
                Debug.LogWarning ("Exception: "+ ex.Message);
                return new string[] { "[x] " + SystemInfo.graphicsDeviceName };
            }

            // Empty output uses the same single-entry fallback.
            if (outputString == null || outputString.Length == 0)
            {
                return new string[] { "[x] " + SystemInfo.graphicsDeviceName };
            }

            // Splits on '\n' only, so with CRLF output each line keeps a trailing '\r'. Lines of
            // four characters or fewer, such as blank lines or a bare marker, are dropped.
            string[] splitted = outputString.Split ('\n');
            System.Collections.Generic.List<string> strings = new System.Collections.Generic.List<string> ();
            foreach (string str in splitted)
            {
                if (str.Length > 4)
                {
                    strings.Add (str);
                }
            }

            return strings.ToArray ();
        }

        public static bool GraphicsColorSpaceIsLinear ()
        {
            return QualitySettings.desiredColorSpace == ColorSpace.Linear;
        }

        public static bool GraphicsColorSpaceIsGamma ()
        {
            return QualitySettings.desiredColorSpace == ColorSpace.Gamma;
        }

        /// <summary>
        /// True for the Direct3D, Vulkan and Metal families, and false for OpenGL or None. The
        /// repeated calls are cheap once the type is cached.
        /// </summary>
        public static bool TextureCoordinateYIsFlipped ()
        {
            return GraphicsDeviceTypeGeneral () == EGraphicsDeviceTypeGeneral.Direct3D ||
                GraphicsDeviceTypeGeneral () == EGraphicsDeviceTypeGeneral.Vulkan ||
                GraphicsDeviceTypeGeneral () == EGraphicsDeviceTypeGeneral.Metal;
        }

        /// <summary>
        /// h is in degrees, and s and v are 0..1. Picks one of six 60° sectors, and h of 360 or
        /// more uses the first sector's layout. For example, h=90, s=1, v=1 gives chroma=1,
        /// x=1*(1-|1.5%2-1|)=0.5, m=0, so the result is (0.5, 1, 0).
        /// </summary>
        public static void HSVToRGB (float h, float s, float v, ref Color colorRGB)
        {
            float chroma = v * s;
            float x = chroma * (1 - Mathf.Abs ((h / 60.0f) % 2.0f - 1.0f));
            float m = v - chroma;

            // Every branch below overwrites this starting value.
            colorRGB = Color.white;
            if (h < 60)
            {
                colorRGB = new Color (chroma, x, 0);
            }
            else if (h < 120)
            {
                colorRGB = new Color (x, chroma, 0);
            }
            else if (h < 180)
            {
                colorRGB = new Color (0, chroma, x);
            }
            else if (h < 240)
            {
                colorRGB = new Color (0, x, chroma);
            }
            else if (h < 300)
            {
                colorRGB = new Color (x, 0, chroma);
            }
            else if (h < 360)
            {
                colorRGB = new Color (chroma, 0, x);
            }
            else
            {
                colorRGB = new Color (chroma, x, 0);
            }

            // Adding m to each channel raises the largest channel to v. Alpha is forced to 1.
            colorRGB.r += m;
            colorRGB.g += m;
            colorRGB.b += m;
            colorRGB.a = 1.0f;
        }

        /// <summary>
        /// Inverse of HSVToRGB, giving hue in degrees [0, 360) and saturation and value in 0..1.
        /// Black returns hue and saturation 0, and grey (chroma 0) returns hue 0. For example, (1,
        /// 0.5, 0) gives max=1 and chroma=1, red is the max, so hue=(0.5-0)/1=0.5, which becomes
        /// 30°.
        /// </summary>
        public static void RGBToHSV (Color color, ref float hue, ref float saturation, ref float value)
        {
            float max = Mathf.Max (color.r, Mathf.Max (color.g, color.b));
            float min = Mathf.Min (color.r, Mathf.Min (color.g, color.b));
            value = max;
            float chroma = max - min;

            if (max != 0.0f)
            {
                saturation = chroma / max;
            }
            else
            {
                saturation = 0.0f;
                hue = 0.0f;
                return;
            }

            if (chroma == 0.0f)
            {
                hue = 0.0f;
                return;
            }

            if (color.r == max)
            {
                hue = (color.g - color.b) / chroma;
            }
            else if (color.g == max)
            {
                hue = 2.0f + (color.b - color.r) / chroma;
            }
            else
            {
                hue = 4.0f + (color.r - color.g) / chroma;
            }

            hue *= 60.0f;
            // The red-max branch goes negative when blue exceeds green, so it wraps into [0, 360).
            if (hue < 0.0f)
            {
                hue += 360.0f;
            }
        }

        /// <summary>
        /// Takes hex digits with no leading '#'. Three or four digits are doubled ("f80" becomes
        /// ff, 88, 00), and six or eight are read in pairs. Alpha stays at 1 unless four or eight
        /// digits are given. Any other length returns opaque black, and non-hex characters make
        /// int.Parse throw.
        /// </summary>
        public static Color HexToColor (string hex)
        {
            Color c = Color.black;
            if (hex.Length == 3 || hex.Length == 4)
            {
                string h = hex[0] + "";
                c.r = int.Parse (h + h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                h = hex[1] + "";
                c.g = int.Parse (h + h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                h = hex[2] + "";
                c.b = int.Parse (h + h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                if (hex.Length == 4)
                {
                    h = hex[3] + "";
                    c.a = int.Parse (h + h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                }
            }
            else if (hex.Length == 6 || hex.Length == 8)
            {
                string h = "" + hex[0] + hex[1];
                c.r = int.Parse (h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                h = "" + hex[2] + hex[3];
                c.g = int.Parse (h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                h = "" + hex[4] + hex[5];
                c.b = int.Parse (h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                if (hex.Length == 8)
                {
                    h = "" + hex[6] + hex[7];
                    c.a = int.Parse (h, System.Globalization.NumberStyles.HexNumber) / 255.0f;
                }
            }
            return c;
        }

        /// <summary>
        /// Truncates r, g and b toward zero to multiples of 1/decimals and leaves alpha alone. For
        /// example, with decimals 10, r=0.37 gives (int)3.7=3, which becomes 0.3.
        /// </summary>
        public static void ColorCut (ref Color c, float decimals)
        {
            float inv = 1.0f / decimals;
            c.r = ((int) (c.r * decimals)) * inv;
            c.g = ((int) (c.g * decimals)) * inv;
            c.b = ((int) (c.b * decimals)) * inv;
        }

        /// <summary>
        /// Same as the ref overload, but it works on the copy passed in, since Color is a struct.
        /// </summary>
        public static Color ColorCut (Color c, float decimals)
        {
            float inv = 1.0f / decimals;
            c.r = ((int) (c.r * decimals)) * inv;
            c.g = ((int) (c.g * decimals)) * inv;
            c.b = ((int) (c.b * decimals)) * inv;
            return c;
        }

        public static int ColorHash (Color c)
        {
            // Combines the channel bytes with weights 1, 255 and 65025 (255²). For example, (1,
            // 0.5, 0) gives 255 + 255*(int)127.5 = 255 + 32385 = 32640.
            return ((int) (c.r * 255.0f)) + 255 * ((int) (c.g * 255.0f)) + 65025 * ((int) (c.b * 255.0f));
        }

        /// <summary>
        /// Row-major split of value = x + y*w + z*w*h. For example, w=6, h=2, value=15 gives
        /// z=15/12=1, remainder 3, y=0, x=3. A zero w or h divides by zero.
        /// </summary>
        public static void Array1DTo3D (int value, int w, int h, ref int x, ref int y, ref int z)
        {
            int v_value = value;
            z = v_value / (w * h);
            v_value -= (z * w * h);
            y = v_value / w;
            v_value -= y * w;
            x = v_value;
        }

        /// <summary>
        /// Spreads count over up to six hues, then saturation and value levels, and finds id's slot
        /// with Array1DTo3D. For example, count=12 gives 6 hues, rest 2, 1 saturation level and 2
        /// value levels. For id=7: z=1, y=0, x=1, which is hue 60, saturation 1, value 1-0.4=0.6.
        /// </summary>
        public static Color GetDistinctiveColorHSV (int id, int count)
        {
            int hsvCount1 = Mathf.Min (count, 6);
            int hsvCountRest = (int) Mathf.Max (((float) count) / ((float) hsvCount1), 0);
            int hsvCount2 = (int) Mathf.Ceil (hsvCountRest * 0.33333334f);
            int hsvCount23 = (int) Mathf.Ceil (hsvCountRest * 0.6666667f);

            // Clamped to 1 so the step divisions below never divide by zero.
            hsvCount2 = Mathf.Max (hsvCount2, 1);
            hsvCount23 = Mathf.Max (hsvCount23, 1);

            int hsv1 = 0;
            int hsv2 = 0;
            int hsv3 = 0;
            Array1DTo3D (id, hsvCount1, hsvCount2, ref hsv1, ref hsv2, ref hsv3);

            float hueStep = 360.0f / hsvCount1;
            float hue = hsv1 * hueStep;

            float saturationStep = 0.8f / hsvCount2;
            float saturation = 1.0f - (hsv2 * saturationStep);

            float valueStep = 0.8f / hsvCount23;
            float value = 1.0f - (hsv3 * valueStep);

            Color c = Color.white;
            GraphicsHelper.HSVToRGB (hue, saturation, value, ref c);

            // Logs every intermediate value on each call.
            string s = id.ToString () + " | " + count.ToString () + "\n";
            s += "HSV1: " + hsvCount1.ToString () + " | " + hsvCount2.ToString () + " | " + hsvCount23.ToString () + "\n";
            s += "HSV2: " + hsv1.ToString () + " | " + hsv2.ToString () + " | " + hsv3.ToString () + "\n";
            s += "HSV3: " + hue.ToString () + " | " + saturation.ToString () + " | " + value.ToString () + "\n";
            s += c.ToString ();
            Debug.Log (s);

            return c;
        }

        /// <summary>
        /// Very unreliably distinctive colors from id values in range [0; +inf)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Color GetDistinctiveColor (int id)
        {
            // The shift keeps id 0 from selecting index 0 in all three channels (black). The ones
            // digit of id+1 picks r, the tens digit g and the hundreds digit b, so colors repeat
            // every 1000 ids. For example, id=41 becomes 42, giving (0.25, 0.45, 0).
            id++;
            float[] colors = { 0.0f, 0.15f, 0.25f, 0.35f, 0.45f, 0.55f, 0.65f, 0.75f, 0.85f, 0.95f };
            int r = id % 10;
            int g = (id / 10) % 10;
            int b = (id / 100) % 10;
            return new Color (colors[r], colors[g], colors[b]);
        }

        /// <summary>
        /// Shows the raw channels followed by the one-decimal truncated values in brackets.
        /// </summary>
        public static string PrintColorFloatString (Color c)
        {
            Color c2 = c;
            GraphicsHelper.ColorCut (ref c2, 10.0f);
            return c.r.ToString () + " " + c.g.ToString () + " " + c.b.ToString () + " [" + c2.r.ToString () + " " + c2.g.ToString () + " " + c2.b.ToString () + "]";
        }

        /// <summary>
        /// The event carries the level Unity reports after setting, not the argument itself.
        /// </summary>
        public static void SetQualityLevel (int value)
        {
            Debug.Log ("GraphicsHelper.SetQualityLevel: " + value.ToString ());
            QualitySettings.SetQualityLevel (value);
            if (__onQualityLevelChanged != null) __onQualityLevelChanged (null, QualitySettings.GetQualityLevel ());
        }

        public static void SetResolution (int resolutionIndex)
        {
            // An out-of-range index is ignored without notice.
            if (resolutionIndex < 0 || resolutionIndex >= Screen.resolutions.Length)
            {
                return;
            }
            SetResolution (Screen.resolutions[resolutionIndex]);
        }

        public static void SetResolution (Resolution resolution)
        {
            SetResolution (resolution.width, resolution.height);
        }

        public static void SetResolution (Resolution resolution, bool fullScreen)
        {
            SetResolution (resolution.width, resolution.height, fullScreen);
        }

        /// <summary>
        /// Keeps the current fullscreen state.
        /// </summary>
        public static void SetResolution (int width, int height)
        {
            SetResolution (width, height, Screen.fullScreen);
        }

        public static void SetResolution (int width, int height, bool fullscreen)
        {
            Debug.Log ("GraphicsHelper.SetResolution: " + width.ToString () + "x" + height.ToString () + " " + fullscreen.ToString ());
            Screen.SetResolution (width, height, fullscreen);
            // The event's Resolution has refreshRate 1 when fullscreen and 0 otherwise, alongside
            // the fullscreen flag.
            if (__onResolutionChanged != null) __onResolutionChanged (null, new ResolutionExtended (new Resolution { width = width, height = height,
                refreshRate = fullscreen ? 1 : 0 }, fullscreen));
        }

        public static void SetDeviceRotation (ScreenOrientation orientation)
        {
            Screen.orientation = orientation;
        }

        public static void SetDeviceAutoRotation (bool autoRotate)
        {
        }

        public static bool CanChangeGraphicsDeviceOrientation ()
        {
            return false;
        }

        /// <summary>
        /// With ignoreHz, keeps only the first entry for each width/height, so refresh-rate
        /// variants collapse into one. Sorts by width, then height, and reverses the order when
        /// sortAscending is false.
        /// </summary>
        public static Resolution[] GetResolutions (bool sortAscending, bool ignoreHz)
        {
            int width = Screen.width;
            int height = Screen.height;
            Resolution[] resolutions = Screen.resolutions;

            System.Collections.Generic.List<Resolution> avResolutions = new System.Collections.Generic.List<Resolution> ();
            foreach (Resolution r in resolutions)
            {
                if (ignoreHz)
                {
                    if (!avResolutions.Exists (x => x.width == r.width && x.height == r.height))
                    {
                        avResolutions.Add (r);
                    }
                }
                else
                {
                    avResolutions.Add (r);
                }
            }

            // Adds the current window size if it is missing, for example for a windowed size not
            // listed by Unity. Its other fields stay at their defaults.
            if (!avResolutions.Exists (x => x.width == width && x.height == height))
            {
                avResolutions.Add (new Resolution { width = width, height = height });
            }

            avResolutions.Sort ((x, y) =>
            {
                int sort = x.width != y.width ? x.width.CompareTo (y.width) : x.height.CompareTo (y.height);
                if (!sortAscending) sort = -sort;
                return sort;
            });

            return avResolutions.ToArray ();
        }

        /// <summary>
        /// The default delimiter is the modifier letter 'ˣ', so 1920×1080 formats as "1920 ˣ 1080".
        /// </summary>
        public static string FormatResolution (Resolution resolution, char delimiter = 'ˣ')
        {
            return resolution.width.ToString () + " " + delimiter + " " + resolution.height.ToString ();
        }

        public static bool CanChangeGraphicsResolution (bool inFullscreen)
        {
            return true;
        }

        public static bool CanChangeGraphicsFullscreen ()
        {
            return true;
        }

        public static bool CanChangeGraphicsQuality ()
        {
            // Quality can only change when more than one level is defined.
            return QualitySettings.names.Length > 1;
        }
    }
}
