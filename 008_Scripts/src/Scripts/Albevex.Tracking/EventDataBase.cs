/*
 * Base for event-parameter builders: subclasses fill the shared dictionary and keep it current
 * through HandlePropertyChanged.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public abstract class EventDataBase
    {
        protected Dictionary<string, object> dict = new Dictionary<string, object>();

        public Dictionary<string, object> GetEventData()
        {
            // Returns the live dictionary, not a copy, so changes made by callers persist here.
            return this.dict;
        }

        public override string ToString()
        {
            // Formats the entries as key=value pairs joined by semicolons, for example
            // title=Menu;page=2.
            return string.Join(";", this.dict.Select(x => x.Key + "=" + x.Value).ToArray());
        }

        protected abstract void HandlePropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
