// Stand-in for UnityEngine.Rendering.GraphicsSettings and BuiltinShaderType (Unity engine): no custom built-in shaders are set, so GetCustomShader gives null.
namespace UnityEngine.Rendering
{
    public enum BuiltinShaderType
    {
        DepthNormals = 4
    }

    public sealed partial class GraphicsSettings : Object
    {
        public static Shader GetCustomShader(BuiltinShaderType type)
        {
            return null;
        }
    }
}
