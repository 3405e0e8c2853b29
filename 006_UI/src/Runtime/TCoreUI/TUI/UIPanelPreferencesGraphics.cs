/*
 * Drives a graphics settings panel with quality, resolution, fullscreen and auto-rotation
 * controls. Start fills each control, shows only the rows GraphicsHelper says may change, and
 * wires change listeners so any edit enables the Apply button. Apply reads the controls, passes
 * the values to GraphicsHelper and disables the button again. Quality and resolution changes
 * reported from outside are written back into the controls, and each resolution change rebuilds
 * the resolution list. The whole panel hides when no row stays visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	using TComponents;
	using TCore.TUtilities;
	using TCore.TUtilities.TTypes.TUnityExtended;
	using TCore.TUtilities.TStatic;

	/// <summary>
	/// Controls the preferences, graphics panel.
	/// </summary>
	public class UIPanelPreferencesGraphics : MonoBehaviour
	{
		[SerializeField]
		private Button _uiButtonApply;
		[SerializeField]
		private GameObject _goPanelGraphics;

		[SerializeField]
		private UIDropDownExtended _uiDropDownExtendedGraphicsResolution;
		[SerializeField]
		private GameObject _goGraphicsResolution;

		[SerializeField]
		private Toggle _uiToggleGraphicsFullscreen;
		[SerializeField]
		private GameObject _goGraphicsFullscreen;

		[SerializeField]
		private UIDropDownExtended _uiDropDownExtendedGraphicsQuality;
		[SerializeField]
		private GameObject _goGraphicsQuality;

		[SerializeField]
		private Toggle _uiToggleGraphicsAutoRotation;
		[SerializeField]
		private GameObject _goGraphicsAutoRotation;

		/// <summary>
		/// Keys are the formatted option texts, so an option's text finds its resolution when
		/// applying.
		/// </summary>
		private Dictionary<string, Resolution> _resolutionMap = new Dictionary<string, Resolution>();

		#region mono behaviour

		private void Start()
		{
			InitializeQuality();
			RegisterQuality();
			HandleQualityLevelChanged(null, QualitySettings.GetQualityLevel());

			InitializeResolutions();
			RegisterResolution();

			InitializeFullscreen();
			RegisterFullscreen();

			// Current screen size and mode go through the resolution-change handler, which
			// rebuilds the list and selects the matching option and fullscreen state.
			HandleResolutionChanged(null, new ResolutionExtended(Screen.width, Screen.height, Screen.fullScreen));

			InitializeAutoRotation();
			RegisterAutoRotation();
			// The toggle starts on regardless of the device's current setting.
			SetAutoRotation(true);

			_uiButtonApply.onClick.AddListener(PreferencesGraphicsApply);

			CheckHide();
			// Assigning control values above with listeners attached can raise change callbacks
			// that enable Apply; this resets it.
			Applyable(false);

			enabled = false;
		}

		private void OnDestroy()
		{
			UnregisterAutoRotation();
			UnregisterQuality();
			UnregisterFullscreen();
			UnregisterResolution();
			_resolutionMap.Clear();
		}

		#endregion

		#region quality

		private void UnregisterQuality()
		{
			if (_uiDropDownExtendedGraphicsQuality != null)
			{
				_uiDropDownExtendedGraphicsQuality.onValueChanged.RemoveListener(HandleUIValueChanged);
			}
			GraphicsHelper.__onQualityLevelChanged -= HandleQualityLevelChanged;
		}

		private void RegisterQuality()
		{
			if (!GraphicsHelper.CanChangeGraphicsQuality()) return;

			if (_uiDropDownExtendedGraphicsQuality != null)
			{
				// Removing first keeps repeated registration from adding the listener twice.
				UnregisterQuality();
				_uiDropDownExtendedGraphicsQuality.onValueChanged.AddListener(HandleUIValueChanged);
				GraphicsHelper.__onQualityLevelChanged += HandleQualityLevelChanged;
			}
		}

		private void InitializeQuality()
		{
			bool canChangeQuality = GraphicsHelper.CanChangeGraphicsQuality();

			if (_goGraphicsQuality != null)
			{
				_goGraphicsQuality.SetActive(canChangeQuality && _uiDropDownExtendedGraphicsQuality != null);
			}

			if (_uiDropDownExtendedGraphicsQuality != null)
			{
				_uiDropDownExtendedGraphicsQuality.ClearOptionsExtended();

				if (canChangeQuality)
				{
					_uiDropDownExtendedGraphicsQuality.AddOptionsExtended(new List<string>(QualitySettings.names));
				}
			}
		}

		private void SetQuality(int qualityLevel)
		{
			if (_uiDropDownExtendedGraphicsQuality != null)
			{
				// Clamped to a valid option index, e.g. six quality names and level 9 select index
				// 5.
				_uiDropDownExtendedGraphicsQuality.value = Mathf.Clamp(qualityLevel, 0, (QualitySettings.names.Length - 1));
			}
		}

		#endregion

		#region resolution

		private void UnregisterResolution()
		{
			if (_uiDropDownExtendedGraphicsResolution != null)
			{
				_uiDropDownExtendedGraphicsResolution.onValueChanged.RemoveListener(HandleUIValueChanged);
			}

			if (ScreenManager.Instance != null)
			{
				ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
			}
		}

		private void RegisterResolution()
		{
			// Whether resolution can change depends on the current fullscreen state.
			if (!GraphicsHelper.CanChangeGraphicsResolution(Screen.fullScreen)) return;

			if (_uiDropDownExtendedGraphicsResolution != null)
			{
				UnregisterResolution();
				_uiDropDownExtendedGraphicsResolution.onValueChanged.AddListener(HandleUIValueChanged);

				if (ScreenManager.Instance != null)
				{
					ScreenManager.Instance.ResolutionChanged += HandleResolutionChanged;
				}
			}
		}

		private void InitializeResolutions()
		{
			bool canChangeResolutions = GraphicsHelper.CanChangeGraphicsResolution(Screen.fullScreen);

			_resolutionMap.Clear();

			if (_goGraphicsResolution != null)
			{
				// The row shows only when resolution changes are allowed and a dropdown is
				// assigned.
				_goGraphicsResolution.SetActive(canChangeResolutions && _uiDropDownExtendedGraphicsResolution != null);
			}

			if (_uiDropDownExtendedGraphicsResolution != null)
			{
				_uiDropDownExtendedGraphicsResolution.ClearOptions();

				if (canChangeResolutions)
				{
					Resolution[] resolutions = GraphicsHelper.GetResolutions(sortAscending: false, ignoreHz: false);
					List<string> resolutionFormattedList = new List<string>();
					foreach (Resolution resolution in resolutions)
					{
						string textOption = GraphicsHelper.FormatResolution(resolution, 'ˣ');
						// A text equal to an earlier entry's text is skipped, so option texts are
						// unique and each maps to one resolution, in option order.
						if (!_resolutionMap.ContainsKey(textOption))
						{
							_resolutionMap.Add(textOption, resolution);
							resolutionFormattedList.Add(textOption);
						}
					}

					_uiDropDownExtendedGraphicsResolution.AddOptionsExtended(resolutionFormattedList);
				}
			}
		}

		private void SetResolution(Resolution resolution)
		{
			if (_uiDropDownExtendedGraphicsResolution == null || _resolutionMap == null) return;

			// The index counted while walking the map stands for the dropdown option index; the
			// text check below logs a warning when the two disagree.
			int idx = 0;
			foreach (var kvp in _resolutionMap)
			{
				// Stops when the map holds more entries than the dropdown has options.
				if (idx >= _uiDropDownExtendedGraphicsResolution.options.Count)
				{
					return;
				}

				// Matches width and height only, so among entries that share them the first in the
				// map wins.
				if (kvp.Value.width == resolution.width &&
					kvp.Value.height == resolution.height)
				{
					if (_uiDropDownExtendedGraphicsResolution.options[idx].text !=
						GraphicsHelper.FormatResolution(resolution, 'ˣ'))
					{
						Debug.LogWarning("[UIPanelPreferencesGraphics.SetResolution] Resolution index does not match value");
					}
					_uiDropDownExtendedGraphicsResolution.value = idx;
					return;
				}
				idx++;
			}
		}

		#endregion

		#region fullscreen

		private void UnregisterFullscreen()
		{
			if (_uiToggleGraphicsFullscreen != null)
			{
				_uiToggleGraphicsFullscreen.onValueChanged.RemoveListener(HandleUIValueChanged);
			}

			if (ScreenManager.Instance != null)
			{
				ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
			}
		}

		private void RegisterFullscreen()
		{
			if (!GraphicsHelper.CanChangeGraphicsFullscreen()) return;

			if (_uiToggleGraphicsFullscreen != null)
			{
				// This also removes the ResolutionChanged handler added by RegisterResolution, and
				// it is added back below, so the handler ends up subscribed once even when both
				// controls register it.
				UnregisterFullscreen();
				_uiToggleGraphicsFullscreen.onValueChanged.AddListener(HandleUIValueChanged);

				if (ScreenManager.Instance != null)
				{
					ScreenManager.Instance.ResolutionChanged += HandleResolutionChanged;
				}
			}
		}

		private void InitializeFullscreen()
		{
			if (_goGraphicsFullscreen != null)
			{
				_goGraphicsFullscreen.gameObject.SetActive(
					GraphicsHelper.CanChangeGraphicsFullscreen() && _uiToggleGraphicsFullscreen != null);
			}
		}

		private void SetFullscreen(bool isFullscreen)
		{
			if (_uiToggleGraphicsFullscreen != null)
			{
				_uiToggleGraphicsFullscreen.isOn = isFullscreen;
			}
		}

		#endregion

		#region auto rotation

		private void UnregisterAutoRotation()
		{
			if (_uiToggleGraphicsAutoRotation != null)
			{
				_uiToggleGraphicsAutoRotation.onValueChanged.RemoveListener(HandleUIValueChanged);
			}
		}

		private void RegisterAutoRotation()
		{
			if (!GraphicsHelper.CanChangeGraphicsDeviceOrientation()) return;

			if (_uiToggleGraphicsAutoRotation != null)
			{
				_uiToggleGraphicsAutoRotation.onValueChanged.AddListener(HandleUIValueChanged);
			}
		}

		private void InitializeAutoRotation()
		{
			bool canChangeAutoRotation = GraphicsHelper.CanChangeGraphicsDeviceOrientation();

			if (_goGraphicsAutoRotation != null)
			{
				_goGraphicsAutoRotation.SetActive(canChangeAutoRotation && _uiToggleGraphicsAutoRotation != null);
			}
		}

		private void SetAutoRotation(bool value)
		{
			if (_uiToggleGraphicsAutoRotation != null)
			{
				_uiToggleGraphicsAutoRotation.isOn = value;
			}
		}

		#endregion

		#region event listeners

		/// <summary>
		/// Both overloads, for dropdown indices and toggles, only mark the settings as changed;
		/// nothing takes effect until Apply.
		/// </summary>
		public void HandleUIValueChanged(int value)
		{
			Applyable(true);
		}

		public void HandleUIValueChanged(bool value)
		{
			Applyable(true);
		}

		public void PreferencesGraphicsApply()
		{
			// Quality, fullscreen and resolution start from their current values and take the
			// control's value only when GraphicsHelper allows the change and the control exists.
			int newGraphicsQuality = QualitySettings.GetQualityLevel();
			if (GraphicsHelper.CanChangeGraphicsQuality())
			{
				if (_uiDropDownExtendedGraphicsQuality != null)
				{
					newGraphicsQuality = Mathf.Clamp(_uiDropDownExtendedGraphicsQuality.value, 0,
						QualitySettings.names.Length);
				}
			}

			// Quality is set on every apply, even when unchanged.
			GraphicsHelper.SetQualityLevel(newGraphicsQuality);

			bool newFullscreen = Screen.fullScreen;

			if (GraphicsHelper.CanChangeGraphicsFullscreen())
			{
				if (_uiToggleGraphicsFullscreen != null)
				{
					newFullscreen = _uiToggleGraphicsFullscreen.isOn;
				}
			}

			int newResolutionWidth = Screen.width;
			int newResolutionHeight = Screen.height;
			// The permission is checked against the current fullscreen state, not the toggle's new
			// value.
			if (GraphicsHelper.CanChangeGraphicsResolution(Screen.fullScreen))
			{
				if (_uiDropDownExtendedGraphicsResolution != null)
				{
					// The index check keeps an out-of-range dropdown value from reading past the
					// options.
					if (_uiDropDownExtendedGraphicsResolution.options != null && 
						_uiDropDownExtendedGraphicsResolution.value < _uiDropDownExtendedGraphicsResolution.options.Count)
					{
						string resolutionString = _uiDropDownExtendedGraphicsResolution.options[_uiDropDownExtendedGraphicsResolution.value].text;
						if (_resolutionMap.TryGetValue(resolutionString, out Resolution resolution))
						{
							newResolutionWidth = resolution.width;
							newResolutionHeight = resolution.height;
						}
						else
						{
							Debug.LogWarning("[UIPanelPreferencesGraphics.PreferencesGraphicsApply] Resolution " + resolutionString + " not in list");
						}
					}
				}
			}
			GraphicsHelper.SetResolution(newResolutionWidth, newResolutionHeight, newFullscreen);

			// Without permission or a toggle, auto rotation is requested on.
			bool newAutoRotation = true;
			if (GraphicsHelper.CanChangeGraphicsDeviceOrientation())
			{
				if (_uiToggleGraphicsAutoRotation != null)
				{
					newAutoRotation = _uiToggleGraphicsAutoRotation.isOn;
				}
			}
			GraphicsHelper.SetDeviceAutoRotation(newAutoRotation);

			Applyable(false);
		}

		private void Applyable(bool value)
		{
			// Apply is clickable only between an edit and the next apply.
			_uiButtonApply.interactable = value;
		}

		public void HandleQualityLevelChanged(object sender, int qualityLevel)
		{
			SetQuality(qualityLevel);
		}

		public void HandleResolutionChanged(object sender, ResolutionExtended resolution)
		{
			// Listeners come off before the controls are rebuilt and set, so the refresh itself
			// does not enable Apply, and they go back on afterwards.
			UnregisterResolution();
			UnregisterFullscreen();

			InitializeResolutions();
			InitializeFullscreen();
			SetResolution(resolution.Resolution);
			SetFullscreen(resolution.Fullscreen);

			RegisterResolution();
			RegisterFullscreen();

			// Row visibility may have changed with the new fullscreen state, so the panel's
			// visibility is recomputed.
			CheckHide();
		}

		#endregion

		#region ui helper

		private void CheckHide()
		{
			// Without a panel object nothing is hidden; otherwise the panel shows if at least one
			// row is active itself, ignoring its parents.
			if (_goPanelGraphics == null) return;

			bool show = false;
			show |= _goGraphicsResolution != null && _goGraphicsResolution.activeSelf;
			show |= _goGraphicsFullscreen != null && _goGraphicsFullscreen.activeSelf;
			show |= _goGraphicsQuality != null && _goGraphicsQuality.activeSelf;
			show |= _goGraphicsAutoRotation != null && _goGraphicsAutoRotation.activeSelf;
			_goPanelGraphics.SetActive(show);
		}

		#endregion
	}
}
