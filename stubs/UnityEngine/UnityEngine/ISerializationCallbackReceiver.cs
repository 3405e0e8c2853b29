// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): the callbacks a serialized type gets around (de)serialization.
namespace UnityEngine
{
    public partial interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
