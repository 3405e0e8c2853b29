/*
 * Runs a one-shot list of conditional UnityEvents when the component wakes: each item fires its
 * event only if its trigger matches, and the outcome is logged as a checklist. Each item is then
 * disposed, and finally the component passes itself to
 * ComponentHelper.ComponentDestroyDeleteEmptyGameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TPlatform;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TPlatform
{
public class CustomDependantEvent : MonoBehaviour
{
	[System.Serializable]
	public class CustomDependantEventItem
	{
		[SerializeField, Multiline]
		string _sDescription;

		[SerializeField]
		CustomDependantEventTrigger _trigger;

		[SerializeField]
		UnityEvent _onInvoke;

		public string Description {
			get {
				return "trigger: " + (_trigger != null ? _trigger.ID : "null") + " description: " + _sDescription;
			}
		}

		public bool Apply ()
		{
			if (_onInvoke == null || _trigger == null) {
				return false;
			}
			if (_trigger.Match ()) {
				_onInvoke.Invoke ();
				return true;
			}
			return false;
		}

		public void Dispose ()
		{
			if (_trigger != null) {
				_trigger.Dispose ();
			}
			_onInvoke = null;
		}
	}

	public CustomDependantEventItem [] _items;

	void Awake () {
		Apply();
	}

	public void Apply ()
	{
		string sLog = "[CustomDependantDestroy]\n";

		// Every item is tried before any is disposed. Items lacking a trigger or an event show as
		// [ ] alongside triggers that did not match.
		foreach (var item in _items) {
			bool isApplyOn = item.Apply();
			sLog += "\t[" + (isApplyOn ? "x" : " ") + "] " + item.Description + "\n";
		}

		Debug.Log(sLog);

		// Disposal comes after the log so that Description can still read each trigger's ID.
		foreach (var item in _items) {
			item.Dispose();
		}
		ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
	}
}
}
