using UnityEngine;

public class ToggleEnableGOs : MonoBehaviour
{
	public GameObject[] gos;

	public bool hideGOs;

	private void Start()
	{
		GameObject[] array = gos;
		for (int i = 0; i < array.Length; i++)
		{
			// Every entry must be non-null. When hideGOs is true, all objects are deactivated.
			array[i].SetActive(!hideGOs);
		}
	}

	public void HideGOs(bool enable)
	{
		hideGOs = enable;
		GameObject[] array = gos;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SetActive(!hideGOs);
		}
	}
}
