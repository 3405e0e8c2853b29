/*
 * An Inspector-facing wrapper around the PerformanceSettings singleton. Property reads and writes
 * are forwarded to the singleton; with no singleton, reads return true and writes are dropped.
 * Singleton change events are relayed to serialized BoolArgumentEvent fields for UI wiring, and
 * toggle methods flip each value. RequestInvoke replays the current values into those events.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

public class PerformanceSettingsInterface : MonoBehaviour
{
    public BoolArgumentEvent PostActiveChanged;

    public BoolArgumentEvent PostAOChanged;

    public bool PostActive
    {
        get
        {
            if(Instance == null)
            {
                return true;
            }
            return Instance.PostActive;
        }

        set
        {
            if(Instance != null)
            {
                Instance.PostActive = value;
            }
        }
    }

    public bool PostAO
    {
        get
        {
            if (Instance == null)
            {
                return true;
            }
            return Instance.PostAO;
        }

        set
        {
            if (Instance != null)
            {
                Instance.PostAO = value;
            }
        }
    }

    private PerformanceSettings _instance;
    /// <summary>
    /// Caches the singleton on first non-null access. While it is null, each access asks
    /// PerformanceSettings again.
    /// </summary>
    private PerformanceSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = PerformanceSettings.Instance;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Subscribes in Awake so changes made by other components during their Start are already
    /// relayed.
    /// </summary>
    private void Awake()
    {
        Register();
    }

    private void OnDestroy()
    {
        Unregister();
    }

    private void Register()
    {
        // Unsubscribing first keeps a second Register from adding duplicate handlers.
        Unregister();
        if (Instance == null)
        {
            return;
        }
        Instance.PostActiveChanged += HandlePostActive;
        Instance.PostAOChanged += HandlePostAO;
    }

    private void Unregister()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.PostActiveChanged -= HandlePostActive;
        Instance.PostAOChanged -= HandlePostAO;
    }

    private void HandlePostActive(bool value)
    {
        if(PostActiveChanged != null)
        {
            PostActiveChanged.Invoke(value);
        }
    }

    private void HandlePostAO(bool value)
    {
        if (PostAOChanged != null)
        {
            PostAOChanged.Invoke(value);
        }
    }

    public void ToggleActive()
    {
        // With no singleton, the read gives true and the write is dropped, so toggling has no
        // effect.
        PostActive = !PostActive;
    }

    public void ToggleAO()
    {
        PostAO = !PostAO;
    }

    /// <summary>
    /// The singleton raises events only on change, so newly enabled UI can call this to receive the
    /// current state.
    /// </summary>
    public void RequestInvoke()
    {
        if(Instance == null)
        {
            return;
        }
        HandlePostActive(Instance.PostActive);
        HandlePostAO(Instance.PostAO);
    }
}
