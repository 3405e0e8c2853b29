/*
 * Exposes the button, localised text and image of one argument entry, so that ArgumentManager can
 * wire up the click, title and picture after instantiating the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
public class ArgumentButton : MonoBehaviour
{
    //  Properties:
    public Button Button => _button;
    public UILocalisedText Text => _text;
    public Image Image => _image;

    //  Members:
    [SerializeField] private Button _button;
    [SerializeField] private UILocalisedText _text;
    [SerializeField] private Image _image;
}
