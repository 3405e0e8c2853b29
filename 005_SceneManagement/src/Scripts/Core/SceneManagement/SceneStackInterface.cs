/*
 * Exposes SceneStack and SceneStackHelper calls as public instance methods so they can be wired to
 * UnityEvents in the inspector, each forwarding directly to the stack or helper.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// Interface to access SceneStack functionality through the inspector.
    /// </summary>
    public class SceneStackInterface : MonoBehaviour
    {
        public void PrintStack()
        {
            // Stack calls are skipped when no SceneStack instance is returned; the helper-based
            // pushes below reach SceneStack.Instance without this check.
            if (SceneStack.Instance != null)
            {
                SceneStack.Instance.PrintStack();
            }
        }

        public void Push(SceneData sceneData)
        {
            if (SceneStack.Instance != null)
            {
                SceneStack.Instance.Push(sceneData);
            }
        }

        public void Pop()
        {
            if(SceneStack.Instance != null)
            {
                SceneStack.Instance.Pop();
            }
        }

        public void PushBySceneID(string id)
        {
            SceneStackHelper.PushBySceneID(id);
        }

        public void PushBySceneName(string name)
        {
            SceneStackHelper.PushBySceneName(name);
        }

        /// <summary>
        /// Shares its name with the string overload; the argument type decides which one runs.
        /// </summary>
        public void PushBySceneID(SceneID sceneID)
        {
            SceneStackHelper.PushBySceneDescription(sceneID);
        }

    }
}
