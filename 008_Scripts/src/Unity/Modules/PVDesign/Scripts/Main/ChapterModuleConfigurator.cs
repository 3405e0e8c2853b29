/*
 * Reads the module configurator resource once at Start and pushes its settings into the specs
 * panel and three value selection widgets. GetResource runs first and fills _resource, which every
 * later step reads. Power per module, insolation and bifaciality follow one pattern: each is
 * asserted present and, if its value list is non-empty, its first value and multiplier go to the
 * specs, then the widget, when assigned, gets values, decimals, default and unit before
 * Initialize. Bifaciality also wires its widget's value changes to the specs notice. Module size,
 * gap, number formats and unit labels are then copied without further checks.
 */
using NordaVan.TCore.TDebug;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using NordaVan.TCoreUI.TUI.TComponents;
using VerticalSelectionWidget = NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget;
using UnityEngine;

/// <summary>
/// Module configurator chapter specific logic
/// </summary>
public class ChapterModuleConfigurator : MonoBehaviour
{
  /// <summary>
  /// Spec instance
  /// </summary>
  [SerializeField]
  private UIModuleConfiguratorSpecs _uiModuleConfiguratorSpecs;

  /// <summary>
  /// Reference to module power per module selection widget
  /// </summary>
  [SerializeField]
  private VerticalSelectionWidget.FloatItemSelection _floatItemSelectionPowerPerModule;

  /// <summary>
  /// Reference to insolation selection widget
  /// </summary>
  [SerializeField]
  private VerticalSelectionWidget.FloatItemSelection _floatItemSelectionInsolation;

  /// <summary>
  /// Reference to bifaciality selection widget
  /// </summary>
  [SerializeField]
  private VerticalSelectionWidget.FloatItemSelection _floatItemSelectionBifaciality;

  /// <summary>
  /// Text ID for x unit dimension
  /// </summary>
  [SerializeField]
  private UILocalisedText _dimensionsXUnit;

  /// <summary>
  /// Text ID for y unit dimension
  /// </summary>
  [SerializeField]
  private UILocalisedText _dimensionsYUnit;




  /// <summary>
  /// Resource reference
  /// </summary>
  private ROModuleConfigurator _resource;







  /// <summary>
  /// Unity start method
  /// </summary>
  private void Start()
  {
    // Initialize resource
    GetResource();

    // Stop if resource is null
    if (_resource == null || _uiModuleConfiguratorSpecs == null)
    {
      // Returning here skips all widget setup, so every widget keeps its scene configuration; this
      // happens when ResourceManager has no instance, the resource is not found or no specs panel
      // is assigned.
      return;
    }

    // Power per module
    if (DebugHelper.Assert(_resource.PowerPerModule != null, $"[{nameof(ChapterModuleConfigurator)}.{nameof(Start)}] Resource power per module missing", this) && !DotNetHelper.NullOrEmptyGeneric(_resource.PowerPerModule.Values))
    {
      // Pass values
      _uiModuleConfiguratorSpecs.PowerPerModule = _resource.PowerPerModule.Values[0];
      // The specs start from the first entry of the value list, not from DefaultValue, which only
      // goes to the widget; the multiplier is copied alongside.
      _uiModuleConfiguratorSpecs.PowerPerModuleMultiplier = _resource.PowerPerModule.CalculationMultiplier;

      // The widget is optional: the specs still receive their starting value and multiplier
      // without it.
      if (_floatItemSelectionPowerPerModule != null)
      {
        _floatItemSelectionPowerPerModule.Values = _resource.PowerPerModule.Values;
        _floatItemSelectionPowerPerModule.Decimals = _resource.PowerPerModule.Decimals;
        _floatItemSelectionPowerPerModule.DefaultValue = _resource.PowerPerModule.DefaultValue;
        _floatItemSelectionPowerPerModule.UnitID = _resource.PowerPerModule.UnitID;
        // Initialize runs only after values, decimals, default and unit have all been assigned.
        _floatItemSelectionPowerPerModule.Initialize();
      }
    }

    // Insolation
    if (DebugHelper.Assert(_resource.Insolation != null, $"[{nameof(ChapterModuleConfigurator)}.{nameof(Start)}] Resource insolation missing", this) && !DotNetHelper.NullOrEmptyGeneric(_resource.Insolation.Values))
    {
      // Pass values
      _uiModuleConfiguratorSpecs.InsolationValue = _resource.Insolation.Values[0];
      // Same pattern as power per module: the first listed value and the multiplier go to the
      // specs.
      _uiModuleConfiguratorSpecs.InsolationValueMultiplier = _resource.Insolation.CalculationMultiplier;

      if (_floatItemSelectionInsolation != null)
      {
        _floatItemSelectionInsolation.Values = _resource.Insolation.Values;
        _floatItemSelectionInsolation.Decimals = _resource.Insolation.Decimals;
        _floatItemSelectionInsolation.DefaultValue = _resource.Insolation.DefaultValue;
        _floatItemSelectionInsolation.UnitID = _resource.Insolation.UnitID;
        _floatItemSelectionInsolation.Initialize();
      }
    }

    // Bifaciality
    if (DebugHelper.Assert(_resource.Bifaciality != null, $"[{nameof(ChapterModuleConfigurator)}.{nameof(Start)}] Resource bifaciality missing", this) && !DotNetHelper.NullOrEmptyGeneric(_resource.Bifaciality.Values))
    {
      // Pass values
      _uiModuleConfiguratorSpecs.Bifaciality = _resource.Bifaciality.Values[0];
      // Same pattern again, using the first bifaciality value and its multiplier.
      _uiModuleConfiguratorSpecs.BifacialityMultiplier = _resource.Bifaciality.CalculationMultiplier;

      if (_floatItemSelectionBifaciality != null)
      {
        _floatItemSelectionBifaciality.Values = _resource.Bifaciality.Values;
        _floatItemSelectionBifaciality.Decimals = _resource.Bifaciality.Decimals;
        _floatItemSelectionBifaciality.DefaultValue = _resource.Bifaciality.DefaultValue;
        _floatItemSelectionBifaciality.UnitID = _resource.Bifaciality.UnitID;
        // The notice is hidden and the listener added only after Initialize, so any value change
        // raised during initialization does not show the notice; both steps are skipped when no
        // bifaciality widget is assigned.
        _floatItemSelectionBifaciality.Initialize();

        // Hide bifaciality notice
        _uiModuleConfiguratorSpecs.HideBifacialityNotice();

        // Subscribe change value
        _floatItemSelectionBifaciality.ValueChanged.AddListener(_uiModuleConfiguratorSpecs.ShowBifacialityNotice);
      }
    }

    // Module dimension
    _uiModuleConfiguratorSpecs.ModuleDimension = new Vector2(_resource.ModuleWidth, _resource.ModuleHeight);
    // Size and gap are set even if every value block above was skipped; x holds width or
    // horizontal distance, y holds height or vertical distance.
    _uiModuleConfiguratorSpecs.ModuleGapDimension = new Vector2(_resource.ModuleDistanceHorizontal, _resource.ModuleDistanceVertical);

    // Module format
    _uiModuleConfiguratorSpecs.FormatDimension = _resource.ModuleWidthHeightDecimals;
    // Format values are passed through unchanged; the specs panel applies them.
    _uiModuleConfiguratorSpecs.FormatPower = _resource.PowerDecimalsFormat;
    _uiModuleConfiguratorSpecs.FormatYield = _resource.YieldDecimalsFormat;

    // Dimensions unit text
    if (_dimensionsXUnit != null)
    {
      // Both axis labels receive the same unit ID, so width and height always show one unit.
      _dimensionsXUnit.ID = _resource.ModuleWidthHeightUnitID;
    }

    if (_dimensionsYUnit != null)
    {
      _dimensionsYUnit.ID = _resource.ModuleWidthHeightUnitID;
    }


  }


  /// <summary>
  /// Get resource
  /// </summary>
  private void GetResource()
  {
    // Without a ResourceManager, _resource keeps its previous value, null on first use, and Start
    // then stops.
    if (ResourceManager.Instance == null)
    {
      return;
    }

    ResourceSourceDefinition resourceDefinition = ResourceObjectHelper.GetResourceDefinitionModuleConfigurator();
    // The lookup is keyed by the definition's ID; a null result is caught by the check in Start.
    _resource = ResourceManager.Instance.GetSource<ROModuleConfigurator>(resourceDefinition.ID);
  }



}
