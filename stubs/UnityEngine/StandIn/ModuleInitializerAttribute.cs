// Stand-in machinery (not a Unity API): C# 9's module initializer attribute, which net48 lacks. A method marked with it runs
// once when this assembly is first used; stand-in files use it to register themselves, e.g. with Resources.Loaders.
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
