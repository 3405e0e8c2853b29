using UnityEngine;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// Base class for ID/SceneName pair.
    /// </summary>
    public abstract class SceneIDRegistrationItem : MonoBehaviour
    {
#region Getter
        /// <summary>
        /// Registry key. A later registration with the same ID replaces the earlier one.
        /// </summary>
        public abstract string ID { get; }

        public abstract string SceneName { get; }
#endregion Getter
    }
}
