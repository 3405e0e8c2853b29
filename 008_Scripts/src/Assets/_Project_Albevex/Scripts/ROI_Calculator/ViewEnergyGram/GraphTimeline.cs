/*
 * Places hour labels along the graph's timeline, creating each label from a prefab on first use
 * and moving it to a position proportional to its hour. Placement runs at start and again on every
 * resolution change, through a coroutine that waits one frame before reading the size helper; a
 * pending run is stopped before a new one starts.
 */
using System.Collections;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The timeline under the graph view.
/// </summary>
public class GraphTimeline : MonoBehaviour
{

    [SerializeField]
    private RectTransform _parent;

    [SerializeField]
    private RectTransform _sizeHelper;

    [SerializeField]
    private GameObject _prefabMark;

    [SerializeField]
    private GraphTimelineMark[] _marks;

    [System.Serializable]
    class GraphTimelineMark
    {
        [SerializeField]
        int _hour;

        public Transform Transform { get; set; }
        public int Hour
        {
            get { return _hour; }
        }
    }

    private Coroutine _coroutine;

    private void Start()
    {
        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.ResolutionChanged += PlaceMarks;
        }
        PlaceMarks(null, null);
    }

    private void OnDestroy()
    {
        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.ResolutionChanged -= PlaceMarks;
        }
    }

    private void PlaceMarks(object sender, NordaVan.TCore.TUtilities.TTypes.TUnityExtended.ResolutionExtended resolution)
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        _coroutine = StartCoroutine(PlaceMarks());
    }

    private IEnumerator PlaceMarks()
    {
        yield return null;

        // The size helper's x position is taken as the full timeline width.
        var width = _sizeHelper.localPosition.x;

        foreach (var item in _marks)
        {
            // Transform is a property, which Unity does not serialize, so labels are created once
            // per instance and only repositioned on later runs.
            if (item.Transform == null)
            {
                var newMark = GameObject.Instantiate(_prefabMark, _parent);
                item.Transform = newMark.transform;
                newMark.name = "Mark_" + item.Hour;

                var txt = newMark.transform.GetComponentInChildren<Text>();
                if (txt != null)
                {
                    var hour = item.Hour.ToString("00") + ":00";
                    txt.text = hour;
                }
            }

            // For example, hour 6 with width 800 gives x 200, and hour 24 lands at the end.
            var tmpValue = width * (item.Hour / 24f);
            item.Transform.localPosition = new Vector3(tmpValue, 0, 0);
        }

        _coroutine = null;
    }
}
