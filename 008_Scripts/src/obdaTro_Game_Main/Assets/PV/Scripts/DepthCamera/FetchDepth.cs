/*
 * Logs the depth that the DepthCamera singleton reports for the current camera at Vector2.zero,
 * and does nothing when either the singleton or the current camera is missing.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUtilities;
using UnityEngine;

public class FetchDepth : MonoBehaviour {
    public void Fetch() {
        if (SingletonCSharp<DepthCamera>.Instance != null && CameraManager.CurrentCamera != null) {
            float depth = SingletonCSharp<DepthCamera>.Instance.GetDepth(CameraManager.CurrentCamera, Vector2.zero);
            Debug.Log("[FetchDepth.Fetch] depth: " + depth);
        }
    }
}
