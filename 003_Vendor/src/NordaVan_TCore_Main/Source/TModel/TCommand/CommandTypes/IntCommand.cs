/*
 * Binds GenericCommand to int, so Method and MethodUndo each take one int.
 */
namespace NordaVan.TCore.TModel.TCommand {
	public class IntCommand : GenericCommand<int> { }
}
