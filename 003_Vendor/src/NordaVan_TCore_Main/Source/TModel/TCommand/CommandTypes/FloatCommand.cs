/*
 * Binds GenericCommand to float, so Method and MethodUndo each take one float.
 */
namespace NordaVan.TCore.TModel.TCommand {
	public class FloatCommand : GenericCommand<float> { }
}
