// Stand-in for UnityEngine.IExposedPropertyTable (Unity engine): a table of scene objects by name that exposed references resolve
// through (PlayableDirector is one).
namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }
}
