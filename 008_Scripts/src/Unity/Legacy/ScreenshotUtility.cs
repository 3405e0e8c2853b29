/*
 * Declares a ScriptableObject asset type, created from the Albevex/ScreenshotSetting asset menu,
 * that pairs an output file name with a prefab. It also declares a MonoBehaviour holding a list of
 * these settings, a screenshot taker, a file path, a text label, a queue of settings and the
 * current prefab instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NordaVan.Albevex;
using Albevex.Resource.Tier1;
using NordaVan.TCoreContent.TMedia.TScreenshot;

/// <summary>
/// order = 1 sets where this entry sits in the asset creation menu.
/// </summary>
[CreateAssetMenu(fileName = "ScreenshotSetting", menuName = "Albevex/ScreenshotSetting", order = 1)]
public class ScreenshotSetting : ScriptableObject
{
    [SerializeField]
    string fileName;
    [SerializeField]
    GameObject prefab;

    public string FileName { get { return fileName; } }
    public GameObject ScreenshotPrefab { get { return prefab; } }
}

public class ScreenshotUtility : MonoBehaviour
{
    [SerializeField]
    ScreenshotSetting[] screenshotSettings;
    [SerializeField]
    ScreenshotTakerRTTAccumulation screenshotTaker;
    [SerializeField]
    string filePath;
    [SerializeField]
    Text text;

    Queue<ScreenshotSetting> screenshotQueue;
    GameObject screenshotObjectInstance;

    #region MonoBehaviour
    void Start()
    {
    }
    #endregion

    #region INTERNAL
    void Update()
    {
    }

    void TakeScreenshot(ScreenshotSetting s)
    {
    }
    #endregion
}
