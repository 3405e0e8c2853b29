/*
 * Holds the title, location and page values of a PageViewModel for page-view events. They are
 * copied at construction and overwritten whenever the model reports a change to one of those three
 * names.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.ComponentModel;

    public class PageViewEventData : EventDataBase
    {
        public PageViewEventData(PageViewModel model)
        {
            this.dict.Add("title", model.Title);
            this.dict.Add("location", model.Location);
            this.dict.Add("page", model.Page);

            model.PropertyChanged += this.HandlePropertyChanged;
        }

        protected override void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = sender as PageViewModel;
            // Other notification names, including page_changed, leave the dictionary as it is.
            switch (e.PropertyName)
            {
                case "title":
                    this.dict["title"] = model.Title;
                    break;
                case "location":
                    this.dict["location"] = model.Location;
                    break;
                case "page":
                    this.dict["page"] = model.Page;
                    break;
            }
        }
    }
}
