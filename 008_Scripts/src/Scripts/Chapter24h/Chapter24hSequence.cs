/*
 * Copies TimeFrom and TimeTo from the current SceneData24h into the TimeOfDay limits; without a
 * scene stack or such scene data it changes nothing.
 */
using UnityEngine;

public class Chapter24hSequence : MonoBehaviour
{
    [SerializeField]
    private TimeOfDay _timeOfDay;

    public void CheckConfiguration()
    {
        if (SceneStack.Instance == null)
            return;
        SceneData24h sceneData = SceneStack.Instance.CurrentSceneData as SceneData24h;
        if (sceneData == null)
            return;
        _timeOfDay.TimeMin = sceneData.TimeFrom;
        _timeOfDay.TimeMax = sceneData.TimeTo;
    }
}
