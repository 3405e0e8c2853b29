using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

/// <summary>
/// Generates and visualizes the module matrix
/// </summary>
public class ModuleMatrix : MonoBehaviour
{
  /// <summary>
  /// Prefab to instantiate
  /// </summary>
  [SerializeField]
  private GameObject _prefab;

  /// <summary>
  /// Parent root
  /// </summary>
  [SerializeField]
  private Transform _root;

  /// <summary>
  /// X-axis
  /// </summary>
  [SerializeField]
  private Transform _axisX;

  /// <summary>
  /// Y-axis
  /// </summary>
  [SerializeField]
  private Transform _axisY;


  /// <summary>
  /// Array of instances
  /// </summary>
  private GameObject[] _instances;

  /// <summary>
  /// Instances dimension
  /// </summary>
  private Vector2Int _instancesDimension;


  /// <summary>
  /// Get instances array
  /// </summary>
  public GameObject[] Instances
  {
    get
    {
      return _instances;
    }
  }

  /// <summary>
  /// Get instances dimension as vector n by m
  /// </summary>
  public Vector2Int InstancesDimension
  {
    get
    {
      return _instancesDimension;
    }
  }


  /// <summary>
  /// Handle matrix changed from the configurator
  /// </summary>
  /// <param name="data"></param>
  public void HandleMatrixChanged(NxMMatrixConfigurator.MatrixChangedData data)
  {
    // Create matrix if needed
    if (_instances == null)
    {
      // The pool is built once at the maximum range size; later range changes do not resize it.
      CreateInstances(data.NRange.Value, data.MRange.Value);
    }
    if (_instances == null)
    {
      return;
    }

    // Set active or not
    int n = data.N;
    int m = data.M;
    int nRange = data.NRange.Value;
    int mRange = data.MRange.Value;
    for (int im = 0; im < mRange; ++im)
    {
      for (int iN = 0; iN < nRange; ++iN)
      {
        // Row-major layout: with nRange 5, column 2 of row 1 is index 7.
        int index = im * nRange + iN;
        // Shows the top-left n x m block and hides the rest.
        _instances[index].SetActive(iN < n && im < m);
      }
    }
  }


  /// <summary>
  /// Create instances
  /// </summary>
  /// <param name="n"></param>
  /// <param name="m"></param>
  private void CreateInstances(int n, int m)
  {
    // Dot generate if called with wrong parameters
    if (_prefab == null || _root == null || n * m <= 0 || (_instances != null && n * m == _instances.Length))
    {
      // n * m <= 0 rules out empty and negative sizes; a pool of the same length is not rebuilt.
      return;
    }

    _instances = new GameObject[n * m];
    _instancesDimension.x = n;
    _instancesDimension.y = m;

    // Origin
    Vector3 origin = _root.position;

    // x-offset
    Vector3 offsetX = _axisX.position - _root.position;

    // y-offset
    Vector3 offsetY = _axisY.position - _root.position;

    // Create instances
    for (int im = 0; im < m; ++im)
    {
      for (int iN = 0; iN < n; ++iN)
      {
        // Index
        int index = im * n + iN;

        GameObject instance = Instantiate(_prefab, _root);
        _instances[index] = instance;
        instance.name += $"_{iN}x{im}";



        // Created inactive; HandleMatrixChanged decides which are shown.
        instance.SetActive(false);
        // Steps along the vectors from root to the axis objects, e.g. item (2, 1) sits at origin +
        // 2 * offsetX + offsetY.
        instance.transform.position = origin + (iN * offsetX) + (im * offsetY);
      }
    }
  }





  /// <summary>
  /// Get module object instance by indices
  /// </summary>
  /// <param name="n"></param>
  /// <param name="m"></param>
  /// <returns></returns>
  public GameObject GetObjectInstance(int n, int m)
  {
    if (_instances == null)
    {
      return null;
    }

    // Same row-major layout as CreateInstances; an index past the end returns null.
    int index = m * _instancesDimension.x + n;
    if (index >= _instances.Length)
    {
      return null;
    }

    return _instances[index];
  }


}
