using UnityEngine;
using NordaVan.TCore.TInput;
using NordaVan.TCoreContent.TTools;

/// <summary>
/// Tool of the product scenes with a carrousel (<see cref="NordaVan.Albevex.CreateObjectCarrousel"/>):
/// while active, horizontal pointer drags turn the carrousel's rotation base around the up axis.
/// </summary>
public class ToolRotateCarrousel : Tool
{
    #region TOOL

    protected override bool InitializeOverride()
    {
        return true;
    }

    protected override void SetActiveOverride(bool value)
    {
        base.SetActiveOverride(value);

        if (InputProcessor.InstanceQuery != null)
        {
            InputProcessor.InstanceQuery.UnregisterPointerDrag(HandlePointerDrag);
        }

        if (value && InputProcessor.Instance != null)
        {
            InputProcessor.Instance.RegisterPointerDrag(HandlePointerDrag);
        }
    }

    #endregion

    #region INTERNAL

    private void HandlePointerDrag(object sender, PointerDragEventArgs args)
    {
        if (_rotationBase == null)
        {
            return;
        }

        _rotationBase.Rotate(Vector3.up, -args.Delta.x * _fDegreesPerPixel, Space.World);
    }

    #endregion

    #region MEMBERS

    [SerializeField] private Transform _rotationBase;
    [SerializeField] private float _fDegreesPerPixel = 0.25f;

    #endregion
}
