using System;
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TCamera;
using NordaVan.TCoreUI.TUI;
using NordaVan.TCoreUI.TUI.TComponents;
using NordaVan.TCoreUI.TUI.TComponents.UI;
using UnityEngine;

/// <summary>
/// Picks the matrix size by dragging: the module whose screen position is nearest the pointer
/// becomes the new N x M corner.
/// </summary>
public class ModuleConfiguratorHandleUI : MonoBehaviour
{
  /// <summary>
  /// Matrix configurator reference
  /// </summary>
  [SerializeField]
  private NxMMatrixConfigurator _nxMMatrixConfigurator;

  /// <summary>
  /// Module matrix instance
  /// </summary>
  [SerializeField]
  private ModuleMatrix _moduleMatrix;

  /// <summary>
  /// Reference to UI link to transform
  /// </summary>
  [SerializeField]
  private UILink2DToTransform _uILink2DToTransform;



  /// <summary>
  /// Array of items corresponding to each module
  /// </summary>
  private Item[] _items;





  /// <summary>
  /// Handle matrix configurator matrix change
  /// </summary>
  /// <param name="data"></param>
  public void HandleMatrixChanged(NxMMatrixConfigurator.MatrixChangedData data)
  {
    if (_moduleMatrix == null || _uILink2DToTransform == null)
    {
      return;
    }

    // Configurator counts are 1-based and matrix indices 0-based, so N = 3, M = 2 selects instance
    // (2, 1).
    GameObject obj = _moduleMatrix.GetObjectInstance(data.N - 1, data.M - 1);
    if (obj == null)
    {
      return;
    }

    _uILink2DToTransform.TransformTarget = obj.transform;
  }


  /// <summary>
  /// Listens to UIHandleDrag OnDragStart
  /// </summary>
  /// <param name="eventData"></param>
  public void HandleUIDragStart(UIHandle.EventData eventData)
  {
    if (_moduleMatrix == null || _moduleMatrix.Instances == null)
    {
      return;
    }

    Camera camera = CameraManager.CurrentCamera;
    if (camera == null)
    {
      return;
    }

    // Check items lenght
    Vector2Int dimension = _moduleMatrix.InstancesDimension;
    // Items are reused between drags and reallocated only when the grid size changes, e.g. a 4 x 3
    // grid needs 12 items.
    if (_items == null || _items.Length != dimension.x * dimension.y)
    {
      _items = new Item[(dimension.x * dimension.y)];
    }

    int index = 0;
    for (int m = 0; m < dimension.y; ++m)
    {
      for (int n = 0; n < dimension.x; ++n)
      {
        Item item = _items[index];
        if (item == null)
        {
          item = new Item();
          _items[index] = item;
        }
        ++index;

        GameObject obj = _moduleMatrix.GetObjectInstance(n, m);
        item.Distance = float.MaxValue;
        item.Indices = new Vector2Int(n, m);

        if (obj != null)
        {
          // Projected once at drag start with the camera current then, so camera moves during the
          // drag are not reflected.
          item.ViewPosition = (Vector2)camera.WorldToScreenPoint(obj.transform.position);
        }

      }
    }



  }


  /// <summary>
  /// Handle UI drag
  /// </summary>
  /// <param name="eventData"></param>
  public void HandleUIDrag(UIHandle.EventData eventData)
  {
    if (_items == null || _items.Length == 0 || _moduleMatrix == null)
    {
      return;
    }

    // Calculate distance between mouse position and calculate
    Vector2 mousePosition = eventData.PointerEventData.position;
    // The sort below reorders _items in place, so array position stops matching grid position;
    // each item carries its grid position in Indices.
    foreach (Item item in _items)
    {
      // Squared distance keeps the same order as distance without a square root.
      item.Distance = (item.ViewPosition - mousePosition).sqrMagnitude;
    }

    // Sort items
    Array.Sort(_items, new ItemComparer());

    // Pick first item
    Item itemFirst = _items[0];

    // Update matrix config
    _nxMMatrixConfigurator.Set(itemFirst.Indices.x + 1, itemFirst.Indices.y + 1);
  }




  /// <summary>
  /// Item class
  /// </summary>
  private class Item
  {
    /// <summary>
    /// Position in the view
    /// </summary>
    public Vector2 ViewPosition
    {
      get;
      set;
    }

    /// <summary>
    /// Distance from mouse position
    /// </summary>
    public float Distance
    {
      get;
      set;
    }

    /// <summary>
    /// Indice of item
    /// </summary>
    public Vector2Int Indices
    {
      get;
      set;
    }
  }


  /// <summary>
  /// Item comparer
  /// </summary>
  private class ItemComparer : IComparer
  {
    /// <summary>
    /// Compare two items by distance
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public int Compare(object x, object y)
    {
      Item itemX = x as Item;
      Item itemY = y as Item;

      // Null entries sort after every item, so _items[0] is an item whenever the array holds one.
      if (itemX == null && itemY == null)
      {
        return 0;
      }

      if (itemX == null)
      {
        return 1;
      }

      if (itemY == null)
      {
        return -1;
      }

      return itemX.Distance.CompareTo(itemY.Distance);
    }
  }
}
