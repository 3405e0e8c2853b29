/*
 * Static helpers that build reflection-driven property interpolations for a CameraController.
 * GetPropertyInterpolation resolves the named property on the source object. It then takes its
 * progressor and interpolator from a prefab when that prefab supplies them, and falls back to
 * built-in linear ones when it does not. AddPropertyInterpolation wraps that step and hands a
 * usable result to the controller. Two lookups map a property name to an interpolation value type
 * and to a smoothing time/speed pair. The file also declares two serializable UnityEvent
 * subclasses that carry one or two controllers.
 */
using System;
using System.Reflection;
using UnityEngine;
using NordaVan.TCore.TUtilities.TInterpolation;

namespace NordaVan.TCore.TCamera
{
    public class CameraInterpolationHelper
    {
        /// <summary>
        /// Exact, case-sensitive name match. Only "Azimut" and "Elevation" get Angle; every other
        /// name gets Default, including "ViewAngles".
        /// </summary>
        public static InterpolationInterpolator.InterpolationValueType GetInterpolationValueTypeForProperty(string propertyName)
        {

            if (propertyName == "Azimut" || propertyName == "Elevation")
            {
                return InterpolationInterpolator.InterpolationValueType.Angle;
            }
            else
            {
                return InterpolationInterpolator.InterpolationValueType.Default;
            }
        }

        /// <summary>
        /// Chooses a smoothing pair by exact property name. Any unrecognised name falls through to
        /// the angle pair, the same as Elevation. No name here selects the FOV settings of
        /// CameraSmoothing.
        /// </summary>
        public static void GetCameraSmoothing(CameraController cc, string propertyName, out float smoothTime, out float maxSpeed)
        {
            CameraSmoothing cameraSmoothing = cc.GetCameraSmoothing();

            if (propertyName == "Position" || propertyName == "Target" || propertyName == "Destination")
            {
                smoothTime = cameraSmoothing._fSmoothTimeTarget;
                maxSpeed = cameraSmoothing._fMaxSpeedTarget;
            }
            else if (propertyName == "Elevation" || propertyName == "Azimut" || propertyName == "ViewAngles")
            {
                smoothTime = cameraSmoothing._fSmoothTimeAngle;
                maxSpeed = cameraSmoothing._fMaxSpeedAngle;
            }
            else if (propertyName == "Distance")
            {
                smoothTime = cameraSmoothing._fSmoothTimeDistance;
                maxSpeed = cameraSmoothing._fMaxSpeedDistance;
            }
            else
            {
                smoothTime = cameraSmoothing._fSmoothTimeAngle;
                maxSpeed = cameraSmoothing._fMaxSpeedAngle;
            }
        }

        /// <summary>
        /// Unlike GetPropertyInterpolation, which has defaults for a null prefab, this wrapper
        /// refuses a null prefab and returns false. It returns true only when an interpolation was
        /// built and passed to the controller.
        /// </summary>
        public static bool AddPropertyInterpolation(CameraController cc,
            NullInterpolation interpolationPrefab, object source,
            string propertyName, Type type,
            object sourceValue, object targetValue,
            InterpolationInterpolator.InterpolationValueType valueType)
        {
            if (cc == null || interpolationPrefab == null)
                return false;

            PropertyInterpolation pi = GetPropertyInterpolation(interpolationPrefab, source, propertyName,
                type, sourceValue, targetValue, valueType);

            // GetPropertyInterpolation already returns null for an invalid result, so in practice
            // the null check filters failures and IsValid is a repeat of the same test.
            if (pi != null && pi.IsValid)
            {
                cc.AddValueInterpolation(pi, true);
                return true;
            }

            return false;
        }

        public static PropertyInterpolation GetPropertyInterpolation(NullInterpolation interpolationPrefab, object source,
            string propertyName, Type type,
            object sourceValue, object targetValue,
            InterpolationInterpolator.InterpolationValueType valueType)
        {
            // If the property cannot be resolved on the source for this type, nothing else is
            // created and the caller gets null.
            PropertyInfo propertyInfo = PropertyInterpolation.GetPropertyInfo(propertyName, source, type);

            if (propertyInfo == null)
            {
                return null;
            }

            InterpolationProgressor progressor = null;
            // The progressor comes from GetCopy on the prefab's progressor when there is one.
            // Otherwise a linear-time progressor is constructed with the argument 1f.
            if (interpolationPrefab != null && interpolationPrefab.Progressor != null)
            {
                progressor = interpolationPrefab.Progressor.GetCopy();
            }
            else
            {
                progressor = new InterpolationProgressorLinearTime(1f);
            }

            InterpolationInterpolator interpolator = null;
            if (interpolationPrefab != null && interpolationPrefab.Interpolator != null)
            {
                interpolator = interpolationPrefab.Interpolator.GetCopy(sourceValue, targetValue);
                // The caller's valueType overwrites whatever value type the prefab's interpolator
                // carried, so an angle property gets Angle even from a Default prefab.
                interpolator.ValueType = valueType;
            }
            else
            {
                // Without a prefab interpolator, a plain lerp between the source and target values
                // is used, with the requested value type.
                interpolator = new InterpolationInterpolatorLerp(sourceValue, targetValue, valueType);
            }

            PropertyInterpolation pi = new PropertyInterpolation(source, propertyInfo, progressor, interpolator);

            if (!pi.IsValid)
            {
                return null;
            }

            return pi;
        }
    }

    /// <summary>
    /// Concrete non-generic subclasses marked Serializable, so Unity can serialize these generic
    /// UnityEvents and show them in the inspector.
    /// </summary>
    [Serializable]
    public class CameraControllerArgumentEvent : UnityEngine.Events.UnityEvent<CameraController>{}
    [Serializable]
    public class CameraControllerCameraControllerArgumentEvent : UnityEngine.Events.UnityEvent<CameraController, CameraController> { }
}
