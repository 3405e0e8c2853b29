/*
 * Static registry mapping scene IDs to Unity scene names, plus shortcuts that look up a
 * registration and push a new SceneData onto SceneStack. SetSceneID fills the registry, keyed by
 * ID. The PushBy methods resolve an ID or name to a SceneID, and PushBySceneDescription rejects
 * any SceneID lacking either field before building the entry.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// <para>
    /// Helper class for SceneStack.
    /// </para>
    /// </summary>
    public class SceneStackHelper
    {
#region Variables
        /// <summary>
        /// Holds at most one entry per ID, since SetSceneID replaces an existing match instead of
        /// adding.
        /// </summary>
        private static List<SceneID> _sceneDescriptions = new List<SceneID>();
        /// <summary>
        /// Starts as an empty SceneID, so LoadDeafultScene only logs a warning until this is set.
        /// </summary>
        public static SceneID SceneDefault { get; set; }
#endregion Variables

#region Methods

        /// <summary>
        /// Loads the default SceneID saved in SceneDefault.
        /// </summary>
        public static void LoadDeafultScene()
        {
            PushBySceneDescription(SceneDefault);
        }

        public static void PushBySceneID(string id, SceneStartState startState = null, SceneLeaveState leaveState = null)
        {
            // List.Find returns default(SceneID) when nothing matches. That empty value fails
            // IsValid, so an unknown ID ends in the warning below rather than a push.
            SceneID sceneID = DotNetHelper.NullOrEmptyGeneric(_sceneDescriptions) ? new SceneID() : _sceneDescriptions.Find((x)=>
            {
                return x.ID == id;
            });

            PushBySceneDescription(sceneID, startState, leaveState);
        }


        public static void PushBySceneName(string name, SceneStartState startState = null, SceneLeaveState leaveState = null)
        {
            SceneID sceneID = DotNetHelper.NullOrEmptyGeneric(_sceneDescriptions) ? new SceneID() : _sceneDescriptions.Find((x) =>
            {
                return x.SceneName == name;
            });

            PushBySceneDescription(sceneID, startState, leaveState);
        }

        public static void PushBySceneDescription(SceneID sceneID, SceneStartState startState = null, SceneLeaveState leaveState = null)
        {
            // Valid means both ID and SceneName are non-empty.
            if (!sceneID.IsValid)
            {
                Debug.LogWarning("[SceneStackHelper.PushBySceneDescription] invalid SceneID");
                return;
            }

            Push(sceneID.ID, sceneID.SceneName, startState, leaveState);
        }

        private static void Push(string sceneID, string sceneName, SceneStartState startState = null, SceneLeaveState leaveState = null)
        {
            if (string.IsNullOrEmpty(sceneName) || string.IsNullOrEmpty(sceneID))
            {
                Debug.LogWarning("[SceneStackHelper.PushID] empty scene ID or name");
                return;
            }

            SceneData sceneData = new SceneData()
            {
                SceneID = sceneID,
                SceneName = sceneName,
                StartState = startState,
                LeaveState = leaveState
            };

            // Each call creates a new SceneData, so pushing the same ID twice yields two separate
            // entries.
            SceneStack.Instance.Push(sceneData);
        }

        public static void SetSceneID(SceneID sceneID)
        {            
            int index = _sceneDescriptions.FindIndex((x)=>
            {
                return x.ID == sceneID.ID;
            });

            if (index < 0)
            {
                _sceneDescriptions.Add(sceneID);
            }
            else
            {
                _sceneDescriptions[index] = sceneID;
            }
        }

        public static void UnsetSceneID(SceneID sceneID)
        {
            // Both ID and SceneName must match; an ID registered under another name stays.
            _sceneDescriptions.RemoveAll((x)=>
            {
                return x.ID == sceneID.ID && x.SceneName == sceneID.SceneName;
            });
        }

        public static SceneID GetSceneIDBySceneID(string id)
        {
             // Returns an empty SceneID for an unknown ID; check IsValid before use.
             return _sceneDescriptions.Find((x) =>
             {
                 return x.ID == id;
             });
        }
#endregion Methods


    }
}
