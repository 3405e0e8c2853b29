using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

/// <summary>
/// Configure class used from the editor
/// </summary>
public class NxMMatrixConfiguratorConfigure : MonoBehaviour
{
  /// <summary>
  /// Configure value n
  /// </summary>
  [SerializeField]
  private int _n;

  /// <summary>
  /// Configure value m
  /// </summary>
  [SerializeField]
  private int _m;

  /// <summary>
  /// N range
  /// </summary>
  [SerializeField]
  private PairIntInt _nRange;

  /// <summary>
  /// M range
  /// </summary>
  [SerializeField]
  private PairIntInt _mRange;

  /// <summary>
  /// Reference to matrix configurator
  /// </summary>
  [SerializeField]
  private NxMMatrixConfigurator matrixConfigurator;


  /// <summary>
  /// Set values into reference
  /// </summary>
  public void Set()
  {
    if (matrixConfigurator == null)
    {
      return;
    }

    // Key is the minimum and Value the maximum of each range; _n and _m are clamped to them in
    // Set, and both ranges must be assigned in the inspector.
    matrixConfigurator.Configure(_n, _m, _nRange.Key, _nRange.Value, _mRange.Key, _mRange.Value);
  }
}
