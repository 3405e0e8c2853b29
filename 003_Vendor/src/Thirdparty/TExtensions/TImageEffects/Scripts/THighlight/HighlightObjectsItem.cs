using System.Collections.Generic;
using UnityEngine;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
  public class HighlightObjectsItem
  {
    #region Constants

    /// <summary>
    /// int.MaxValue is 0x7FFFFFFF, so all 31 non-sign bits are set and every mask index below is
    /// selected.
    /// </summary>
    public const int SelectedMaterialsMaskDefault = int.MaxValue;

    #endregion

    #region Properties

    /// <summary>
    /// Game object to shade/highlight.
    /// </summary>
    public GameObject GameObject { get; private set; }

    /// <summary>
    /// Selected Materials Mask.<para/>
    /// 0, No Range,   R,    0b_0000_0001<para/>
    /// 1, No Range,   G,    0b_0000_0010<para/>
    /// 2, No Range,   B,    0b_0000_0100<para/>
    /// 3, No Range,   Alpha, 0b_0000_1000<para/>
    /// 4, Range-Top,  R,    0b_0001_0000<para/>
    /// 5, Range-Top,  G,    0b_0010_0000<para/>
    /// 6, Range-Top,  B,    0b_0100_0000<para/>
    /// 7, Range-Top,  Alpha, 0b_1000_0000<para/>
    /// 8, Range-Back,  R,   0b_0000_0000_0001_0000_0000<para/>
    /// 9, Range-Back,  G,   0b_0000_0000_0010_0000_0000<para/>
    /// 10,Range-Back, B,   0b_0000_0000_0100_0000_0000<para/>
    /// 11,Range-Back, Alpha,0b_0000_0000_1000_0000_0000
    /// </summary>
    public int SelectedMaterialsMask { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Only 1 constructor is used on purpose to be friendly with C++, DX or other languages.
    /// </summary>
    /// <param name="go">Game Object. Not null</param>
    /// <param name="selectedMaterialsMask">Selected Materials Mask</param>
    public HighlightObjectsItem(GameObject go, int selectedMaterialsMask = SelectedMaterialsMaskDefault)
    {
      GameObject = go;
      SelectedMaterialsMask = selectedMaterialsMask;
    }

    public static ICollection<HighlightObjectsItem> GetItemsForHierachy(GameObject go, bool includeInactive = false)
    {
      // Null input gives null, not an empty array. The AddItems, SetItems and RemoveItems callers
      // above accept that.
      if (go == null) { return null; }

      // Every GameObject has a Transform, so this yields one entry per object, starting with go.
      // If go is inactive and includeInactive is false, the result is empty.
      var transforms = go.GetComponentsInChildren<Transform>(includeInactive);
      var items = new HighlightObjectsItem[transforms.Length];

      for (var i = 0; i < transforms.Length; i++)
      {
        items[i] = new HighlightObjectsItem(transforms[i].gameObject, SelectedMaterialsMaskDefault);
      }

      return items;
    }

    #endregion
  }
}
