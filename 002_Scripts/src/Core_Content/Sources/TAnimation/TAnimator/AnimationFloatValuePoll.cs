/*
 * Each frame this reads a float parameter from the assigned Animator by its name hash. It
 * optionally clamps the raw value to a range, then multiplies it, and raises ValueChanged only
 * when the result differs from the stored value. The hash is computed once in Awake, so later
 * changes to the parameter name are not picked up.
 */
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

namespace NordaVan.TCoreContent.TAnimation.TAnimator
{
	public class AnimationFloatValuePoll : MonoBehaviour
	{
		[SerializeField]
		Animator _animator;
		[SerializeField]
		string _propertyID;
		[SerializeField]
		bool _clamp;
		[SerializeField]
		PairFloatFloat _clampRange;

		[SerializeField]
		float _valueMultiplier = 1;

		[SerializeField]
		public FloatArgumentEvent ValueChanged = new FloatArgumentEvent();

		int _propertyIDHash;

		/// <summary>
		/// Starts at float.MaxValue, so the first polled value normally differs and fires
		/// ValueChanged.
		/// </summary>
		float _value = float.MaxValue;

		public float Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (_clamp)
				{
					value = Mathf.Clamp(value, _clampRange.Key, _clampRange.Value);
				}
				value *= _valueMultiplier;
				if (value == _value)
				{
					return;
				}
				_value = value;
				if (ValueChanged!=null)
				{
					ValueChanged.Invoke(value);
				}
			}
		}

		public float ValueMultiplier
		{
			get { return _valueMultiplier; }
			set
			{
				_valueMultiplier = value;
			}
		}

		void Awake()
		{
			_propertyIDHash = Animator.StringToHash(_propertyID);
		}

		void Update()
		{
			if (_animator == null)
			{
				return;
			}

			Value = _animator.GetFloat(_propertyIDHash);
		}
	}
}
