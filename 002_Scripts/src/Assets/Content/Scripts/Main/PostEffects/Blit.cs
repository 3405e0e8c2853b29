/*
 * Copies each rendered camera frame into a private RenderTexture sized to the screen while passing
 * the frame on unchanged, and announces that texture through a serialized event whenever it is
 * created, replaced or released. Start subscribes to ScreenManager resolution changes and sizes
 * the texture once from Screen; OnDestroy unsubscribes and releases it by passing a null
 * resolution.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;

namespace NordaVan.TCoreContent.TShader.TImageEffects.TBlit
{
  [AddComponentMenu("")]
  [RequireComponent(typeof(Camera))]
  public class Blit : MonoBehaviour
  {
    private RenderTexture _rt;

    [SerializeField]
    private RenderTextureArgumentEvent _renderTextureChanged = new RenderTextureArgumentEvent();
    
    protected void Start()
    {
      if (ScreenManager.Instance != null)
      {
        ScreenManager.Instance.ResolutionChanged += HandleResolutionChanged;
      }
      
      HandleResolutionChanged(null, new ResolutionExtended (Screen.width, Screen.height, true));
    }

    private void OnDestroy()
    {
      if (ScreenManager.Instance != null)
      {
        ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
      }
      
      HandleResolutionChanged(null, null);
    }

    /// <summary>
    /// The copy into _rt is a side output; the second blit keeps the camera image on its way to the
    /// destination.
    /// </summary>
    private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
      if (_rt != null)
      {
        Graphics.Blit(sourceTexture, _rt);
      }
      
      Graphics.Blit(sourceTexture, destTexture);
    }
    
    private void HandleResolutionChanged(object sender, ResolutionExtended resolution)
    {
      // A null resolution maps to 1x1, which drops the texture and creates none. Example: with a
      // 1280x720 texture, a 1920x1080 change destroys it, builds a new one and fires the event
      // with it; from OnDestroy the event fires with null.
      int width = resolution != null ? resolution.Width : 1;
      int height = resolution != null ? resolution.Height : 1;
      bool changed = false;

      if (_rt != null)
      {

        if (_rt.width != width || _rt.height != height)
        {
          Destroy(_rt);
          _rt = null;
        
          changed = true;
        }
      }

      // A width or height of 1 yields no texture. Depth 0 means no depth buffer, and the HDR
      // format follows the camera's allowHDR.
      if (_rt == null && width != 1 && height != 1)
      {
        Camera cam = gameObject.GetComponent<Camera>();
        _rt = new RenderTexture (width, height, 0,
          cam != null && cam.allowHDR ? RenderTextureFormat.DefaultHDR : RenderTextureFormat.Default);

        changed = true;
        }
        
      if (changed)
        {
        if (_renderTextureChanged != null)
            {
                _renderTextureChanged.Invoke(_rt);
            }
        }
    }
  }
}
