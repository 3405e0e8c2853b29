/*
 * Defines the button-click event: type "event", category "Button", action "Click", value 1 by
 * default.
 */
namespace NordaVan.Albevex.Tracking
{
	public class ButtonClickModel : GoogleSendEventBase
	{
		public ButtonClickModel(int value = 1)
			: base("event", "Button", "Click", value)
		{
		}
	}
}
