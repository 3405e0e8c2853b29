/*
 * Builds the category/action/label/value dictionary for a button-click event from a
 * ButtonClickModel, and refreshes it when the model raises a change.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.ComponentModel;

    public class ButtonClickEventData : EventDataBase
    {
        public ButtonClickEventData(ButtonClickModel model)
        {
            this.dict.Add("category", model.Category);
            this.dict.Add("action", model.Action);
            this.dict.Add("label", model.Label);
            this.dict.Add("value", model.Value);

            model.PropertyChanged += this.HandlePropertyChanged;
        }

        protected override void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = sender as ButtonClickModel;
            // Only label is refreshed; category, action and value keep the values read in the
            // constructor.
            switch (e.PropertyName)
            {
                case "label":
                    this.dict["label"] = model.Label;
                    break;
            }
        }
    }
}
