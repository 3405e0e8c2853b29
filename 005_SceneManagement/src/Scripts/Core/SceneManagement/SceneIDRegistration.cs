/*
 * Registers scene ID and scene name pairs into SceneStackHelper's static registry, taken from the
 * serialized item list and, optionally, from SceneIDRegistrationItem components on the same
 * GameObject.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.SceneManagement
{
    /// <summary>
    /// Collection of SceneIDRegistrationItem with register fuctionality.
    /// </summary>
    public class SceneIDRegistration : MonoBehaviour
    {
#region SerializeField
        [SerializeField]
        private bool _registerOnAwake = true;

        [SerializeField]
        private bool _collectFromGameObject = true;

        [SerializeField]
        private SceneIDRegistrationItem[] _items;
#endregion SerializeField

#region Method&Coroutine

#region Method - C#

        private void Awake()
        {
            if (_registerOnAwake)
            {
                Register();
            }
        }

        public void Register()
        {
            Register(_items);

            if (_collectFromGameObject)
            {
                // Runs after the serialized list, so a component whose ID is already registered
                // replaces that pair.
                Register(GetComponents<SceneIDRegistrationItem>());
            }
        }

        private void Register(SceneIDRegistrationItem[] items)
        {
            if (DotNetHelper.NullOrEmpty(items))
            {
                return;
            }

            foreach (SceneIDRegistrationItem item in items)
            {
                // Null slots are skipped; registrations stay in the static registry after this
                // component is destroyed.
                if (item != null)
                {
                    // Pairs are stored without an IsValid check; an incomplete pair is only
                    // rejected when it is pushed.
                    SceneStackHelper.SetSceneID(new SceneID()
                    {
                        ID = item.ID,
                        SceneName = item.SceneName
                    });
                }
            }
        }
#endregion Method - C#

#endregion Method&Coroutine
    }
}
