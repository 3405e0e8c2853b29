/*
 * Base component exposing an IDepthCameraExternal for DepthCamera's External mode.
 */
namespace NordaVan.TCore.TShader.TImageEffects.TDepth
{
    using UnityEngine;

    public abstract class DepthCameraExternalInterface : MonoBehaviour
    {
        public abstract IDepthCameraExternal Interface { get; }
    }
}
