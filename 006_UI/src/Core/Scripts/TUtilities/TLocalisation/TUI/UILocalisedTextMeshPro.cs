using TMPro;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UILocalisedTextMeshPro : UILocalisedTextBase<TextMeshProUGUI>
  {
    public override string Text
    {
      get => this.Reference == null ? null : this.Reference.text;
      set
      {
        if (this.Reference != null)
          this.Reference.text = value;
        base.Text = value;
      }
    }
  }
}
