/*
 * Base for a camera-side highlight component whose subclasses decide how items are stored and
 * drawn. The batch add and remove methods skip null or empty collections and otherwise call the
 * single-item abstract methods once per item. ID is the key HighlightObjectsHelper uses to find a
 * component in the scene. The static helpers load a shader and build a hidden material from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
  public abstract class HighlightObjects : MonoBehaviour, IMigrateableComponent
  {
    #region Fields

    [SerializeField]
    private string _id;

    private Camera _cameraCached;

    #endregion

    #region Properties

    protected Camera CameraCached
    {
      get
      {
        // Unity's overloaded null check also treats a destroyed Camera as null, so the lookup on
        // this GameObject is repeated until one is found.
        if (_cameraCached == null)
        {
          _cameraCached = GetComponent<Camera>();
        }

        return _cameraCached;
      }
    }

    public string ID
    {
      get
      {
        return _id;
      }

      set
      {
        _id = value;
      }
    }

    #endregion

    #region Methods

    public abstract void SetItems(ICollection<HighlightObjectsItem> items);

    public virtual void AddItems(ICollection<HighlightObjectsItem> items)
    {
      if (items.NullOrEmptyGeneric()) { return; }

      foreach (var item in items)
      {
        AddItem(item);
      }
    }

    public abstract void AddItem(HighlightObjectsItem item);

    public virtual void RemoveItems(ICollection<HighlightObjectsItem> items)
    {
      if (items.NullOrEmptyGeneric()) { return; }

      foreach (var item in items)
      {
        RemoveItem(item);
      }
    }

    public abstract void RemoveItem(HighlightObjectsItem item);

    public static Shader FindShader(string shaderPath)
    {
      var s = Shader.Find(shaderPath);
      if (s == null)
      {
        Debug.LogWarning("[HighlightObjectsHelper.FindShader] Can't find shader " + shaderPath);
      }
      return s;
    }

    public static Material CreateMaterialFromShader(Shader shader)
    {
      // Returns null for a missing shader or one the current GPU cannot run, so callers must check
      // the result.
      if (shader == null || shader.isSupported == false) 
      { 
        return null; 
      }

      var m = MaterialHelper.Instantiate(shader);
      // HideAndDontSave keeps the material out of the hierarchy and out of saved scenes, so the
      // caller has to destroy it.
      m.hideFlags |= 
        HideFlags.HideAndDontSave;
      
      return m;
    }

    #endregion

    #region Migration Methods

    public abstract MonoBehaviour CopyTo(GameObject target);
    public abstract MonoBehaviour MoveTo(GameObject target);

    #endregion
  }
}
