using System;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Configures n x m matrix
/// </summary>
public class NxMMatrixConfigurator : MonoBehaviour
{
  /// <summary>
  /// On matrix changeed
  /// </summary>
  [SerializeField]
  [ReorderableEvent]
  private MatrixChangedDataArgumentEvent _matrixChanged;

  /// <summary>
  /// Number of columns
  /// </summary>
  private int _n;

  /// <summary>
  /// Number of rows
  /// </summary>
  private int _m;

  /// <summary>
  /// Range for n
  /// </summary>
  private PairIntInt _nRange;

  /// <summary>
  /// Range for m
  /// </summary>
  private PairIntInt _mRange;


  /// <summary>
  /// Get or Set n
  /// </summary>
  public int N
  {
    get
    {
      return _n;
    }
    set
    {
      // N and M go through Set, so clamping and the change check apply.
      Set(value, _m);
    }
  }

  /// <summary>
  /// Get or Set m
  /// </summary>
  public int M
  {
    get
    {
      return _m;
    }
    set
    {
      Set(_n, value);
    }
  }


  /// <summary>
  /// Configure
  /// </summary>
  /// <param name="n"></param>
  /// <param name="m"></param>
  /// <param name="nMin"></param>
  /// <param name="nMax"></param>
  /// <param name="mMin"></param>
  /// <param name="mMax"></param>
  public void Configure(int n, int m, int nMin, int nMax, int mMin, int mMax)
  {
    // Set range values
    if (_nRange == null)
    {
      // Set reads both ranges, so Configure must run before Set, N or M.
      _nRange = new PairIntInt();
    }
    _nRange.Key = nMin;
    _nRange.Value = nMax;

    if (_mRange == null)
    {
      _mRange = new PairIntInt();
    }
    _mRange.Key = mMin;
    _mRange.Value = mMax;

    Set(n, m);
  }


  /// <summary>
  /// Set n and m
  /// </summary>
  /// <param name="n"></param>
  /// <param name="m"></param>
  public void Set(int n, int m)
  {
    // Clamp
    n = Mathf.Clamp(n, _nRange.Key, _nRange.Value);
    // Clamped to Key..Value, e.g. with range 1..10, n = 12 becomes 10.
    m = Mathf.Clamp(m, _mRange.Key, _mRange.Value);

    // Check dimension
    if (n == _n && m == _m)
    {
      // Fields start at 0, so a first Set that clamps to 0 x 0 raises no event.
      return;
    }

    // A range change in Configure with unchanged n and m raises no event, so listeners keep the
    // old ranges.
    _n = n;
    _m = m;

    // Notify
    OnMatrixChanged();
  }


  /// <summary>
  /// Matrix changed
  /// </summary>
  private void OnMatrixChanged()
  {
    if (_matrixChanged != null)
    {
      // Ranges are copied into new pairs, so listeners cannot change the configurator's ranges.
      _matrixChanged.Invoke(new MatrixChangedData()
      {
        N = _n,
        M = _m,
        NRange = new PairIntInt()
        {
          Key = _nRange.Key,
          Value = _nRange.Value
        },
        MRange = new PairIntInt()
        {
          Key = _mRange.Key,
          Value = _mRange.Value
        }
      });
    }
  }




  /// <summary>
  /// Matrix changed event data class
  /// </summary>
  public class MatrixChangedData
  {
    /// <summary>
    /// Get or set N
    /// </summary>
    public int N
    {
      get;
      set;
    }

    /// <summary>
    /// Get or set M
    /// </summary>
    public int M
    {
      get;
      set;
    }

    /// <summary>
    /// Range for n
    /// </summary>
    public PairIntInt NRange
    {
      get;
      set;
    }

    /// <summary>
    /// Range for m
    /// </summary>
    public PairIntInt MRange
    {
      get;
      set;
    }
  }


  /// <summary>
  /// Unity event with one arguments
  /// </summary>
  [Serializable]
  public class MatrixChangedDataArgumentEvent : UnityEvent<MatrixChangedData>
  {
  }
}
