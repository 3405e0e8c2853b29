/*
 * Binds GenericCommand to string, so Method and MethodUndo each take one string.
 */
namespace NordaVan.TCore.TModel.TCommand {
	public class StringCommand : GenericCommand<string> { }
}
