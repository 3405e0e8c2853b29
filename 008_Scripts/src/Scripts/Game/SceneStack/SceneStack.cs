/*
 * Keeps a list of SceneData as a navigation stack, with the last element on top. Push and Pop
 * change the list, raise SceneStackChanged, and then load the scene named by the new top entry.
 * Pop on an empty stack does nothing, and popping the last entry loads nothing. Loading raises
 * SceneGoingToLoad, then loads the two listed scene names through AssetBundleLoader when it exists
 * and every other name through SceneManager in Single mode. SceneLoaded is raised right after the
 * load call returns. Clear and PushDebug change the list and raise SceneStackChanged without
 * loading.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using NordaVan.AssetBundles;

public class SceneStack : SingletonCSharp<SceneStack>
{
    public event Action SceneStackChanged;
    public event Action SceneGoingToLoad;
    public event Action SceneLoaded;

    private List<SceneData> _sceneStack = new List<SceneData>();

    /// <summary>
    /// Names are matched exactly and case-sensitively. The bundle path is "scene/" plus the
    /// lowercased name, for example "scene/moduleconfigurator".
    /// </summary>
    private static readonly string[] AssetBundleScenes = new string[]
    {
        "batteryconfigurator", 
        "moduleconfigurator"
    };

    public SceneData CurrentSceneData
    {
        get
        {
            if (DotNetHelper.NullOrEmptyGeneric(_sceneStack))
            {
                return null;
            }
            return _sceneStack[_sceneStack.Count - 1];
        }
    }

    /// <summary>
    /// Returns the live list, so callers that change it alter the stack directly without raising
    /// SceneStackChanged.
    /// </summary>
    public List<SceneData> SceneStackList
    {
        get
        {
            return _sceneStack;
        }
    }

    public void Clear()
    {
        _sceneStack.Clear();
        if (SceneStackChanged != null)
        {
			SceneStackChanged();
        }
    }

    public void Push(SceneData sceneData)
    {
        _sceneStack.Add(sceneData);
        if (SceneStackChanged != null)
        {
            SceneStackChanged();
        }
        if (_sceneStack.Count == 0)
        {
			return;
        }
        LoadScene(_sceneStack[_sceneStack.Count - 1].SceneName);
    }

    public void Pop()
    {
        if (_sceneStack.Count == 0)
        {
            return;
        }
        _sceneStack.RemoveAt(_sceneStack.Count - 1);
        if (SceneStackChanged != null)
        {
            SceneStackChanged();
        }
		if (_sceneStack.Count == 0)
		{
			return;
		}
		LoadScene(_sceneStack[_sceneStack.Count - 1].SceneName);
    }

    public void PushDebug(SceneData sceneData)
    {
        _sceneStack.Add(sceneData);
        if (SceneStackChanged != null)
        {
            SceneStackChanged();
        }
    }

    private void LoadScene(string sceneName)
    {
        // A null or empty scene name loads nothing and raises neither event.
        if (string.IsNullOrEmpty(sceneName) == false)
        {
            if (SceneGoingToLoad != null)
            {
                SceneGoingToLoad();
            }

            if (Array.Exists(AssetBundleScenes, x => x == sceneName) && AssetBundleLoader.Instance != null)
            {
                AssetBundleLoader.Instance.LoadScene(@"scene/" + sceneName.ToLower(), sceneName, false, null);
            }
            else
            {
                SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
            }

            if (SceneLoaded != null)
            {
                SceneLoaded();
            }
        }
    }

    public void PrintStack()
    {
        string stackString = @"stack:" + "\n";
        foreach (var sceneData in _sceneStack)
        {
            stackString += sceneData.SceneName + "\n";
        }
        Debug.Log(stackString);
    }
}
