/*
 * Base for event hits with category, action, label and value. All except the label are fixed by
 * the constructor. The label setter goes through the inherited SetProperty under the name "label".
 */
namespace NordaVan.Albevex.Tracking
{
	public abstract class GoogleSendEventBase : GoogleSendBase
	{
		protected readonly string eventCategory;

		protected readonly string eventAction;

		protected string eventLabel;

		protected readonly int eventValue;

		public string Category
		{
			get
			{
				return eventCategory;
			}
		}

		public string Action
		{
			get
			{
				return eventAction;
			}
		}

		public string Label
		{
			get
			{
				return eventLabel;
			}
			set
			{
				SetProperty(ref eventLabel, value, "label");
			}
		}

		public int Value
		{
			get
			{
				return eventValue;
			}
		}

		protected GoogleSendEventBase(string hitType, string category, string action, int value)
			: base(hitType)
		{
			eventCategory = category;
			eventAction = action;
			eventValue = value;
		}
	}
}
