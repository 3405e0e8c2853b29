/*
 * Turns elapsed time into a progress value that is handed to an interpolator's GetValue. The
 * caller calls Advance with each frame's delta time and then reads Progress and IsDone. The
 * variants are a fixed done state, linear time with optional AnimationCurve remapping, and
 * SmoothDamp easing toward 1. CopySettings pushes the full running state onto another progressor
 * of the same concrete type and does nothing for any other type. GetCopy builds a fresh progressor
 * from configuration alone, so elapsed time or progress restarts.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
    /// <summary>
    /// Progressor for interpolating between a source and target
    /// </summary>
    public abstract class InterpolationProgressor
    {
        /// <summary>
        /// Nothing in the base class clamps this value; linear time passes 1 once it runs past its
        /// duration.
        /// </summary>
        public abstract float Progress
        {
            get;
        }
        public abstract bool IsDone
        {
            get;
        }
        public abstract bool IsValid
        {
            get;
        }
        public abstract void Advance(float deltaTime);
        public abstract void CopySettings(InterpolationProgressor target);
        public abstract InterpolationProgressor GetCopy();
    }
    /// <summary>
    /// Progress is 1 and IsDone is true from construction, so an interpolator driven by it lands on
    /// its end value on the first read.
    /// </summary>
    public class InterpolationProgressorTrue : InterpolationProgressor //always done
    {
        public override float Progress
        {
            get { return 1f; }
        }
        public override bool IsDone
        {
            get { return true; }
        }
        public override bool IsValid
        {
            get { return true; }
        }
        public override void Advance(float deltaTime)
        {
        }
        public override void CopySettings(InterpolationProgressor target)
        {
        }
        public override InterpolationProgressor GetCopy()
        {
            return new InterpolationProgressorTrue();
        }
    }
    public class InterpolationProgressorLinearTime : InterpolationProgressor
    {
        private float _fTimePassed;
        /// <summary>
        /// Stores 1 / duration, so Progress is a single multiply: a duration of 2 gives 0.5, and
        /// after 0.5 s Progress is 0.25.
        /// </summary>
        private float _fDurationInv; //this is normalized 0 to 1 (is done at 1)
        public override float Progress
        {
            // This value is unclamped: after 3 s with a duration of 2 it is 1.5, and interpolators
            // receive that overshoot.
            get { return _fTimePassed * _fDurationInv; }
        }
        public override bool IsDone
        {
            get { return Progress >= 1; }
        }
        public override bool IsValid
        {
            get
            {
                // A negative duration yields a negative inverse and fails this check.
                return _fDurationInv > 0f;
            }
        }
        public float DurationInv
        {
            get { return _fDurationInv; }
            set { _fDurationInv = value; }
        }
        public float TimePassed
        {
            get { return _fTimePassed; }
            set { _fTimePassed = value; }
        }
        public InterpolationProgressorLinearTime(float duration)
        {
            _fTimePassed = 0f;
            // For example, a duration of 0.25 stores 4.
            _fDurationInv = 1f / duration;
        }
        public override void Advance(float deltaTime)
        {
            // Time keeps accumulating after IsDone turns true.
            _fTimePassed += deltaTime;
        }
        public override void CopySettings(InterpolationProgressor target)
        {
            // A progressor of any other type is left untouched, with no error.
            InterpolationProgressorLinearTime tTarget = target as InterpolationProgressorLinearTime;
            if (tTarget != null)
            {
                tTarget.DurationInv = DurationInv;
                tTarget.TimePassed = TimePassed;
            }
        }
        public override InterpolationProgressor GetCopy()
        {
            // The duration is rebuilt from the stored inverse, and the elapsed time starts again
            // at 0.
            return new InterpolationProgressorLinearTime(1f / _fDurationInv); //always new
        }
    }
    public class InterpolationProgressorLinearTimeCurve : InterpolationProgressor
    {
        private float _fTimePassed;
        private float _fDurationInv; //this is normalized 0 to 1 (is done at 1)
        private AnimationCurve _animationCurve;
        public override float Progress
        {
            // The curve remaps normalized time, so Progress can dip below 0 or overshoot 1 if the
            // curve does.
            get { return _animationCurve.Evaluate(_fTimePassed * _fDurationInv); }
        }
        public override bool IsDone
        {
            // Completion uses raw normalized time, not the curve output, so a curve ending below 1
            // still finishes after the duration.
            get { return _fTimePassed * _fDurationInv >= 1; }
        }
        public override bool IsValid
        {
            get
            {
                return _fDurationInv > 0f && _animationCurve != null;
            }
        }
        public float DurationInv
        {
            get { return _fDurationInv; }
            set { _fDurationInv = value; }
        }
        public float TimePassed
        {
            get { return _fTimePassed; }
            set { _fTimePassed = value; }
        }
        public AnimationCurve Curve
        {
            get { return _animationCurve; }
            set { _animationCurve = value; }
        }
        public InterpolationProgressorLinearTimeCurve(float duration, AnimationCurve curve)
        {
            _fTimePassed = 0f;
            _fDurationInv = 1f / duration;
            // The curve reference is stored, not cloned, and GetCopy and CopySettings pass the
            // same instance on.
            _animationCurve = curve;
        }
        public override void Advance(float deltaTime)
        {
            _fTimePassed += deltaTime;
        }
        public override void CopySettings(InterpolationProgressor target)
        {
            InterpolationProgressorLinearTimeCurve tTarget = target as InterpolationProgressorLinearTimeCurve;
            if (tTarget != null)
            {
                tTarget.DurationInv = DurationInv;
                tTarget.TimePassed = TimePassed;
                tTarget.Curve = Curve;
            }
        }
        public override InterpolationProgressor GetCopy()
        {
            return new InterpolationProgressorLinearTimeCurve(1f / _fDurationInv, _animationCurve); //always new
        }
    }
    public class InterpolationProgressorSmoothDamp : InterpolationProgressor
    {
        /// <summary>
        /// Carries Mathf.SmoothDamp's ref velocity from one Advance call to the next. Resetting it
        /// to 0 restarts the ease from rest.
        /// </summary>
        private float _fVelocity;
        private float _fSmoothTime; //approximately time to reach target (does not reach target), how quickly to reach target
        private float _fMaxSpeed; //ease in max speed
        /// <summary>
        /// Holds the result of the last Advance call, starting at 0.
        /// </summary>
        private float _fProgress; //out param
        public override float Progress
        {
            get { return _fProgress; }
        }
        public override bool IsDone
        {
            get { return Progress >= 1; }
        }
        public override bool IsValid
        {
            get
            {
                return _fSmoothTime > 0f && _fMaxSpeed > 0f;
            }
        }
        public float Velocity
        {
            get { return _fVelocity; }
            set { _fVelocity = value; }
        }
        public float SmoothTime
        {
            get { return _fSmoothTime; }
            set { _fSmoothTime = value; }
        }
        public float MaxSpeed
        {
            get { return _fMaxSpeed; }
            set { _fMaxSpeed = value; }
        }
        public float ProgressExplicit //so the epsilon doesn't stop you from using progress smooth damp from 1 to 0, just need to manually set the progress to 0
        {
            get { return _fProgress; }
            set { _fProgress = value; }
        }
        public InterpolationProgressorSmoothDamp(float smoothTime, float maxSpeed)
        {
            _fVelocity = 0f;
            _fSmoothTime = smoothTime;
            _fMaxSpeed = maxSpeed;
            _fProgress = 0;
        }
        public override void Advance(float deltaTime)
        {
            //this is just quadratic ease in/out of the target
            _fProgress = Mathf.SmoothDamp(Progress, 1f, ref _fVelocity, _fSmoothTime, _fMaxSpeed, deltaTime);
            // SmoothDamp only approaches 1, so snapping once Mathf.Approximately holds is what
            // lets IsDone (Progress >= 1) become true.
            if (Mathf.Approximately(Progress, 1f)) //due to approximation will stop at its mostest
            {
                _fProgress = 1f;
            }
        }
        public override void CopySettings(InterpolationProgressor target)
        {
            InterpolationProgressorSmoothDamp tTarget = target as InterpolationProgressorSmoothDamp;
            if (tTarget != null)
            {
                // Velocity and progress are copied along with the settings, so the target
                // continues mid-motion instead of restarting.
                tTarget.Velocity = Velocity;
                tTarget.SmoothTime = SmoothTime;
                tTarget.MaxSpeed = MaxSpeed;
                tTarget.ProgressExplicit = ProgressExplicit;
            }
        }
        public override InterpolationProgressor GetCopy()
        {
            // The copy starts at progress 0 with zero velocity, and only smooth time and max speed
            // carry over.
            return new InterpolationProgressorSmoothDamp(_fSmoothTime, _fMaxSpeed); //progress will be set after each copy means ignore progress for the copy version
        }
    }
}
