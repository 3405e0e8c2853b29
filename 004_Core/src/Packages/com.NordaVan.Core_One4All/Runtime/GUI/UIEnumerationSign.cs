/*
 * Switches a list item between a default checkmark object and a text sign. A non-empty sign is
 * shown as text; otherwise the default checkmark appears instead.
 */
using NordaVan.TCore.TDebug;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour to manage and display an enumeration-sign checkmark.
/// </summary>
public class UIEnumerationSign : MonoBehaviour
{
    [SerializeField] GameObject _checkmarkDefault = null;
    [SerializeField] Text       _checkmarkText    = null;

    public void SetCheckmark(string sign)
    {
        if (!DebugHelper.AssertNonNull(_checkmarkDefault, "[UIEnumerationSign.SetCheckmark] _checkmarkDefault not set", this) ||
            !DebugHelper.AssertNonNull(_checkmarkText,    "[UIEnumerationSign.SetCheckmark] _checkmarkText not set", this))
        {
            return;
        }

        // Null and empty both count as no sign. In that case the text keeps its previous value but
        // is hidden.
        bool hasText = !string.IsNullOrEmpty(sign);

        if (hasText)
        {
            _checkmarkText.text = sign;
        }

        _checkmarkDefault        .SetActive(!hasText);
        _checkmarkText.gameObject.SetActive( hasText);
    }
}
