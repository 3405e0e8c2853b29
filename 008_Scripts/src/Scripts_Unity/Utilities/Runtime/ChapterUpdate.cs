/*
 * Component exposing one public method, SetSceneStackInEditor, that can be wired to events.
 */
using UnityEngine;

public class ChapterUpdate : MonoBehaviour
{
    // editor only
    public void SetSceneStackInEditor()
    {
    }
}
