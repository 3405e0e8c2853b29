/*
 * Routes highlight item changes to a HighlightObjects component chosen by its ID string. Every
 * call first looks the component up by scanning the scene, and silently does nothing when no ID
 * matches. The static batch methods forward caller-built collections. The instance methods wrap
 * either one GameObject or its whole hierarchy into items before calling the component's SetItems,
 * AddItems or RemoveItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
  public class HighlightObjectsHelper
  {
    #region Static HighlightObjects Methods

    public static HighlightObjects GetHighlightObjectsComponent(string id)
    {
      // FindObjectsOfType returns only active components and runs on every call. If several share
      // an ID, Array.Find returns the first one in that array, and null if none match.
      return Array.Find(UnityEngine.Object.FindObjectsOfType<HighlightObjects>(), x => x.ID == id);
    }

    /// <summary>
    /// Unlike AddItems and RemoveItems, this does not reject a null or empty collection, so null
    /// reaches the component's SetItems.
    /// </summary>
    public static void SetItems(string id, ICollection<HighlightObjectsItem> items)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null) { return; }

      highlightObjectCmp.SetItems(items);
    }

    public static void AddItems(string id, ICollection<HighlightObjectsItem> items)
    {
      if (items.NullOrEmptyGeneric()) { return; }

      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null) { return; }

      highlightObjectCmp.AddItems(items);
    }

    public static void RemoveItems(string id, ICollection<HighlightObjectsItem> items)
    {
      if (items.NullOrEmptyGeneric()) { return; }

      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null) { return; }

      highlightObjectCmp.RemoveItems(items);
    }

    /// <summary>
    /// Passes null through SetItems. The effect depends on how the subclass's SetItems handles
    /// null.
    /// </summary>
    public static void ClearItems(string id) { SetItems(id, null); }

    #endregion

    #region HighlightObjects Methods Helpers

    /// <summary>
    /// The default mask is int.MaxValue, which sets bits 0 to 30 and so selects every mask entry.
    /// The component lookup runs before the null check on go.
    /// </summary>
    public void AddItem(string id, GameObject go, int materialIndexMask = HighlightObjectsItem.SelectedMaterialsMaskDefault)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      highlightObjectCmp.AddItems(new[] { new HighlightObjectsItem(go, materialIndexMask) });
    }

    public void AddItemHierarchy(string id, GameObject go)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      // GetItemsForHierachy includes go itself plus its active descendants, each with the default
      // mask.
      highlightObjectCmp.AddItems(HighlightObjectsItem.GetItemsForHierachy(go));
    }

    public void SetItem(string id, GameObject go, int materialIndexMask = HighlightObjectsItem.SelectedMaterialsMaskDefault)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      highlightObjectCmp.SetItems(new[] { new HighlightObjectsItem(go, materialIndexMask) });
    }

    public void SetItemHierarchy(string id, GameObject go)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      highlightObjectCmp.SetItems(HighlightObjectsItem.GetItemsForHierachy(go));
    }

    public void RemoveItem(string id, GameObject go, int materialIndexMask = HighlightObjectsItem.SelectedMaterialsMaskDefault)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      highlightObjectCmp.RemoveItems(new[] { new HighlightObjectsItem(go, materialIndexMask) });
    }

    public void RemoveItemHierarchy(string id, GameObject go)
    {
      var highlightObjectCmp = GetHighlightObjectsComponent(id);
      if (highlightObjectCmp == null || go == null) { return; }

      // The removal items are new instances, so whether they match earlier items depends on how
      // the subclass compares them.
      highlightObjectCmp.RemoveItems(HighlightObjectsItem.GetItemsForHierachy(go));
    }

    #endregion
  }
}
