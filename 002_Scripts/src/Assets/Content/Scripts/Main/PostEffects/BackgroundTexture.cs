/*
 * Renders a textured, tinted background behind the camera in one of two ways: as a material on a
 * Skybox component, or as an image effect that blits each frame through a material. Start picks
 * the mode. The ModeCurrent setter stores the mode before building the material, so SetBackground
 * knows which texture property to fill. Both paths push the serialized tint and texture into the
 * new material. The skybox path then passes this component and any Blit on the object to
 * ComponentHelper.ComponentDestroyDeleteEmptyGameObject, as does the post-effect path when its
 * shader is missing or unsupported; otherwise the component stays and runs OnRenderImage.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TShader.TImageEffects.TBlit;

namespace NordaVan.TCoreContent.TShader.TImageEffects.TBackgroundTexture
{
  [RequireComponent(typeof(Camera))]
  public class BackgroundTexture : MonoBehaviour
  {
    protected enum Mode
    {
      Skybox,
      PostEffect
    }

    [Help("PostEffect not supported on iOS, will use Skybox", HelpAttribute.EHelpAttributeColor.White | HelpAttribute.EHelpAttributeColor.Red)]
    [SerializeField]
    private Mode _desiredMode = Mode.PostEffect;

    [SerializeField]
    private bool _applyPlatformCompatibility = true;
    
    [Header("General")]
    [SerializeField]
    private Color _colorBackground = Color.white;
    
    [SerializeField]
    private Texture2D _textureBackground;


    [Header ("Skybox Mode")]
    [SerializeField]
    private Shader _shaderSkyboxBackgroundTexture;

    [Header ("PostEffect")]
		[SerializeField]
		private Shader _shader;

		private Material _material;
		
    private Mode _mode;

    #region Properties

    /// <summary>
    /// Assigning runs the matching Apply method. _mode is written first because SetBackground,
    /// called from both Apply methods, switches on ModeCurrent to choose "_MainTex" or
    /// "_BackgroundTex".
    /// </summary>
    protected Mode ModeCurrent
    {
        get { return _mode; }
        set
        {
            _mode = value;

            switch (value)
            {
                case Mode.Skybox:
                    ApplyModeSkybox();
                    break;

                case Mode.PostEffect:
                    ApplyModePostEffect();
                    break;
            }
        }
    }

    #endregion

    #region Methods

    protected void Start()
    {
        ModeCurrent = GetSupportedMode(_desiredMode);
    }

    protected Mode GetSupportedMode(Mode mode)
    {
        if (_applyPlatformCompatibility)
        {
            return mode;
        }

        return mode;
    }

    protected void ApplyModePostEffect()
    {
      // Without a usable shader the post effect can't render, so this falls back to
      // DeletePostEffectMode instead of leaving a null material behind.
      if (_shader == null || !_shader.isSupported)
        {
            DeletePostEffectMode();
            return;
        }

      _material = MaterialHelper.Instantiate(_shader);
      // HideAndDontSave keeps this runtime material out of the hierarchy and out of saved scenes.
      _material.hideFlags |= HideFlags.HideAndDontSave;

      SetTint(_colorBackground);
      SetBackground(_textureBackground);

      Camera cam = gameObject.GetComponent<Camera>();
      if (cam != null)
      {
        Color color = cam.backgroundColor;
        // The camera keeps its background color but with alpha 0, and clears to it, so the source
        // image handed to the material has zero alpha wherever nothing was drawn.
        color.a = 0;
        cam.backgroundColor = color;
        cam.clearFlags = CameraClearFlags.Color;
      }
    }

    protected void ApplyModeSkybox()
    {
      // Without the skybox shader no Skybox is set up, but DeletePostEffectMode below still runs.
      if (_shaderSkyboxBackgroundTexture != null)
      {
        Skybox skybox = gameObject.GetComponent<Skybox>();
        if (skybox == null)
        {
          skybox = gameObject.AddComponent<Skybox>();
        }

        _material = MaterialHelper.Instantiate(_shaderSkyboxBackgroundTexture);
        
        SetTint(_colorBackground);
        SetBackground(_textureBackground);
        
        // The Skybox component holds the material, so the background keeps drawing after this
        // component has been passed on for removal.
        skybox.material = _material;

        Camera cam = gameObject.GetComponent<Camera>();
        if (cam != null)
        {
          cam.clearFlags = CameraClearFlags.Skybox;
        }
      }

      // Reached in skybox mode whether or not the skybox was set up.
      DeletePostEffectMode();
    }

    protected void DeletePostEffectMode()
    {
			ComponentHelper.ComponentDestroyDeleteEmptyGameObject(GetComponent<Blit>(), true, false);
			ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
		}

    /// <summary>
    /// With no material (none built yet, or skybox mode) the frame passes through unchanged.
    /// </summary>
    private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
		{
			if (_material != null)
			{
				Graphics.Blit(sourceTexture, destTexture, _material);
			}
			else
				Graphics.Blit(sourceTexture, destTexture);
		}
    #endregion

    #region Material Abstraction

    /// <summary>
    /// Editor callback: fills empty shader slots by name so a freshly added component has both
    /// shaders set.
    /// </summary>
    private void OnValidate()
    {
      if (_shaderSkyboxBackgroundTexture == null)
        _shaderSkyboxBackgroundTexture = Shader.Find("NordaVan/Skybox/Background Texture");
			
			if (_shader == null)
				_shader = Shader.Find("Hidden/NordaVan/BackgroundTexture");

    }

    /// <summary>
    /// Both setters ignore a null material or a missing property, so SetTint or SetBackground
    /// called before Start does nothing, and the value is not kept for later.
    /// </summary>
    private void SetTexture(Material material, string propertyName, Texture texture)
        {
      if (material == null)
      {
        return;
      }
      
            if (material.HasProperty(propertyName))
            {
                material.SetTexture(propertyName, texture);
            }
        }

    private void SetColor(Material material, string propertyName, Color color)
        {
      if (material == null)
      {
        return;
      }
      
            if (material.HasProperty(propertyName))
            {
                material.SetColor(propertyName, color);
            }
        }

    
    /// <summary>
    /// Takes a RenderTexture, the same argument type that Blit's change event delivers.
    /// </summary>
    public void SetAlphaTexture(RenderTexture rt)
        {
            SetTexture(_material, "_AlphaTex", rt);
        }

    public void SetBackground(Texture texture)
        {
            switch (ModeCurrent)
            {
                case Mode.Skybox:
                    SetTexture(_material, "_MainTex", texture);
                    break;

                case Mode.PostEffect:
                    SetTexture(_material, "_BackgroundTex", texture);
                    break;
            }
        }

    public void SetTint(Color color)
        {
            SetColor(_material, "_Color", color);
        }

    #endregion
    }
}
