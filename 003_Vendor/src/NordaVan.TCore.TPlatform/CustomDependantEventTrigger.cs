/*
 * Base for the conditions checked by CustomDependantEvent items: subclasses supply ID and Match,
 * and Dispose destroys the component only while _bDisposable is set.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities.TStatic;


namespace NordaVan.TCore.TPlatform
{
public abstract class CustomDependantEventTrigger : MonoBehaviour
{
	public bool _bDisposable = true;

	public abstract string ID { get; }

	public abstract bool Match();

	public virtual void Dispose ()
	{
		if (_bDisposable) {
			DestroyImmediate(this);
		}
	}
}
}
