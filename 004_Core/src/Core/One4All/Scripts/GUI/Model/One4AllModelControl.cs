/*
 * Base for components that drive the shared model: at Start each one finds a One4AllModelComponent
 * in the scene and keeps its model in _model.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using NordaVan.TCore.TDebug;
	using UnityEngine;

	public abstract class One4AllModelControl : MonoBehaviour {

		protected One4AllModel _model;

        public abstract void SetInactive();

		void Start() {
            Initialize();
		}

		/// <summary>
		/// Returns false and leaves _model null when no model component is found or the component
		/// has no model. The subclasses' null checks then turn their calls into no-ops.
		/// </summary>
		protected virtual bool Initialize()  {
            var one4AllModelComponent = Object.FindObjectOfType<One4AllModelComponent>();
            if (!DebugHelper.AssertNonNull(one4AllModelComponent, "[One4AllModelControl.Initialize] One4AllModelComponent not found", this)) {
                return false;
            }

            _model = one4AllModelComponent.Model;
            return _model != null;
        }
	}
}
