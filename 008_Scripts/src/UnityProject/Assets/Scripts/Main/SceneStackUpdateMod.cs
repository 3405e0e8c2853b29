/*
 * Rewrites the SceneStack singleton's scene list in place each time that list changes. After any
 * successful update has been counted, it replaces the whole list with the start scene. Otherwise,
 * if ResourceCheck finds no resources, it swaps the last entry for the update scene. Register must
 * be called before any changes are seen, and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities;

namespace NordaVan.Albevex {
  public class SceneStackUpdateMod : MonoBehaviour {

    bool _resourceUpdated = false;
    /// <summary>
    /// The counter only goes up. Any value above zero makes every later change reset the list to
    /// the start scene.
    /// </summary>
    int _successfullUpdates = 0;

    public bool ResourcesUpdated {
      get { return _resourceUpdated; }
      // The setter ORs the value in, so once true it stays true and assigning false does nothing.
      set { _resourceUpdated |= value; }
    }

    public void Register() {
      if (SingletonCSharp<SceneStack>.Instance != null) {
        SingletonCSharp<SceneStack>.Instance.SceneStackChanged += HandleSceneStackChanged;
      }
    }

    public void OnDestroy() {
      if (SingletonCSharp<SceneStack>.Instance != null) {
        SingletonCSharp<SceneStack>.Instance.SceneStackChanged -= HandleSceneStackChanged;
      }
    }

    public void IncrementSuccessfullUpdateCounter() {
      _successfullUpdates++;
    }

    public void HandleSceneStackChanged() {
      if (SingletonCSharp<SceneStack>.Instance == null) {
        return;
      }

      Debug.Log("[SceneStackUpdateMod.HandleSceneStackChanged] [" + Time.frameCount + "] ResourcesUpdated: " + ResourcesUpdated);
      var sceneStackList = SingletonCSharp<SceneStack>.Instance.SceneStackList;
      if (sceneStackList.Count == 0) {
        return;
      }

      SingletonCSharp<SceneStack>.Instance.PrintStack();
      if (_successfullUpdates > 0) {
        sceneStackList.Clear();
        sceneStackList.Add(SceneStackInterface.GetSceneDataStart(true, false));
        Debug.Log("[SceneStackUpdateMod.HandleSceneStackChanged] [" + Time.frameCount + "] Added start scene");
        SingletonCSharp<SceneStack>.Instance.PrintStack();
      }
      else {
        Debug.Log("[SceneStackUpdateMod.HandleSceneStackChanged] [" + Time.frameCount + "]No update done");

        if (ResourceCheck.HasResources(true) == false) {
          Debug.Log("[SceneStackUpdateMod.HandleSceneStackChanged] [" + Time.frameCount + "] No resources, adding update scene");

          if (sceneStackList.Count > 0) {
            // Remove by value deletes the first entry equal to the last one.
            sceneStackList.Remove(sceneStackList[sceneStackList.Count - 1]);
          }

          sceneStackList.Add(SceneStackInterface.GetSceneDataUpdate());
          SingletonCSharp<SceneStack>.Instance.PrintStack();
        }
      }
    }
  }
}
