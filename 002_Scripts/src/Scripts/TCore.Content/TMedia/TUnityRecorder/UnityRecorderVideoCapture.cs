/*
 * Holds inspector settings for recording a video or an image sequence: an output path pattern,
 * frame rate, optional fixed size, a source mode with its options, and start and end events.
 * StartCapture and EndCapture only write a log message saying capture is not supported.
 * GetFilePath expands the path pattern with the current time.
 */
using System;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TMedia.TUnityRecorder
{
    public class UnityRecorderVideoCapture : MonoBehaviour
    {
        
        //==================================================================================================
        // Enums
        //==================================================================================================

        private enum Mode
        {
            Camera,
            GameView,
            RenderTextureSampler
        }

        /// <summary>
        /// Chooses between a single video file and a series of images.
        /// </summary>
        private enum OutputType
        {
            Video,
            ImageSequence
        }

        /// <summary>
        /// By default the output is a file under the persistent data path; GetFilePath fills the
        /// {0} in the appendix with a timestamp.
        /// </summary>
        [SerializeField] private URIBuilder _outputFilePathBuilder = new URIBuilder()
        {
            Protocol = URIBuilder.EURIProtocol.File,
            Path = URIBuilder.EPath.PersistentDataPath,
            PathAppendix = "capture_{0}.mp4"
        };

        [SerializeField] private int _captureFramerate = 30;
        [SerializeField] private bool _useFixedSize = false;
        [SerializeField] private bool _exitOnEndCapture = false;

        [SerializeField] private Vector2Int _fixedSize = new Vector2Int(1920, 1080);
        [SerializeField] private OutputType _outputType;


        //=== Image

        [SerializeField, Help("Only available in Unity 2018.4 and lower")]
        private bool _imageCaptureHDR = true;

        /// <summary>
        /// Grouped with the HDR flag above under the image settings.
        /// </summary>
        [SerializeField] private bool _imageCaptureAlpha = false;


        //===

        //==================================================================================================


        //==================================================================================================
        // Source Mode
        //==================================================================================================

        [SerializeField, Header("Source Mode")]
        private Mode _mode = Mode.Camera;

        //=== Camera

        [SerializeField, Header("Mode Camera")]
        private bool _captureUI = true;
        //===

        //=== Render Texture Sampler
        [SerializeField, Header("Mode Render Texture Sampler")]
        private string _cameraTag = "MainCamera";

        /// <summary>
        /// Grouped with _cameraTag under the render texture sampler settings.
        /// </summary>
        [SerializeField] private ColorSpace _colorSpace = ColorSpace.Linear;

        //===

        //==================================================================================================


        //==================================================================================================
        // Events
        //==================================================================================================

        [SerializeField, Header("Events")] private UnityEvent _captureStart = new UnityEvent();

        /// <summary>
        /// Carries a string argument, unlike the parameterless start event.
        /// </summary>
        [SerializeField] private StringArgumentEvent _captureEnd = new StringArgumentEvent();

        //==================================================================================================


        //==================================================================================================
        // API
        //==================================================================================================

        public void StartCapture()
        {
            // The tag is built with nameof, so the message stays correct if the class or method is
            // renamed.
            Debug.Log($"[{nameof(UnityRecorderVideoCapture)}.{nameof(StartCapture)}] Not supported");
        }

        public void EndCapture()
        {
            // Same log-only behaviour as StartCapture.
            Debug.Log($"[{nameof(UnityRecorderVideoCapture)}.{nameof(EndCapture)}] Not supported");
        }

        //==================================================================================================


        private string GetFilePath()
        {
            // Fill in the {0}
            string date = DateTime.Now.ToString("yy-MM-dd_HHmmss");
            // The timestamp format yy-MM-dd_HHmmss gives a two-digit year, month and day, an
            // underscore, then 24-hour hours, minutes and seconds, without colons. The builder's
            // URI is the template.
            string path = _outputFilePathBuilder.URI;
            // Formatting happens only when the placeholder is present, so a fixed path is returned
            // as is.
            if (path.Contains("{0}"))
            {
                // string.Format throws FormatException when the template has braces it cannot
                // match to the single argument, such as a stray { or a {1}.
                try
                {
                    path = string.Format(path, date);
                }
                catch (Exception e)
                {
                    // After logging, the unformatted template is kept.
                    Debug.LogError($"[{nameof(UnityRecorderVideoCapture)}.{nameof(StartCapture)}] Can't format outputFilePath: {path}\n{e}");
                }
            }

            // Either the path with every {0} replaced by the timestamp or, without the placeholder
            // or after a failure, the template unchanged.
            return path;
        }

    }

}
