/*
 * Exposes a scene Transform that UpdatePopup uses as its embedded parent, and shows or hides that
 * Transform's GameObject through Visible.
 */
using UnityEngine;

public class UpdatePopupParentPlaceholder : MonoBehaviour
{
    [SerializeField] Transform _parent = default;

    public Transform Parent
    {
        get
        {
            return _parent;
        }
    }

    public bool Visible
    {
        set
        {
            if(_parent != null)
            {
                _parent.gameObject.SetActive(value);
            }
        }
    }
}
