#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class LocalisationWriteToJSON : MonoBehaviour
{
	public void Write()
	{
		#if UNITY_EDITOR

		EditorUtility.SetDirty(Localisation.instance.language);

		LocalisationEditorSaveJSON localisationEditorSaveJSON = new LocalisationEditorSaveJSON
		{
			keys = Localisation.instance.displayLanguage.keys,
			texts = Localisation.instance.displayLanguage.texts,
			RTL = Localisation.instance.displayLanguage.RTL
		};

		Debug.Log(JsonUtility.ToJson(localisationEditorSaveJSON));
		
	#endif
	}
}
