/*
 * Keeps an ordered history of SceneData entries, with the top last, and drives Unity scene loading
 * from it. Push and Pop each raise three SceneStackChanged events around their change (Pre, plain
 * and Post), and Clear raises Pre and Post. Every event carries a copy of the list and the new and
 * old entries. A Unity scene is loaded only when the top entry's SceneName changes, so several
 * entries can share one loaded scene and differ only by SceneID or state. PushPre listeners can
 * replace the entry being pushed through SetOverrideScene.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine.SceneManagement;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// <para>
    /// Class for scene management.
    /// </para>
    /// </summary>
    public class SceneStack : SingletonCSharp<SceneStack>
    {
#region Variables
        public event Action<SceneStackModification> SceneStackChanged;
        /// <summary>
        /// Index 0 is the oldest entry and the last index is the top; Stack exposes this same list,
        /// not a copy.
        /// </summary>
        private List<SceneData> _sceneStack = new List<SceneData>();
#endregion Variables

#region Get&Set
        public SceneData CurrentSceneData
        {
            get
            {
                if (DotNetHelper.NullOrEmptyGeneric(_sceneStack))
                {
                    return null;
                }

                // On an empty list the guard above returns null instead of indexing at -1.
                return _sceneStack[_sceneStack.Count - 1];
            }
        }

        public SceneData PreviousSceneData
        {
            get
            {
                if (_sceneStack == null || _sceneStack.Count < 2)
                {
                    return null;
                }

                // Needs at least two entries; with one entry there is a current scene but no
                // previous one.
                return _sceneStack[_sceneStack.Count - 2];
            }
        }

        public List<SceneData> Stack { get { return _sceneStack; } }
#endregion Get&Set

#region Methods

        public void Clear(bool keepCurrent)
        {
            SceneData current = CurrentSceneData;

            // Listeners see the stack before it is emptied, with the current top as OldScene.
            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.ClearPre,
                                                           _sceneStack,
                                                           null,
                                                           current));

            _sceneStack.Clear();

            if (keepCurrent)
            {
                // On an empty stack current is null, so keeping it leaves a single null entry.
                _sceneStack.Add(current);
            }
            else
            {
                current = null;
            }            

            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.ClearPost,
                                                           _sceneStack,
                                                           null,
                                                           current));
        }

        public void Push(SceneData sceneData)
        {
            if (sceneData == null)
            {
                return;
            }


            Debug.LogWarning("[SceneStack.Push] TODO: Limit stack size. Remove oldest Entries and/or collapse similar entries");

            // Read before adding, so OldScene in all three events is the entry that was on top.
            SceneData oldScene = CurrentSceneData;

            SceneStackModification modification = new SceneStackModification(SceneStackModificationType.PushPre,
                                                                              _sceneStack,
                                                                              sceneData,
                                                                              oldScene);

            OnSceneStackChanged(modification);

            // A PushPre listener may swap the entry. The override can be null, which is why the
            // load below checks sceneData.
            if (modification.HasSceneOverride)
            {
                sceneData = modification.NewSceneOverride;
            }

            _sceneStack.Add(sceneData);

            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.Push,
                                                           _sceneStack,
                                                           sceneData,
                                                           oldScene));

            if (sceneData != null)
            {
                // Example: if the top's SceneName is Menu and the pushed SceneName is Menu,
                // nothing loads. Pushing Level1 instead loads Level1 in Single mode, replacing the
                // open scenes.
                if (oldScene == null || oldScene.SceneName != sceneData.SceneName)
                {
                    LoadScene(sceneData.SceneName);
                }
            }

            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.PushPost,
                                                           _sceneStack,
                                                           sceneData,
                                                           oldScene));
        }

        public void Pop()
        {
            SceneData current = CurrentSceneData;
            // Captured before removal; in Pop events NewScene is the entry becoming the top and
            // OldScene is the one leaving.
            SceneData previous = _sceneStack != null && _sceneStack.Count >= 2 ? _sceneStack[_sceneStack.Count - 2] : null;

            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.PopPre,
                                                           _sceneStack,
                                                           previous,
                                                           current));

            if (current != null)
            {
                // SceneData has no equality override, so Remove drops the first list slot holding
                // this same instance.
                _sceneStack.Remove(current);
            }

            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.Pop,
                                                           _sceneStack,
                                                           previous,
                                                           current));

            // With zero or one entry, previous is null, so nothing loads and the stack ends empty.
            if (previous != null)
            {
                if (current == null || current.SceneName != previous.SceneName)
                {
                    LoadScene(previous.SceneName);
                }
            }
            
            OnSceneStackChanged(new SceneStackModification(SceneStackModificationType.PopPost,
                                                           _sceneStack,
                                                           previous,
                                                           current));
        }

        private void LoadScene(string sceneName)
        {
            if (!string.IsNullOrEmpty(sceneName))
            {
                // Single mode unloads the currently open scenes, destroying their Chapters, whose
                // OnDestroy unsubscribes them.
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
            }
        }

        private void OnSceneStackChanged(SceneStackModification modification)
        {
            // Null when no listener is subscribed.
            if (SceneStackChanged != null)
            {
                SceneStackChanged(modification);
            }
        }
#endregion Methods

#region Debug
        public void PrintStack()
        {
            PrintStack(_sceneStack);
        }

        public static void PrintStack(ICollection<SceneData> stack)
        {
            Debug.Log("[SceneStack.PrintStack]\n" +  GetPrintStack(stack));
        }

        /// <summary>
        /// Used by PrintStack and SceneStackModification.ToString; prints one line per entry
        /// between braces, with null entries printed as null.
        /// </summary>
        public static string GetPrintStack(ICollection<SceneData> stack)
        {
            if (stack == null)
            {
                return "null";
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("{");

            foreach (SceneData sceneData in stack)
            {
                sb.AppendLine(sceneData != null ? sceneData.ToString() : "null");
            }

            sb.AppendLine("}");

            return sb.ToString();
        }
#endregion Debug
    }
}
