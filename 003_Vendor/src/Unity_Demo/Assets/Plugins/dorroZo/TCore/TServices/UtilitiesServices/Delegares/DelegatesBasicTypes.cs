/*
 * Declares delegate signatures that each take the raising object as an object sender first,
 * followed by at most two payload values of a basic .NET or Unity type. The class has no state or
 * methods and only groups the delegates, so they are referred to as
 * DelegatesBasicTypes.DelegateIntArgument and so on.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TTypes
{
    using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
    public class DelegatesBasicTypes
    {
        /// <summary>
        /// Despite the name it still carries the sender, so a handler can tell which object raised
        /// the call.
        /// </summary>
        public delegate void DelegateNoArgument(object sender);
        public delegate void DelegateBoolArgument(object sender, bool b);
        public delegate void DelegateByteArgument(object sender, byte uc);
        public delegate void DelegateCameraArgument(object sender, Camera camera);
        public delegate void DelegateCharArgument(object sender, char c);
        public delegate void DelegateColorArgument(object sender, Color color);
        public delegate void DelegateComponentArgument(object sender, Component component);
        public delegate void DelegateFloatArgument(object sender, float f);
        public delegate void DelegateFloatFloatArgument(object sender, float f1, float f2);
        public delegate void DelegateGameObjectArgument(object sender, GameObject go);
        public delegate void DelegateIntArgument(object sender, int i);
        public delegate void DelegateMaterialArgument(object sender, Material material);
        public delegate void DelegateObjectArgument(object sender, object o);
        public delegate void DelegateQuaternionArgument(object sender, Quaternion qutaernion);
        public delegate void DelegateResolutionArgument(object sender, Resolution resolution);
        /// <summary>
        /// Carries a ResolutionExtended, so the handler gets the full-screen flag together with
        /// width and height.
        /// </summary>
        public delegate void DelegateResolutionExtendedArgument(object sender, ResolutionExtended resolution);
        public delegate void DelegateSelectionStateArgument(object sender, SelectionStatePublic state);
        public delegate void DelegateStringArgument(object sender, string s);
        public delegate void DelegateTexture2DArgument(object sender, Texture2D texture);
        public delegate void DelegateTexture3DArgument(object sender, Texture3D texture);
        public delegate void DelegateTextureArgument(object sender, Texture texture);
        public delegate void DelegateTransformArgument(object sender, Transform transform);
        public delegate void DelegateUIntArgument(object sender, uint ui);
        /// <summary>
        /// Takes the Unity engine Object base type; DelegateObjectArgument is the System.Object
        /// variant.
        /// </summary>
        public delegate void DelegateUnityObjectArgument(object sender, UnityEngine.Object unityObject);
        public delegate void DelegateVector2Argument(object sender, Vector2 vector2);
        public delegate void DelegateVector3Argument(object sender, Vector3 vector3);
    }
}
