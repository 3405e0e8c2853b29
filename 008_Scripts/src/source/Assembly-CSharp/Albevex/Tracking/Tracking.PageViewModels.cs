/*
 * Holds the title, location and page of a "pageview" hit, each set through SetProperty under its
 * own name. UpdateMultipleValuesAtOnce applies all three together. It then raises a single
 * "page_changed" notification only if at least one of them changed.
 */
namespace NordaVan.Albevex.Tracking
{
	public class PageViewModel : GoogleSendBase
	{
		protected string title;

		protected string location;

		protected string page;

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				SetProperty(ref title, value, "title");
			}
		}

		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				SetProperty(ref location, value, "location");
			}
		}

		public string Page
		{
			get
			{
				return page;
			}
			set
			{
				SetProperty(ref page, value, "page");
			}
		}

		public PageViewModel()
			: base("pageview")
		{
			// All three start as "unset", so the first real update counts as a change.
			string text = "unset";
			Title = text;
			Location = text;
			Page = text;
		}

		public void UpdateMultipleValuesAtOnce(string title, string location, string page)
		{
			bool updatedHappened = false;
			Title = UpdateProperty(Title, title, ref updatedHappened);
			Location = UpdateProperty(Location, location, ref updatedHappened);
			Page = UpdateProperty(Page, page, ref updatedHappened);
			if (updatedHappened)
			{
				RaisePropertyChanged("page_changed");
			}
		}

		private string UpdateProperty(string currentValue, string requestedValue, ref bool updatedHappened)
		{
			// An empty string keeps the current value, and null differs from string.Empty, so null
			// is stored. Example: current "start" with "" requested is kept with no change; "24h"
			// replaces it and sets the flag.
			bool changed = requestedValue != string.Empty && requestedValue != currentValue;
			// The flag is ORed across the three calls, so any single change raises the event.
			updatedHappened = updatedHappened || changed;
			if (!changed)
			{
				return currentValue;
			}
			return requestedValue;
		}
	}
}
