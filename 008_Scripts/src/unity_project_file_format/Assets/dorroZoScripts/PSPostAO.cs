/*
 * Applies PerformanceSettings to a PostProcessingBehaviour: the master switch enables or disables
 * the component, and the AO flag toggles ambient occlusion on its profile. Before editing a
 * profile, it clones the assigned one once and marks the clone with DontSave, so later toggles
 * change only that copy. Settings are reapplied at Start, on every settings event, and in
 * SetProfile. SetNoProfile clears the profile and disables the component.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PSPostAO : MonoBehaviour
{
    /// <summary>
    /// Marks a profile as a clone made by this class. DontSave is a combination of several
    /// HideFlags bits.
    /// </summary>
    public const HideFlags ObjectInstanceFlags = HideFlags.DontSave;

    [SerializeField]
    private PostProcessingBehaviour _postProcessingBehaviour;

    private void Start()
    {
        if (PerformanceSettings.Instance == null)
        {
            return;
        }
        PerformanceSettings.Instance.PostActiveChanged += HandlePostActiveChanged;
        PerformanceSettings.Instance.PostAOChanged += HandlePostAOChanged;
        HandlePostChangedInit();
    }

    private void OnDestroy()
    {
        if (PerformanceSettings.InstanceQuery == null)
        {
            return;
        }
        PerformanceSettings.InstanceQuery.PostActiveChanged -= HandlePostActiveChanged;
        PerformanceSettings.InstanceQuery.PostAOChanged -= HandlePostAOChanged;
    }

    public void SetNoProfile()
    {
        if (_postProcessingBehaviour != null)
        {
            _postProcessingBehaviour.profile = null;
            // With no profile, it disables the behaviour whatever the current settings are.
            HandlePostChanged(false, false);
        }
    }

    public void SetProfile(PostProcessingProfile profile)
    {
        if (_postProcessingBehaviour != null)
        {
            _postProcessingBehaviour.profile = profile;
            PerformanceSettings ps = PerformanceSettings.InstanceQuery;
            if (ps != null)
            {
                HandlePostChanged(ps.PostActive, ps.PostAO);
            }
        }
    }

    private void HandlePostAOChanged(bool value)
    {
        // Both handlers ignore their argument and reread both values, because the AO toggle only
        // matters while post-processing is active.
        HandlePostChangedInit();
    }

    private void HandlePostActiveChanged(bool value)
    {
        HandlePostChangedInit();
    }

    private void HandlePostChangedInit()
    {
        PerformanceSettings ps = PerformanceSettings.InstanceQuery;
        if (ps != null)
        {
            HandlePostChanged(ps.PostActive, ps.PostAO);
        }
    }

    private void HandlePostChanged(bool active, bool aoActive)
    {
        Debug.Log("[PSPostAO.HandlePostChanged] active: " + active + " aoActive: " + aoActive);
        if (_postProcessingBehaviour == null)
        {
            return;
        }
        _postProcessingBehaviour.enabled = active;
        if (active == false)
        {
            // With post-processing off, the AO flag is left as it was and is applied on the next
            // change that reactivates it.
            return;
        }
        PostProcessingProfile profile = _postProcessingBehaviour.profile;
        if (profile == null)
        {
            return;
        }
        // Clones only once; later calls see the flag and edit the same copy. Without the clone,
        // toggling AO would change the profile asset itself.
        if (IsRuntimeInstance(profile) == false)
        {
            profile = Object.Instantiate(_postProcessingBehaviour.profile);
            FlagAsRuntimeInstance(profile);
            _postProcessingBehaviour.profile = profile;
        }
        profile.ambientOcclusion.enabled = aoActive;
    }

    public static bool IsRuntimeInstance(Object o)
    {
        // All DontSave bits must be set. For example, an object flagged only
        // HideFlags.DontSaveInBuild returns false.
        return (o != null && (o.hideFlags & ObjectInstanceFlags) == ObjectInstanceFlags);
    }

    public static void FlagAsRuntimeInstance(Object o)
    {
        if(o == null)
        {
            return;
        }
        // The OR keeps any flags the object already has.
        o.hideFlags = o.hideFlags | ObjectInstanceFlags;
    }
}
