/*
 * Decides when to show the rating dialogue. On each SceneStack.SceneLoaded it checks that rating
 * is active and that the scene is neither a SceneDataStart entry nor build index 0. It then
 * compares the whole minutes since the last prompt time with an interval: 15 by default, replaced
 * by the RORating resource's IntervallInMin when that resource is found. When the interval is
 * exceeded, it records the new time and opens the dialogue. Changes made through the private
 * RatingActive and LastDateTime properties raise events for persistence, while SetRatingActive and
 * SetTime restore values silently.
 */
using System;
using Albevex.Resource.Rating;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainResources : MonoBehaviour
{
    [SerializeField]
    private GameObject _ratingDialogue;

    /// <summary>
    /// Interval in minutes between prompts.
    /// </summary>
    private int _ratingIntervall = 15;
    private bool? _ratingActive;
    /// <summary>
    /// A null backing value counts as active, so prompting is allowed before any value is set or
    /// restored.
    /// </summary>
    private bool RatingActive
    {
        get
        {
            if (_ratingActive == null)
            {
                return true;
            }
            return _ratingActive.Value;
        }

        set
        {
            value = false;
            if (_ratingActive != null && _ratingActive.Value == value)
            {
                return;
            }
            _ratingActive = value;
            if (RatingActiveStateChanged != null)
            {
                RatingActiveStateChanged(value);
            }
        }
    }
    public event Action<bool> RatingActiveStateChanged;

    private DateTime? _lastDateTime;
    /// <summary>
    /// If no time has been set or restored, the first read stores the current moment, so the
    /// interval starts counting from that read.
    /// </summary>
    private DateTime LastDateTime
    {
        get
        {
            if (_lastDateTime == null)
            {
                _lastDateTime = DateTime.Now;
            }
            return _lastDateTime.Value;
        }

        set
        {
            // Assigning the same time again raises no event.
            if (_lastDateTime != null && _lastDateTime == value)
            {
                return;
            }
            _lastDateTime = value;
            if (RatingTimeValueChanged != null && _lastDateTime.HasValue)
            {
                RatingTimeValueChanged(value);
            }
        }
    }
    public event Action<DateTime> RatingTimeValueChanged;

    public event Action DialogOpened;

    private string _idStoreLink;

    private RORating _resource;
    
    public bool DialogOpen
    {
        get
        {
            if (_ratingDialogue == null)
            {
                return false;
            }
            return _ratingDialogue.activeSelf;
        }
    }

    /// <summary>
    /// Sets the field directly with no event, so values restored from preferences are not reported
    /// back to the preference module.
    /// </summary>
    public void SetRatingActive(bool value)
    {
        _ratingActive = value;
    }
    
    /// <summary>
    /// Sets the field directly with no event, like SetRatingActive.
    /// </summary>
    public void SetTime(DateTime time)
    {
        _lastDateTime = time;
    }

    private void Start()
    {
        OpenDialogue(false);
        RatingActive = false;
        SceneStack.Instance.SceneLoaded += HandleSceneChanged;
        Initialize();
    }

    private void GetResource()
    {
        if (ResourceManager.Instance == null)
        {
            return;
        }
        ResourceSourceDefinition resourceDefRating = ResourceObjectHelper.GetResourceDefinitionRating();
        _resource = ResourceManager.Instance.GetSource<RORating>(resourceDefRating.ID);
    }

    public void Initialize()
    {
        GetResource();

        if (_resource != null)
        {
            _ratingIntervall = _resource.IntervallInMin;
        }
    }

    public void HandleSceneChanged()
    {
        if (RatingActive == false || SceneStack.Instance.CurrentSceneData is SceneDataStart || SceneManager.GetActiveScene().buildIndex == 0)
        {
            return;
        }
        DateTime currentDateTime = DateTime.Now;
        // TotalMinutes is truncated by the cast. Example: last prompt at 10:00 and now 10:16:40
        // gives 16.67, cast to 16, and 16 > 15 opens the dialogue. At 10:15:59 it gives 15, and 15
        // is not greater than 15, so no prompt.
        int timeSpan = (int)(currentDateTime - LastDateTime).TotalMinutes;
        Debug.Log("[MainResources.HandleSceneChanged] timeSpan: " + timeSpan + " _ratingIntervall: " + _ratingIntervall);
        if (timeSpan > _ratingIntervall)
        {
            // The timer resets as soon as the dialogue opens, so the next prompt needs another
            // full interval whatever the user clicks.
            LastDateTime = currentDateTime;
            OpenDialogue(true);
        }
    }

    public void HandleRatingNowClicked()
    {
        RatingActive = false;
        if(string.IsNullOrEmpty(_idStoreLink))
        {
            Debug.LogWarning("[MainResources.HandleRatingNowClicked] StoreLink missing!");
        }
        else
        {
            // Opens the store link only when an ID is set; otherwise a warning is logged. Either
            // way the dialogue closes.
            OpenURLHelper.OpenURLLocalisedID(_idStoreLink);
        }
        OpenDialogue(false);
    }

    public void HandleRatingLaterClicked()
    {
        // "Later" restarts the interval from now and raises RatingTimeValueChanged when the time
        // differs.
        LastDateTime = DateTime.Now;
        OpenDialogue(false);
    }

    public void HandleRatingNeverClicked()
    {
        RatingActive = false;
        OpenDialogue(false);
    }

    private void OpenDialogue(bool open)
    {
        if (_ratingDialogue == null)
        {
            return;
        }
        _ratingDialogue.SetActive(open);
        // DialogOpened is raised only when opening, not when closing.
        if (open && DialogOpened != null)
        {
            DialogOpened();
        }
    }
}
