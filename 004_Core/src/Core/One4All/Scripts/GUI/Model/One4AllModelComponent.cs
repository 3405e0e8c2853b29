/*
 * Scene component that owns a One4AllModel, created through the generic base's CreateModel hook.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using NordaVan.TCore.TModel;

	public class One4AllModelComponent : GenericModelComponent<One4AllModel> {

		protected override One4AllModel CreateModel() {
			return new One4AllModel();
		}
	}
}
