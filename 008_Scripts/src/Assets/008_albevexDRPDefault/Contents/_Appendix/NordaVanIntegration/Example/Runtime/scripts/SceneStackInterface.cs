/*
 * Builds SceneData descriptors for each app screen and pushes them onto the SceneStack singleton.
 * Static Load… methods build a descriptor with one of the GetSceneData… factories and push it, and
 * the instance Load… methods forward to them. Clear, Pop and every push do nothing when no
 * SceneStack instance exists. Pop refills an emptied stack with the overview scene. The Is…
 * queries compare the current top descriptor against freshly built descriptors.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;

public class SceneStackInterface : MonoBehaviour
{
    /// <summary>
    /// Guard used by the static loaders, so they can be called before the SceneStack singleton
    /// exists without throwing.
    /// </summary>
    private static bool HasInstance
    {
        get { return SingletonCSharp<SceneStack>.Instance != null; }
    }

    public void Clear()
    {
        if (SingletonCSharp<SceneStack>.Instance == null) { return; }

        SingletonCSharp<SceneStack>.Instance.Clear();
    }

    public void Pop()
    {
        // Without a stack there is nothing to pop, and the overview fallback below is skipped too.
        if (SingletonCSharp<SceneStack>.Instance == null) { return; }

        SingletonCSharp<SceneStack>.Instance.Pop();
        // Popping the last entry pushes the overview scene, so popping through this method never
        // leaves the stack empty; Clear has no such fallback.
        if (SingletonCSharp<SceneStack>.Instance.SceneStackList.Count == 0)
        {
            LoadOverviewScene();
        }
    }

    /// <summary>
    /// Checks the instance again, so callers reach the stack only through this single guarded path.
    /// </summary>
    static void Push(SceneData sceneData)
    {
        if (!HasInstance) { return; }

        SingletonCSharp<SceneStack>.Instance.Push(sceneData);
    }

    public void PushSceneOverview()
    {
        if (!HasInstance) { return; }

        // Pushes through PushDebug rather than through Push.
        SingletonCSharp<SceneStack>.Instance.PushDebug(GetSceneDataOverview());
    }

    /// <summary>
    /// IsUpdateScene identifies this scene only by its SceneName, "updateCheck".
    /// </summary>
    public static SceneData GetSceneDataUpdate()
    {
        return new SceneData
        {
            SceneName = "updateCheck",
            HasBackButton = true,
            UIHeader = "SCENE_UPDATE"
        };
    }

    public static void LoadUpdateSceneStatic()
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataUpdate());
    }

    public void LoadUpdateScene()
    {
        LoadUpdateSceneStatic();
    }

    /// <summary>
    /// Shares SceneName "24h" with the 24h and basement scenes; only its Type (Main) and the
    /// missing back button set it apart.
    /// </summary>
    public static SceneData GetSceneDataOverview()
    {
        return new SceneDataHouse()
        {
            SceneName = "24h",
            Type = SceneDataHouseType.Main,
            HasBackButton = false,
            UIHeader = "SCENE_OVERVIEW"
        };
    }

    public static void LoadOverviewSceneStatic()
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataOverview());
    }

    public void LoadOverviewScene()
    {
        LoadOverviewSceneStatic();
    }

    /// <summary>
    /// from and to are minutes of the day, and every 24h variant opens the same "24h" scene with a
    /// different window and Type.
    /// </summary>
    public static SceneData GetSceneData24h(int from, int to, string uiheader, SceneDataHouseType type)
    {
        return new SceneData24h()
        {
            SceneName = "24h",
            Type = type,
            TimeFrom = from,
            TimeTo = to,
            HasBackButton = true,
            UIHeader = uiheader
        };
    }

    public static SceneData GetSceneData24h()
    {
        // 0 to 1440 minutes covers the whole day, since 24 × 60 = 1440.
        return GetSceneData24h(0, 1440, "SCENE_24H", SceneDataHouseType.TwentyFourHour);
    }

    public static SceneData GetSceneData24hSub1()
    {
        // 600 to 720 minutes is the window from 10:00 to 12:00.
        return GetSceneData24h(600, 720, "SCENE_24H_1", SceneDataHouseType.TwentyFourHourSub1);
    }

    public static SceneData GetSceneData24hSub2()
    {
        // 1200 to 1320 minutes is the window from 20:00 to 22:00.
        return GetSceneData24h(1200, 1320, "SCENE_24H_2", SceneDataHouseType.TwentyFourHourSub2);
    }

    /// <summary>
    /// Internal load function.
    /// </summary>
    /// <param name="from">Start time in min.</param>
    /// <param name="to">End time in min.</param>
    /// <param name="uiheader">UI header text.</param>
    /// <param name="type">Type of 24h scene.</param>
    public static void Load24hSceneStatic(int from, int to, string uiheader, SceneDataHouseType type)
    {
        if (!HasInstance) { return; }
        Push(GetSceneData24h(from, to, uiheader, type));
    }

    public void Load24hMainSceneStatic()
    {
        // Uses the same values as GetSceneData24h(), so it pushes the same full-day descriptor.
        Load24hSceneStatic(0, 1440, "SCENE_24H", SceneDataHouseType.TwentyFourHour);
    }

    public void Load24hMainScene()
    {
        Load24hMainSceneStatic();
    }

    public static void Load24hSub1SceneStatic()
    {
        Load24hSceneStatic(600, 720, "SCENE_24H_1", SceneDataHouseType.TwentyFourHourSub1);
    }

    public void Load24hSub1Scene()
    {
        Load24hSub1SceneStatic();
    }

    public static void Load24hSub2SceneStatic()
    {
        Load24hSceneStatic(1200, 1320, "SCENE_24H_2", SceneDataHouseType.TwentyFourHourSub2);
    }

    public void Load24hSub2Scene()
    {
        Load24hSub2SceneStatic();
    }

    public static SceneData GetSceneDataBasement()
    {
        // Reuses the "24h" scene name; the Basement type selects the variant.
        return new SceneDataHouse()
        {
            SceneName = "24h",
            Type = SceneDataHouseType.Basement,
            HasBackButton = true,
            UIHeader = "SCENE_BASEMENT"
        };
    }

    public static void LoadHouseBasementSceneStatic()
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataBasement());
    }

    public void LoadHouseBasementScene()
    {
        LoadHouseBasementSceneStatic();
    }

    /// <summary>
    /// The chosen EProductType travels inside the descriptor to the product scene.
    /// </summary>
    public static SceneData GetSceneDataProduct(EProductType type)
    {
        return new SceneDataProduct()
        {
            SceneName = "product",
            ProductType = type,
            HasBackButton = true,
            UIHeader = "SCENE_PRODUCT"
        };
    }

    public static void LoadProductStatic(EProductType type)
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataProduct(type));
    }

    public void LoadProduct(EProductType type)
    {
        LoadProductStatic(type);
    }

    public static SceneData GetSceneDataBatteryConfigurator()
    {
        return new SceneData
        {
            SceneName = "batteryconfigurator",
            HasBackButton = true,
            UIHeader = "SCENE_BATTERY_CONFIGURATOR"
        };
    }

    public static void LoadBatteryConfiguratorSceneStatic()
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataBatteryConfigurator());
    }

    public void LoadBatteryConfiguratorScene()
    {
        LoadBatteryConfiguratorSceneStatic();
    }

    public static SceneData GetSceneDataModuleConfigurator()
    {
        return new SceneData
        {
            SceneName = "moduleconfigurator",
            HasBackButton = true,
            UIHeader = "SCENE_MODULE_CONFIGURATOR"
        };
    }

    public static void LoadModuleConfiguratorSceneStatic()
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataModuleConfigurator());
    }

    public void LoadModuleConfiguratorScene()
    {
        LoadModuleConfiguratorSceneStatic();
    }

    /// <summary>
    /// Load start scene.
    /// </summary>
    /// <param name="reloadResource">Reload resource file and content pak data.</param>
    /// <param name="requestAdditionalScenes">Request additional production scenes.</param>
    public static void LoadStartSceneStatic(bool reloadResource, bool requestAdditionalScenes)
    {
        if (!HasInstance) { return; }
        Push(GetSceneDataStart(reloadResource, requestAdditionalScenes));
    }

    public static bool IsUpdateScene()
    {
        SceneData currentsceneData = GetCurrentSceneData();
        // Matches by scene name only, so any descriptor named "updateCheck" counts.
        return currentsceneData != null && currentsceneData.SceneName == GetSceneDataUpdate().SceneName;
    }

    public static bool IsStartScene()
    {
        SceneData currentsceneData = GetCurrentSceneData();
        // The two flags do not affect the result, because only SceneName is compared.
        return currentsceneData != null && currentsceneData.SceneName == GetSceneDataStart(false, false).SceneName;
    }

    public static bool IsOverviewScene()
    {
        SceneData currentsceneData = GetCurrentSceneData();
        // A name check cannot tell the overview apart, because other scenes also use "24h". Only a
        // SceneDataHouse whose Type equals the overview's Main type counts.
        if (currentsceneData is SceneDataHouse currentsceneDataUI)
        {
            SceneDataHouse overviewsceneDataUI = GetSceneDataOverview() as SceneDataHouse;
            return currentsceneDataUI.Type == overviewsceneDataUI.Type;
        }
        return false;
    }

    public static SceneData GetCurrentSceneData()
    {
        // With no stack the current scene is null, which makes every Is… query return false.
        if (!HasInstance) { return null; }
        return SingletonCSharp<SceneStack>.Instance.CurrentSceneData;
    }

    public static SceneDataStart GetSceneDataStart(bool reloadResources, bool requestAdditionalScenes)
    {
        return new SceneDataStart()
        {
            SceneName = "start",
            HasBackButton = false,
            UIHeader = "SCENE_START",
            RequestAdditionalScenes = requestAdditionalScenes,
            RequestResourceReload = reloadResources
        };
    }
}
