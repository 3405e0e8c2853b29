/*
 * Rasterises SVG text into a sprite sized to its RectTransform's transformed extent and hands it
 * to the SVGImage, in edit mode as well as play mode. Setting SvgImageString parses and
 * tessellates the SVG into geometries. The Geometries setter enables the component only for a
 * non-empty list and rebuilds the sprite. Update rebuilds again whenever the transform reports a
 * change. Each rebuild draws a vector sprite into a texture through two shaders, swaps it in, then
 * destroys the previous sprite and its texture.
 */
using System.Collections.Generic;
using System.IO;
using NordaVan.TCore.TUtilities.TStatic;
using Unity.VectorGraphics;
using UnityEngine;

[RequireComponent(typeof(SVGImage))]
[ExecuteInEditMode]
public class ResolutionIdependentSVG : MonoBehaviour
{
	[SerializeField]
	private Shader _unmultiplyAlphaShader;

	[SerializeField]
	private string _svgImageString = "";

	private SVGImage _svgImage;

	/// <summary>
	/// Scene from the last parse; its viewport is read by every sprite rebuild.
	/// </summary>
	private SVGParser.SceneInfo _sceneInfo;

	private List<VectorUtils.Geometry> _geometries;

	private Sprite _builtSprite;

	public string SvgImageString
	{
		get
		{
			return _svgImageString;
		}
		set
		{
			_svgImageString = value;
			UpdateGeometries();
		}
	}

	private SVGImage SvgImage
	{
		get
		{
			if (_svgImage == null)
			{
				_svgImage = GetComponent<SVGImage>();
			}
			return _svgImage;
		}
	}

	private List<VectorUtils.Geometry> Geometries
	{
		get
		{
			return _geometries;
		}
		set
		{
			_geometries = value;
			// An empty or null list disables the component so Update stops polling, though
			// UpdateSprite is still called once with that list.
			enabled = !DotNetHelper.NullOrEmptyGeneric(_geometries);
			UpdateSprite(_geometries);
		}
	}

	private void Update()
	{
		if (_geometries == null)
		{
			return;
		}
		Transform transform = this.transform;
		if (transform.hasChanged)
		{
			try
			{
				UpdateSprite(_geometries);
			}
			finally
			{
				// Clearing the flag in finally means a rebuild that throws still resets hasChanged
				// and is not retried every frame.
				transform.hasChanged = false;
			}
		}
	}

	private void UpdateGeometries()
	{
		if (string.IsNullOrEmpty(_svgImageString))
		{
			Geometries = new List<VectorUtils.Geometry>();
			return;
		}
		SVGParser.SceneInfo sceneInfo = SVGParser.ImportSVG(new StringReader(_svgImageString), 0f);
		// StepDistance of float.MaxValue leaves subdivision to the deviation limits.
		// MaxTanAngleDeviation is PI / 12, which is 15 degrees.
		VectorUtils.TessellationOptions options = new VectorUtils.TessellationOptions
		{
			StepDistance = float.MaxValue,
			MaxCordDeviation = 0.1f,
			MaxTanAngleDeviation = Mathf.PI / 12f,
			SamplingStepSize = 0.01f
		};
		// Stored before the Geometries setter runs, because the rebuild it triggers reads
		// SceneViewport from this field.
		_sceneInfo = sceneInfo;
		Geometries = VectorUtils.TessellateScene(sceneInfo.Scene, options);
	}

	private void UpdateSprite(List<VectorUtils.Geometry> geometries)
	{
		if (geometries == null)
		{
			return;
		}
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas == null)
		{
			return;
		}
		RectTransform rectTransform = GetComponent<RectTransform>();
		if (rectTransform == null)
		{
			return;
		}
		// Takes the pixel-adjusted local rect and moves its four corners through
		// localToWorldMatrix. The resulting width and height become the texture size in pixels,
		// for example 120.4 rounds to 120.
		Rect rect = RectTransformUtility.PixelAdjustRect(rectTransform, canvas);
		Vector3[] corners = new Vector3[4];
		GetRectPoints(rect, corners);
		MultiplyPoints(transform.localToWorldMatrix, corners);
		Rect pointsRect = GetPointsRect(corners);
		// A zero or negative extent keeps the current sprite and builds nothing.
		if (pointsRect.width <= 0f || pointsRect.height <= 0f)
		{
			return;
		}
		Sprite sprite = VectorUtils.BuildSprite(geometries, _sceneInfo.SceneViewport, 100f, VectorUtils.Alignment.BottomLeft, Vector2.zero, 128, true);
		// When unmultiplying succeeds, the intermediate vector sprite is destroyed and the
		// rendered one is kept. When Unmultiply returns null, the vector sprite itself is shown.
		Sprite unmultipliedSprite = Unmultiply(sprite, pointsRect);
		if (unmultipliedSprite != null)
		{
			DestroySprite(sprite);
		}
		// The old sprite is destroyed only after the image points at the new one.
		Sprite previous = _builtSprite;
		_builtSprite = unmultipliedSprite ?? sprite;
		SvgImage.sprite = _builtSprite;
		DestroySprite(previous);
	}

	private static void DestroySprite(Sprite sprite)
	{
		if (sprite == null)
		{
			return;
		}
		Texture2D texture = sprite.texture;
		// Destroy is deferred and only usable in play mode, so edit mode needs DestroyImmediate.
		// The sprite's texture is freed along with the sprite.
		if (Application.isPlaying)
		{
			Object.Destroy(sprite);
			if (texture != null)
			{
				Object.Destroy(texture);
			}
		}
		else
		{
			Object.DestroyImmediate(sprite);
			if (texture != null)
			{
				Object.DestroyImmediate(texture);
			}
		}
	}

	private Sprite Unmultiply(Sprite sprite, Rect rect)
	{
		// Both shaders are looked up by name. If either is not found, the method returns null and
		// the caller falls back to the plain vector sprite.
		Shader shader = Shader.Find("Unlit/Vector");
		Shader unmultiplyAlphaShader = Shader.Find("Hidden/UnmuliplyAlpha");
		if (shader == null || unmultiplyAlphaShader == null)
		{
			return null;
		}
		Material material = new Material(shader);
		Material unmultiplyAlphaMat = new Material(unmultiplyAlphaShader);
		if (material == null || unmultiplyAlphaMat == null)
		{
			return null;
		}
		int antiAliasing = 1;
		antiAliasing = 8;
		Texture2D texture2D = RenderSpriteToTexture2D(sprite, Mathf.RoundToInt(rect.width), Mathf.RoundToInt(rect.height), material, unmultiplyAlphaMat, antiAliasing);
		texture2D.filterMode = FilterMode.Point;
		return Sprite.Create(texture2D, new Rect(0f, 0f, Mathf.RoundToInt(rect.width), Mathf.RoundToInt(rect.height)), new Vector2(0f, 0f));
	}

	/// <summary>
	/// Builds a rect from world corners 0 and 2, which are bottom-left and top-right.
	/// </summary>
	private static Rect GetScreenCoordinates(RectTransform uiElement)
	{
		Vector3[] corners = new Vector3[4];
		uiElement.GetWorldCorners(corners);
		return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
	}

	private static void GetRectPoints(Rect rect, Vector3[] inArray)
	{
		// Corner order is bottom-left, top-left, top-right, bottom-right. GetPointsRect relies on
		// indices 0 and 2 being the min and max corners.
		inArray[0] = new Vector2(rect.xMin, rect.yMin);
		inArray[1] = new Vector2(rect.xMin, rect.yMax);
		inArray[2] = new Vector2(rect.xMax, rect.yMax);
		inArray[3] = new Vector2(rect.xMax, rect.yMin);
	}

	private static Rect GetPointsRect(Vector3[] corners)
	{
		return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
	}

	private static void MultiplyPoints(Matrix4x4 matrix, Vector3[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = matrix.MultiplyPoint(points[i]);
		}
	}

	/// <summary>
	/// Draws the sprite into a multisampled render texture with the vector material. It then blits
	/// through the unmultiply material into a second texture, which also resolves the samples.
	/// Finally it reads the pixels back into a new Texture2D. It returns null for a non-positive
	/// size.
	/// </summary>
	private static Texture2D RenderSpriteToTexture2D(Sprite sprite, int width, int height, Material mat, Material unmultiplyAlphaMat, int antiAliasing = 1)
	{
		if (width <= 0 || height <= 0)
		{
			return null;
		}
		RenderTexture rt = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
		rt.antiAliasing = antiAliasing;
		RenderTexture renderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
		// The previously active render texture is saved and restored, so other rendering is
		// unaffected.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = rt;
		VectorUtils.RenderSprite(sprite, mat);
		Graphics.Blit(rt, renderTexture, unmultiplyAlphaMat);
		RenderTexture.active = renderTexture;
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false)
		{
			hideFlags = HideFlags.HideAndDontSave
		};
		texture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		texture.Apply();
		RenderTexture.active = active;
		rt.Release();
		Object.DestroyImmediate(rt);
		Object.DestroyImmediate(renderTexture);
		return texture;
	}
}
