/*
 * Stores serialized smooth-time and max-speed pairs for distance, target position, angles and
 * field of view, plus wrappers that pass each pair to Unity's SmoothDamp functions. Every wrapper
 * uses Time.unscaledDeltaTime, so smoothing keeps its pace when Time.timeScale changes or is 0.
 * Callers keep the velocity between frames through the ref argument.
 */
using UnityEngine;

namespace NordaVan.TCore.TCamera
{
    [System.Serializable]
    public class CameraSmoothing
    {
        public float _fMaxSpeedDistance = 2f;
        public float _fMaxSpeedTarget = 2f;
        public float _fMaxSpeedAngle = 50f;
        public float _fMaxSpeedFOV = 60f;
        public float _fSmoothTimeDistance = 0.5f;
        public float _fSmoothTimeTarget = 0.5f;
        public float _fSmoothTimeAngle = 0.25f;
        public float _fSmoothTimeFOV = 0.25f;

        /// <summary>
        /// Mathf.SmoothDampAngle treats the values as degrees and takes the shorter way around,
        /// e.g. from 350 to 10 it moves through 0, not back through 180.
        /// </summary>
        public float SmoothDampAngle(float current, float target, ref float currentVelocity)
        {
            return Mathf.SmoothDampAngle(current, target, ref currentVelocity, _fSmoothTimeAngle, _fMaxSpeedAngle, Time.unscaledDeltaTime);
        }

        /// <summary>
        /// Uses the same angle settings but plain SmoothDamp, so no wrap-around is applied: 350 to
        /// 10 travels 340 units down.
        /// </summary>
        public float SmoothDampAngleDefault(float current, float target, ref float currentVelocity)
        {
            return Mathf.SmoothDamp(current, target, ref currentVelocity, _fSmoothTimeAngle, _fMaxSpeedAngle, Time.unscaledDeltaTime);
        }

        public float SmoothDampDistance(float current, float target, ref float currentVelocity)
        {
            return Mathf.SmoothDamp(current, target, ref currentVelocity, _fSmoothTimeDistance, _fMaxSpeedDistance, Time.unscaledDeltaTime);
        }

        public Vector3 SmoothDampTarget(Vector3 current, Vector3 target, ref Vector3 currentVelocity)
        {
            return Vector3.SmoothDamp(current, target, ref currentVelocity, _fSmoothTimeTarget, _fMaxSpeedTarget, Time.unscaledDeltaTime);
        }

        public float SmoothDampFov(float current, float target, ref float currentVelocity)
        {
            return Mathf.SmoothDamp(current, target, ref currentVelocity, _fSmoothTimeFOV, _fMaxSpeedFOV, Time.unscaledDeltaTime);
        }
    }
}
