/*
 * Base for a per-scene component that applies a SceneData entry from the shared SceneStack to its
 * scene when that entry's SceneID equals its own. Initialize subscribes to stack changes, then
 * either pushes a default entry when the stack is empty or applies the current entry at once.
 * After that, PushPre events on its own outgoing entry let a subclass rewrite that entry's
 * LeaveState. PushPost or PopPost events that land on its SceneID call ApplyStates with the new
 * and previous entries.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// Scene Chapter controlls the state which is defined 
    /// </summary>
    public abstract class Chapter : MonoBehaviour
    {
#region SerializeField
        [SerializeField]
        private bool _initializeOnAwke = true;

        [SerializeField]
        private bool _clearStack = false;

        [SerializeField]
        private bool _pushIfEmpty = true;

        [SerializeField]
        [ReorderableEvent]
        private UnityEvent _preInitialize = new UnityEvent();

        [SerializeField]
        [ReorderableEvent]
        private UnityEvent _postInitialize = new UnityEvent();
#endregion SerializeField

#region Value

        public abstract string SceneID { get; }
#endregion Value

#region Get&Set

        protected abstract void ApplyStates(SceneStartState startState, SceneLeaveState leaveState, SceneData sceneData, SceneData sceneDataOld);
        protected abstract SceneData GetDefaultSceneData();


        public UnityEvent PreInitialize { get { return _preInitialize; } }
        public UnityEvent PostInitialize { get { return _postInitialize; } }
#endregion Get&Set

#region Method&Coroutine

#region Method - Unity

        private void Awake()
        {
            if (_initializeOnAwke)
            {
                Initialize();
            }
        }

        private void OnDestroy()
        {
          if (SceneStack.InstanceQuery != null)
          {
              SceneStack.InstanceQuery.SceneStackChanged -= HandleSceneStackChanged;
          }
        }
#endregion Method - Unity

#region Method - C#


        public void Initialize()
        {
            if (_preInitialize != null)
            {
                _preInitialize.Invoke();
            }

            SceneStack sceneStack = SceneStack.Instance;

            if (sceneStack == null)
            {
                return;
            }

            // Removing first means repeated Initialize calls leave exactly one subscription;
            // removing a handler that is not subscribed does nothing.
            sceneStack.SceneStackChanged -= HandleSceneStackChanged;
            sceneStack.SceneStackChanged += HandleSceneStackChanged;

            if (_pushIfEmpty && sceneStack.CurrentSceneData == null)
            {
                // The handler is already subscribed, so this push's PushPost event applies the
                // default entry if its SceneID matches. Returning here skips _clearStack and
                // PostInitialize on this path.
                SceneStack.Instance.Push(GetDefaultSceneData());
                return;
            }
            else
            {
                // Applied before any Clear, so PreviousSceneData is still available.
                SetState(sceneStack.CurrentSceneData, sceneStack.PreviousSceneData);

                if (_clearStack)
                {
                    sceneStack.Clear(true);
                }
            }

            if (_postInitialize != null)
            {
                _postInitialize.Invoke();
            }
        }

        private void HandleSceneStackChanged(SceneStackModification modification)
        {
            if (modification == null)
            {
                return;
            }

            if (modification.Type == SceneStackModificationType.PushPre &&
                modification.OldScene != null &&
                modification.OldScene.SceneID == SceneID)
            {
                // SceneData entries are shared with the stack, so this assignment changes the
                // stored entry. A later Pop back to it delivers it as NewScene carrying the
                // rewritten LeaveState.
                modification.OldScene.LeaveState = GetLeaveState(modification.OldScene.LeaveState, modification.OldScene, modification.NewScene);
            }

            if ((modification.Type == SceneStackModificationType.PushPost ||
                 modification.Type == SceneStackModificationType.PopPost) &&
                modification.NewScene != null &&
                modification.NewScene.SceneID == SceneID)
            {
                SetState(modification.NewScene, modification.OldScene);
            }
        }

        /// <summary>
        /// Hook for subclasses; the default keeps the leave state unchanged.
        /// </summary>
        protected virtual SceneLeaveState GetLeaveState(SceneLeaveState stateCurrent, SceneData sceneData, SceneData sceneDataNew)
        {
            return stateCurrent;
        }

        private void SetState(SceneData sceneData, SceneData sceneDataOld)
        {
            Debug.Log("[Chapter.SetState] sceneData: " + sceneData + " sceneDataOld: " + sceneDataOld);

            // Filters out entries meant for other chapters, so several chapters can listen to the
            // same stack.
            if (sceneData == null || sceneData.SceneID != SceneID)
            {
                return;
            }

            ApplyStates(sceneData.StartState, sceneData.LeaveState, sceneData, sceneDataOld);
        }
#endregion Method - C#

#endregion Method&Coroutine
    }
}
