/*
 * Binds GenericCommand to bool, so Method and MethodUndo each take one bool.
 */
namespace NordaVan.TCore.TModel.TCommand {
	public class BoolCommand : GenericCommand<bool> { }
}
