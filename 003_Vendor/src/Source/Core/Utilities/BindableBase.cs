using NordaVan.TCore.TModel;

namespace NordaVan.TCore.TUtilities
{
    //The bindable base of the utilities' callers: the TModel one under the name they use
    public abstract class BindableBase : BindableModel
    {
    }
}
