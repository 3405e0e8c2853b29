using System;
using UnityEngine;

/// <summary>
/// Autarchy values of one solar system power, per yearly consumption
/// </summary>
[Serializable]
public class AutarchyCalculationEntry {
    [SerializeField] private float _power;
    [SerializeField] private AutarchyCalculationSubEntry[] _subEntries;

    public float Power {
        get => _power;
        set => _power = value;
    }

    public AutarchyCalculationSubEntry[] SubEntries {
        get => _subEntries;
        set => _subEntries = value;
    }
}
