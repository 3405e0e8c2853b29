/*
 * Writes page views into a PageViewModel from two sources: scene loads and UI pointer presses.
 * Both build a path from the SceneStack by joining each stacked scene's title with "/" behind a
 * leading "/", then lower-casing it and turning "-" into "_". A press appends an identifier for
 * the pressed element to that path. Only paths in the TrackingWhitelist reach the model, via
 * UpdateSceneName, which sends title, the default location and path in one call. Initialize hooks
 * sceneLoaded and pointer-down, and OnDestroy releases both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
namespace NordaVan.Albevex.Tracking
{
	public class PageViewListener : MonoBehaviour
	{
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAsAttribute("fallbackScene")]
		private string _fallbackScene = "unknown_scene";

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAsAttribute("defaultLocation")]
		private string _defaultLocation = "ExperienceV4";

		/// <summary>
		/// Its AllowedPaths decide which scene and press paths are reported at all.
		/// </summary>
		private TrackingWhitelist _whitelist = new TrackingWhitelist();

		/// <summary>
		/// Holds the normalised path from the previous scene load, used to skip loads that step
		/// back up the stack.
		/// </summary>
		private string _lastScenePath;

		/// <summary>
		/// Buttons with these names are tracked by their child localised text's ID instead of the
		/// object name.
		/// </summary>
		private readonly string[] staticButtons = new string[]
		{
			"btnGallery",
			"btnDatenblatt",
			"btnDemo"
		};

		private PageViewModel Model
		{
			get;
			set;
		}

		private SceneStack SceneStackInst
		{
			get;
			set;
		}

		private InputProcessor InputProcessor
		{
			get;
			set;
		}

		private UIRaycaster UiRaycaster
		{
			get;
			set;
		}

		public void Initialize(PageViewModel model, InputProcessor processor, UIRaycaster raycaster)
		{
			Model = model;
			InputProcessor = processor;
			UiRaycaster = raycaster;
			SceneStackInst = SingletonCSharp<SceneStack>.Instance;
			SceneManager.sceneLoaded += HandleSceneChanged;
			InputProcessor.RegisterPointerDown(HandlePointerDown);
		}

		public void OnDestroy()
		{
			SceneManager.sceneLoaded -= HandleSceneChanged;
			if (InputProcessor)
			{
				InputProcessor.UnregisterPointerDown(HandlePointerDown);
			}
		}

		private void HandleSceneChanged(Scene scene, LoadSceneMode mode)
		{
			string text = NormalizeStrings(GetCurentDocumentPath());
			// Example: previous "/start/x" and now "/start" gives true, so returning to a parent
			// path is not reported. Going from "/start" to "/start/x" is reported if whitelisted.
			bool lastPathStartsWithCurrent = _lastScenePath != null && _lastScenePath.StartsWith(text);
			_lastScenePath = text;
			if (!lastPathStartsWithCurrent && _whitelist.AllowedPaths.Contains(text))
			{
				// The title comes from the current scene only, while the path covers the whole
				// stack.
				string title = NormalizeStrings(GetSceneTitle(SceneStackInst.CurrentSceneData));
				UpdateSceneName(title, _defaultLocation, text);
			}
		}

		private void HandlePointerDown(object source, PointerDownEventArgs e)
		{
			List<RaycastResult> list = UIRaycaster.Raycast(e.PositionPointer);
			if (list.Count <= 0)
			{
				return;
			}
			// The identifier is chosen in a fixed priority: TrackingId.Id, then the ArgumentButton
			// text ID, then the Button object name. Each lookup takes the first hit carrying that
			// component, so a TrackingId anywhere in the hits beats a nearer Button.
			string text = null;
			TrackingId trackingId = GetComponentFromRaycast<TrackingId>(list);
			if (trackingId != null)
			{
				text = trackingId.Id;
			}
			else
			{
				ArgumentButton argumentButton = GetComponentFromRaycast<ArgumentButton>(list);
				if (argumentButton)
				{
					text = argumentButton.Text.ID;
				}
				else
				{
					Button button = GetComponentFromRaycast<Button>(list);
					if (button)
					{
						text = button.gameObject.name;
						if (staticButtons.Contains(text))
						{
							UILocalisedText localisedText = button.gameObject.GetComponentInChildren<UILocalisedText>();
							if (localisedText)
							{
								text = localisedText.ID;
							}
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				text = NormalizeStrings(text);
				// Example: stack path "/start" and button "btnDemo" with no localised child give
				// the page "/start/btndemo".
				string page = NormalizeStrings(GetCurentDocumentPath()) + "/" + text;
				if (_whitelist.AllowedPaths.Contains(page))
				{
					UpdateSceneName(text, _defaultLocation, page);
				}
			}
		}

		public void UpdateSceneName(string title, string location, string page)
		{
			Model.UpdateMultipleValuesAtOnce(title, location, page);
		}

		private T GetComponentFromRaycast<T>(ICollection<RaycastResult> uiHits) where T : Component
		{
			// RaycastResult is a struct, so with no match FirstOrDefault yields a default value
			// whose gameObject is null. The next check turns that into a null return.
			RaycastResult raycastResult = uiHits.FirstOrDefault((RaycastResult x) => x.gameObject.GetComponent<T>() != null);
			if (!(raycastResult.gameObject != null))
			{
				return null;
			}
			return raycastResult.gameObject.GetComponent<T>();
		}

		private string GetCurentDocumentPath()
		{
			// An empty stack joins to "", so the path is just "/".
			string[] value = (from x in SceneStackInst.SceneStackList
			select GetSceneTitle(x)).ToArray();
			return "/" + string.Join("/", value);
		}

		/// <summary>
		/// Type checks run in order, and a null sceneData fails every is/as test, so it reaches the
		/// fallback scene name. Other scene types use their SceneName.
		/// </summary>
		private string GetSceneTitle(SceneData sceneData)
		{
			if (sceneData is SceneDataStart)
			{
				return "start";
			}
			SceneDataHouse sceneDataHouse = sceneData as SceneDataHouse;
			if (sceneDataHouse != null)
			{
				return Enum.GetName(typeof(SceneDataHouseType), sceneDataHouse.Type);
			}
			if (sceneData is SceneData24h)
			{
				return "24h";
			}
			SceneDataProduct sceneDataProduct = sceneData as SceneDataProduct;
			if (sceneDataProduct != null)
			{
				return Enum.GetName(typeof(EProductType), sceneDataProduct.ProductType);
			}
			if (sceneData == null)
			{
				return _fallbackScene;
			}
			return sceneData.SceneName;
		}

		private string NormalizeStrings(string input)
		{
			// Example: "House-A" becomes "house_a". ToLower uses the current culture.
			return input.Replace("-", "_").ToLower();
		}
	}
}
