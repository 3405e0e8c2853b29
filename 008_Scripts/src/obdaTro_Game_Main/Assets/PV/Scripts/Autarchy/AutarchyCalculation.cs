/*
 * Turns two float selection widgets into a displayed autarchy figure. Picking a power value finds
 * the matching entry in Entries, refills the consumption widget with that entry's sub-entry
 * consumptions and selects one sub-entry. The selected sub-entry's Autarchy array, read at Index,
 * gives the number written to the text. Each setter in this chain ends in Recalculate, so the text
 * follows every change. Initialize attaches the widget listeners and OnDestroy removes them.
 */
using System.Linq;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget;
using UnityEngine;
using UnityEngine.UI;

public class AutarchyCalculation : MonoBehaviour {
    [SerializeField] private FloatItemSelection _floatItemSelectionPower;
    [SerializeField] private FloatItemSelection _floatItemSelectionConsumption;
    [SerializeField] private Text _textAutarchy;

    private AutarchyCalculationEntry[] _entries;
    public AutarchyCalculationEntry[] Entries {
        get => _entries;
        set {
            if (value == _entries) {
                return;
            }

            _entries = value;
            DotNetHelper.NullOrEmptyGeneric(_entries);
        }
    }

    private AutarchyCalculationEntry _currentEntry;
    private AutarchyCalculationEntry Power {
        get => _currentEntry;
        set {
            if (value == _currentEntry) {
                return;
            }

            _currentEntry = value;
            // The previous sub-entry is read before anything changes so its consumption can be
            // kept across a power change. With a previous consumption of 3000 and new sub-entries
            // of 2000 and 3000, the 3000 sub-entry is chosen. With no match the first sub-entry is
            // used, and with no sub-entries the result is null.
            AutarchyCalculationSubEntry currentConsumption = _currentSubEntry;
            _floatItemSelectionConsumption.Clear();

            if (value != null && !DotNetHelper.NullOrEmptyGeneric(value.SubEntries)) {
                _floatItemSelectionConsumption.Values = value.SubEntries.Select(x => x.Consumption)
                    .ToArray();
            }

            AutarchyCalculationSubEntry newConsumption = value != null && !DotNetHelper.NullOrEmptyGeneric(value.SubEntries)
                ? value.SubEntries[0]
                : null;

            if (value != null && value.SubEntries != null && currentConsumption != null) {
                newConsumption = value.SubEntries.FirstOrDefault(x => x.Consumption == currentConsumption.Consumption) ?? newConsumption;
            }

            Consumption = newConsumption;
            Recalculate();
        }
    }

    private AutarchyCalculationSubEntry _currentSubEntry;
    private AutarchyCalculationSubEntry Consumption {
        get => _currentSubEntry;
        set {
            if (value == _currentSubEntry) {
                return;
            }

            _currentSubEntry = value;
            // The stored index carries over to the new sub-entry unless that sub-entry has no
            // Autarchy values or the index lies beyond their length; then it restarts at 0.
            Index = value == null || DotNetHelper.NullOrEmptyGeneric(value.Autarchy) ||
                    _currentIndex > value.Autarchy.Length
                ? 0
                : _currentIndex;
            Recalculate();
        }
    }

    private uint _currentIndex;
    private uint Index {
        get => _currentIndex;
        set {
            _currentIndex = value;
            Recalculate();
        }
    }

    private float Autarchy {
        set {
            if (_textAutarchy != null) {
                // F0 prints no decimals, so 72.6 shows as 73.
                _textAutarchy.text = value.ToString("F0");
            }
        }
    }

    private void OnDestroy() {
        UnregisterUI();
    }

    private void RegisterUI() {
        // Removing first means repeated calls leave one listener per widget instead of stacking
        // them.
        UnregisterUI();

        if (_floatItemSelectionConsumption) {
            _floatItemSelectionConsumption.ValueChanged.AddListener(HandleFloatItemSelectionConsumptionChanged);
        }

        if (_floatItemSelectionPower) {
            _floatItemSelectionPower.ValueChanged.AddListener(HandleFloatItemSelectionPowerChanged);
        }
    }

    private void UnregisterUI() {
        if (_floatItemSelectionConsumption) {
            _floatItemSelectionConsumption.ValueChanged.RemoveListener(HandleFloatItemSelectionConsumptionChanged);
        }

        if (_floatItemSelectionPower) {
            _floatItemSelectionPower.ValueChanged.RemoveListener(HandleFloatItemSelectionPowerChanged);
        }
    }

    public void Initialize(AutarchyCalculationEntry value) {
        RegisterUI();
    }

    private void HandleFloatItemSelectionPowerChanged(float value) {
        // Entries are matched by exact float equality. No match gives a null Power, which empties
        // the consumption widget and shows 0.
        Power = Entries?.FirstOrDefault(x => x.Power == value);
    }

    private void HandleFloatItemSelectionConsumptionChanged(float value) {
        Consumption = Power.SubEntries.FirstOrDefault(x => x.Consumption == value);
    }

    private void Recalculate() {
        // Falls back to 0 when there is no sub-entry, no Autarchy values or an out-of-range index;
        // with values {40, 55} and Index 2 the text shows 0.
        Autarchy = Consumption == null || DotNetHelper.NullOrEmptyGeneric(Consumption.Autarchy) ||
                   Index >= Consumption.Autarchy.Length
            ? 0
            : Consumption.Autarchy[Index];
    }
}
