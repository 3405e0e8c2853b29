/*
 * Exposes the ToolCamera from the ToolManager singleton; Tool is null when no ToolManager instance
 * exists.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TTools;

public class ToolCameraInterface : MonoBehaviour
{
    public ToolCamera Tool
    {
        get
        {
            if (SingletonCSharp<ToolManager>.Instance == null) { return null; }

            return SingletonCSharp<ToolManager>.Instance.GetTool<ToolCamera>();
        }
    }

    /// <summary>
    /// Write-only; a value set while Tool is null is ignored.
    /// </summary>
    public bool Active
    {
        set
        {
            ToolCamera tool = Tool;
            if (tool == null) { return; }

            tool.SetActive(value);
        }
    }
}
