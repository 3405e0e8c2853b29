using System;
using UnityEngine;

/// <summary>
/// Autarchy values of one yearly consumption, indexed by the number of battery packs
/// </summary>
[Serializable]
public class AutarchyCalculationSubEntry {
    [SerializeField] private float _consumption;
    [SerializeField] private float[] _autarchy;

    public float Consumption {
        get => _consumption;
        set => _consumption = value;
    }

    public float[] Autarchy {
        get => _autarchy;
        set => _autarchy = value;
    }
}
