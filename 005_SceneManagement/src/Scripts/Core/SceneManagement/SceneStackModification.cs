/*
 * Describes one SceneStack change for SceneStackChanged listeners: its phase, a snapshot of the
 * stack, and the entries becoming and leaving the top. During PushPre a listener can call
 * SetOverrideScene, and SceneStack.Push then pushes that entry instead.
 */
using System.Collections.Generic;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// Pre is raised before the list changes, the plain value right after, and Post after any scene
    /// load; Clear has no plain value.
    /// </summary>
    public enum SceneStackModificationType
    {
        Push,
        PushPre,
        PushPost,
        Pop,
        PopPre,
        PopPost,
        ClearPre,
        ClearPost
    }
    public class SceneStackModification
    {

#region Variables

        public SceneStackModificationType Type { get; private set; }
        public List<SceneData> Stack { get; private set; }

#region NewScene
        public SceneData OldScene { get; private set; }
        public SceneData NewScene { get; private set; }
#endregion OldScene

#region NewSceneOverride
        public SceneData NewSceneOverride  { get; private set; }
        public bool HasSceneOverride { get; private set; }
#endregion NewSceneOverride

#region IsSameScene
        /// <summary>
        /// True when either side is null; otherwise compares SceneName, so Menu to Menu gives
        /// false.
        /// </summary>
        public bool IsSceneChange
        {
            get
            {
                if (OldScene == null || NewScene == null)
                {
                    return true;
                }

                return OldScene.SceneName != NewScene.SceneName;
            }
        }
#endregion IsSameScene

#endregion Variables

#region Methods
        public SceneStackModification(SceneStackModificationType type, List<SceneData> stack, SceneData newScene, SceneData oldScene)
        {
            Type = type;

            if (stack != null)
            {
                // Copies the list, so later stack changes leave this snapshot alone; the SceneData
                // objects inside are still shared.
                Stack = new List<SceneData>(stack);
            }
            else
            {
                Stack = null;
            }

            NewScene = newScene;
            OldScene = oldScene;
        }

        /// <summary>
        /// Only read by SceneStack.Push after PushPre; setting it during other phases has no effect
        /// there.
        /// </summary>
        public void SetOverrideScene(SceneData sceneData)
        {
            NewSceneOverride = sceneData;
            HasSceneOverride = true;
        }

        public void UnsetOverrideScene()
        {
            NewSceneOverride = null;
            HasSceneOverride = false;
        }

#region Object
        public override string ToString()
        {
            return "[SceneStackModification]\n\n" +
                    "Type: " + Type.ToString() + "\n" +
                    "Stack: " + SceneStack.GetPrintStack(Stack) + "\n" +
                    "OldScene: " + OldScene + "\n" +
                    "NewScene: " + NewScene + "\n" +
                    "NewSceneOverride: " + NewSceneOverride + "\n" +
                    "HasSceneOverride: " + HasSceneOverride;
        }
#endregion Object

#endregion Methods


    }
}
