/*
 * Picks one of five inspector events from the house type in the current scene data and invokes it.
 * When the scene stack holds no house data, Main data is built and pushed first, so the Main event
 * fires. Nothing happens when SceneStack has no instance.
 */
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.Events;

public class HouseConfiguration : MonoBehaviour
{
	[SerializeField] private SceneDataHouseType _typeEditorTesting;
	[SerializeField] private UnityEvent _sceneMainLoaded;
	[SerializeField] private UnityEvent _scene24hLoaded;
	[SerializeField] private UnityEvent _sceneBasementLoaded;
	[SerializeField] private UnityEvent _scene24Sub1Loaded;
	[SerializeField] private UnityEvent _scene24Sub2Loaded;

	// Logic

	public void CheckConfiguration()
	{
		if (SceneStack.Instance == null)
		{
			return;
		}

		// The as-cast yields null for scene data of any other class, which selects the Main
		// fallback.
		var sceneData = SceneStack.Instance.CurrentSceneData as SceneDataHouse;

		if (sceneData == null)
		{
			sceneData = SceneStackInitialize(SceneDataHouseType.Main);
		}

		UnityEvent invokeEvent = null;

		// Example: current data of type Basement invokes _sceneBasementLoaded; an unlisted type
		// leaves invokeEvent null and nothing is invoked.
		switch (sceneData.Type)
		{
			case SceneDataHouseType.Main:
				invokeEvent = _sceneMainLoaded;
				break;

			case SceneDataHouseType.TwentyFourHour:
				invokeEvent = _scene24hLoaded;
				break;

			case SceneDataHouseType.Basement:
				invokeEvent = _sceneBasementLoaded;
				break;

			case SceneDataHouseType.TwentyFourHourSub1:
				invokeEvent = _scene24Sub1Loaded;
				break;

			case SceneDataHouseType.TwentyFourHourSub2:
				invokeEvent = _scene24Sub2Loaded;
				break;
		}

		if (invokeEvent != null)
		{
			invokeEvent.Invoke();
		}
	}

	/// <summary>
	/// Builds house scene data for the given type and pushes it onto the stack, so later reads of
	/// CurrentSceneData return it. Returns null without pushing when the type is unlisted or the
	/// getter's result is not SceneDataHouse.
	/// </summary>
	private SceneDataHouse SceneStackInitialize(SceneDataHouseType type)
	{
		SceneDataHouse sceneData = null;

		switch (type)
		{
			case SceneDataHouseType.Main:
				sceneData = SceneStackInterface.GetSceneDataOverview() as SceneDataHouse;
				break;

			case SceneDataHouseType.TwentyFourHour:
				sceneData = SceneStackInterface.GetSceneData24h() as SceneDataHouse;
				break;

			case SceneDataHouseType.Basement:
				sceneData = SceneStackInterface.GetSceneDataBasement() as SceneDataHouse;
				break;

			case SceneDataHouseType.TwentyFourHourSub1:
				sceneData = SceneStackInterface.GetSceneData24hSub1() as SceneDataHouse;
				break;

			case SceneDataHouseType.TwentyFourHourSub2:
				sceneData = SceneStackInterface.GetSceneData24hSub2() as SceneDataHouse;
				break;
		}

		if (sceneData == null)
		{
			return null;
		}

		SceneStack.Instance.PushDebug(sceneData);
		return sceneData;
	}
}
