/*
 * Loads a scene in two phases driven by repeated Update calls. Until _request exists, it waits for
 * the bundle through AssetBundleReady and checks that the bundle holds the scene. It then starts a
 * single scene load and finishes with CodeSuccess once that load reports done. A scene missing
 * from the bundle ends the operation with CodeSceneNotFound, and no scene load is started.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NordaVan.AssetBundles
{
    /// <summary>Loads a scene of a bundle once the bundle and its dependencies are loaded.</summary>
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
#region Variables
        private AssetBundleManager _manager;
        private string _assetBundleName;
        private string _levelName;
        private bool _isAdditive;
        private AsyncOperation _request;
#endregion Variables

#region Methods
        public AssetBundleLoadLevelOperation(AssetBundleManager manager, string assetBundleName, string levelName, bool isAdditive)
        {
            _manager = manager;
            _assetBundleName = assetBundleName;
            _levelName = levelName;
            _isAdditive = isAdditive;
        }

        protected override void Update()
        {
            if (_request == null)
            {
                if (!AssetBundleReady(_manager, _assetBundleName))
                {
                    return;
                }

                string[] scenePaths = _manager.GetLoadedAssetBundle(_assetBundleName).GetAllScenePaths();
                // A scene matches by its full path in the bundle or by its file name without
                // extension, so "Assets/Scenes/Menu.unity" is found as either that path or "Menu".
                if (!Array.Exists(scenePaths, x => x == _levelName || Path.GetFileNameWithoutExtension(x) == _levelName))
                {
                    Debug.LogError("[AssetBundleLoadLevelOperation.Update] scene " + _levelName + " not in asset bundle " + _assetBundleName);
                    Finish(CodeSceneNotFound);
                    return;
                }
                // Additive adds the scene to those already open; Single replaces them.
                _request = SceneManager.LoadSceneAsync(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }

            if (_request.isDone)
            {
                Finish(CodeSuccess);
            }
        }
#endregion Methods
    }
}
