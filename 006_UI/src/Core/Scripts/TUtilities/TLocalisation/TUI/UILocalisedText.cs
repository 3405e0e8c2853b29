using UnityEngine.UI;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UILocalisedText : UILocalisedTextBase<Text>
  {
    public override string Text
    {
      get => !((UnityEngine.Object) this.Reference != (UnityEngine.Object) null) ? (string) null : this.Reference.text;
      set
      {
        if ((UnityEngine.Object) this.Reference != (UnityEngine.Object) null)
          this.Reference.text = value;
        base.Text = value;
      }
    }
  }
}
