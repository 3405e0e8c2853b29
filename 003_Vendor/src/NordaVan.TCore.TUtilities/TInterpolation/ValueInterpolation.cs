/*
 * Base for values driven from a start toward a target over time. A progressor turns elapsed time
 * into progress, and an interpolator turns progress and the current value into the next value.
 * Subclasses decide where Value is stored and what ID names it. Callers advance it each frame and
 * can be notified once both parts report done.
 */
using NordaVan.TCore.TUtilities.TTypes;
using System;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public abstract class ValueInterpolation
{
	protected InterpolationProgressor _interpolationProgressor;		// step 1
	protected InterpolationInterpolator _interpolationInterpolator;	// step 2

	public DelegatesBasicTypes.DelegateNoArgument _onTransitionDone = null;

	protected bool _bEnabled = true;

	public abstract object Value { get; set; }

	public abstract bool IsValid { get; }

	public abstract string ID { get; }

	public ValueInterpolation (InterpolationProgressor progressor, InterpolationInterpolator interpolator)
	{
		_interpolationProgressor = progressor;
		_interpolationInterpolator = interpolator;
	}

	protected void CheckFireTransitionDone ()
	{
		// The callback fires on every Advance while IsDone holds, not just the first, and only
		// while Enabled, because a disabled Advance returns before reaching it.
		if (_onTransitionDone != null) {
			if (IsDone) {
				_onTransitionDone (this);
			}
		}
	}

	public void SetEnabled(object sender)
	{
		Enabled = true;
	}

	public void Advance (float deltaTime)
	{
		if (!Enabled) {
			return;
		}

		// Progress is advanced before the interpolator reads it; reversing these would apply the
		// previous frame's progress.
		_interpolationProgressor.Advance (deltaTime);
		Value = _interpolationInterpolator.GetValue (_interpolationProgressor.Progress, Value);

		CheckFireTransitionDone ();
	}

	public bool SetSourceValue (object value)
	{
		// Runtime types must match exactly: a float passed to an interpolation holding a Vector3
		// returns false and changes nothing.
		if (value.GetType () != SourceValue.GetType()) {
			return false;
		}
		SourceValue = value;

		return true;
	}

	public bool SetTargetValue (object value)
	{
		if (value.GetType () != TargetValue.GetType()) {
			return false;
		}
		TargetValue = value;

		return true;
	}

	public abstract void SetEnabledUpdateSourceValue (object sender);

	public bool Enabled {
		get { return _bEnabled; }
		set { _bEnabled = value; }
	}

	public float Progress {
		get { return _interpolationProgressor.Progress; }
	}

	public virtual bool IsDone {
		get { return _interpolationProgressor.IsDone && _interpolationInterpolator.IsDone; }
	}

	public object SourceValue {
		get { return _interpolationInterpolator.SourceValue; }
		set { _interpolationInterpolator.SourceValue = value; }
	}

	public object TargetValue {
		get { return _interpolationInterpolator.TargetValue; }
		set { _interpolationInterpolator.TargetValue = value; }
	}

	public InterpolationProgressor InterpolationProgressor {
		get { return _interpolationProgressor; }
	}

	public InterpolationInterpolator InterpolationInterpolator {
		get { return _interpolationInterpolator; }
	}

	public virtual bool ModifiesSameValue (ValueInterpolation interpolationCompare)
	{
		return this.ID == interpolationCompare.ID;
	}
}
}
