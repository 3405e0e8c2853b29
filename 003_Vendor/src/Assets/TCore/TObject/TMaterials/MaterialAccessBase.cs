/*
 * Serializable handle to one slot of a Renderer's sharedMaterials array, identified by renderer
 * and index. IsValid guards every read and write: an invalid handle returns null from Material and
 * ignores assignments. InstantiateMaterial swaps the slot for whatever material
 * MaterialHelper.InstantiateIfNonRuntime returns.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCore.TObject.TMaterials
{
  [System.Serializable]
  public class MaterialAccessBase
  {
    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public Renderer Renderer
    {
      get
      {
        return _renderer;
      }
      set
      {
        _renderer = value;
      }
    }

    /// <summary>
    /// Index for Renderer.sharedMaterials array.
    /// </summary>
    public int MaterialIndex
    {
      get
      {
        return _materialIndex;
      }
      set
      {
        _materialIndex = value;
      }
    }

    public bool IsValid
    {
      get
      {
        // Valid only for an assigned renderer and an index inside its current array; with two
        // materials, indices 0 and 1 pass and 2 fails. The length is read again on each check, so
        // changing the renderer's materials can invalidate a handle.
        return (
          (_renderer != null) &&
          (_materialIndex >= 0) &&
          (_materialIndex < _renderer.sharedMaterials.Length)
        );
      }
    }

    public Material Material
    {
      get
      {
        if (!IsValid)
          return null;

        return _renderer.sharedMaterials[_materialIndex];
      }
      set
      {
        if (!IsValid)
          return;

        // Renderer.sharedMaterials returns a copy, so the slot is changed on that copy and the
        // whole array is assigned back; editing the returned array alone would not update the
        // renderer.
        Material[] materialsRenderer = _renderer.sharedMaterials;
        materialsRenderer[_materialIndex] = value;
        _renderer.sharedMaterials = materialsRenderer;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] protected Renderer _renderer;
    [SerializeField] protected int _materialIndex;

    #endregion //Fields

    #region Constructor

    //
    // Constructor
    // ---------------------------------------------------------------------//
    //

    public MaterialAccessBase(Renderer renderer, int materialIndex)
    {
      _renderer = renderer;
      _materialIndex = materialIndex;
    }

    #endregion //Constructor

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    /// <summary>
    /// Instantiates the material if not at runtime.
    /// This prevents the material in project files from being modified until runtime.
    /// </summary>
    public void InstantiateMaterial()
    {
      Material materialInstantiated = MaterialHelper.InstantiateIfNonRuntime(Material);
      // Writes back only when a different material came back, which skips a needless array
      // reassignment; each read of Material fetches sharedMaterials again.
      if (Material != materialInstantiated)
        Material = materialInstantiated;
    }

    //
    // --------------
    //

    public override string ToString()
    {
      // For log output; the renderer is formatted by its own ToString.
      return "_renderer: " + _renderer + " _materialIndex: " + _materialIndex;
    }

    #endregion // Methods (Functions)
  }
}
