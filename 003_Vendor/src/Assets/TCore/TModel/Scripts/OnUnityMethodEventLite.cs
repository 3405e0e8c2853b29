/*
 * Fires one UnityEvent from a single chosen Unity lifecycle message, or whenever Invoke is called,
 * either at once or after a delay in frames or seconds. Each lifecycle hook only checks whether it
 * matches _method before calling Invoke. Delayed invocations go through CoroutineHelper and keep
 * their handle in _coroutine, which allows at most one pending invocation. A new delayed Invoke
 * cancels the pending one first, and CancelDelayedInvoke raises _invokeDelayedCancelled whenever
 * it actually stops one.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCore.TModel
{
  public class OnUnityMethodEventLite : MonoBehaviour
  {
    #region Nested Types, Enums, Constants

    //
    // Nested Types, Enums, Constants
    // ---------------------------------------------------------------------//
    //

    public enum UnityMethod
    {
      /// <summary>
      /// None disables every lifecycle hook, so the event only fires when other code or events call
      /// Invoke.
      /// </summary>
      None,
      Start,
      OnEnable,
      OnDisable,
      OnDestroy,
      OnApplicationQuit
    }

    public enum InvocationType
    {
      /// <summary>
      /// Instant invokes synchronously and leaves any pending delayed invocation running.
      /// </summary>
      Instant,
      DelayByFrames,
      DelayBySeconds,
      /// <summary>
      /// Waits with WaitForSecondsRealtime, so the delay ignores Time.timeScale and still elapses
      /// while the game is paused at scale 0.
      /// </summary>
      DelayBySecondsUnscaled
    }

    #endregion //Nested Types, Enums, Constants

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public UnityMethod Method
    {
      get
      {
        return _method;
      }
      set
      {
        _method = value;
      }
    }

    public InvocationType DelayType
    {
      get
      {
        return _invocationType;
      }
      set
      {
        _invocationType = value;
      }
    }

    /// <summary>
    /// Changes take effect on the next Invoke; a pending coroutine keeps the frame or second count
    /// it was started with, because the value is passed in as an argument.
    /// </summary>
    public int DelayFrames
    {
      get
      {
        return _delayFrames;
      }
      set
      {
        _delayFrames = value;
      }
    }

    public float DelaySeconds
    {
      get
      {
        return _delaySeconds;
      }
      set
      {
        _delaySeconds = value;
      }
    }

    public UnityEvent EventInvoked
    {
      get
      {
        return _eventInvoked;
      }
    }

    public UnityEvent InvokeDelayedCancelled
    {
      get
      {
        return _invokeDelayedCancelled;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] UnityMethod _method = UnityMethod.Start;
    [SerializeField] InvocationType _invocationType;
    [SerializeField] int _delayFrames = 1;
    [SerializeField] float _delaySeconds = 1.0f;
    [SerializeField, ReorderableEvent] UnityEvent _eventInvoked = new UnityEvent();
    [SerializeField, ReorderableEvent] UnityEvent _invokeDelayedCancelled = new UnityEvent();

    /// <summary>
    /// Handle of the pending delayed invocation, or null when none is pending; the coroutine clears
    /// it on completion, and CancelDelayedInvoke clears it on cancel.
    /// </summary>
    Coroutine _coroutine;

    #endregion //Fields

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      if (_method == UnityMethod.Start)
        Invoke();
    }

    void OnEnable()
    {
      if (_method == UnityMethod.OnEnable)
        Invoke();
    }

    void OnDisable()
    {
      if (_method == UnityMethod.OnDisable)
        Invoke();
    }

    void OnDestroy()
    {
      if (_method == UnityMethod.OnDestroy)
        Invoke();
    }

    void OnApplicationQuit()
    {
      if (_method == UnityMethod.OnApplicationQuit)
        Invoke();
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    public void Invoke()
    {
      switch (_invocationType)
      {
        //
        // Instant
        // ---------------------------------------------------------------------//
        //

        case InvocationType.Instant:
        {
          if (_eventInvoked != null)
            _eventInvoked.Invoke();
          break;
        }

        //
        // Delayed
        // ---------------------------------------------------------------------//
        //

        case InvocationType.DelayByFrames:
        {
          // Restarts rather than stacks: with a 1 second delay, Invoke at t = 0 and again at t =
          // 0.5 raises the cancelled event once and fires the event once, at t = 1.5.
          CancelDelayedInvoke();

          _coroutine = CoroutineHelper.StartCoroutine(
            this,
            InvokeDelayedByFrames(_delayFrames, _eventInvoked),
            true
          );
          break;
        }

        case InvocationType.DelayBySeconds:
        // Both second-based types share this branch; the flag passed below picks realtime or
        // scaled waiting.
        case InvocationType.DelayBySecondsUnscaled:
        {
          CancelDelayedInvoke();

          _coroutine = CoroutineHelper.StartCoroutine(
            this,
            InvokeDelayedBySeconds(
              _delaySeconds,
              (_invocationType == InvocationType.DelayBySecondsUnscaled),
              _eventInvoked
            ),
            true
          );
          break;
        }
      }
    }

    /// <summary>
    /// Raises the cancelled event only when a delayed invocation was pending; with nothing pending,
    /// or after it already fired, the call does nothing.
    /// </summary>
    public void CancelDelayedInvoke()
    {
      if (_coroutine != null)
      {
        StopCoroutine(_coroutine);
        // Cleared before the cancelled event is raised, so a listener that calls Invoke again
        // starts a new delay that this call does not cancel.
        _coroutine = null;

        if (_invokeDelayedCancelled != null)
          _invokeDelayedCancelled.Invoke();
      }
    }

    //
    // Internal
    // ---------------------------------------------------------------------//
    //

    IEnumerator InvokeDelayedByFrames(int frames, UnityEvent callback)
    {
      // With frames at 0 or below, the loop is skipped and no frame is waited.
      for (int i = 0; i < frames; i++)
        yield return null;

      if (callback != null)
        callback.Invoke();

      // Clearing the handle marks the invocation finished, so a later CancelDelayedInvoke does not
      // report a cancellation for it.
      _coroutine = null;
    }

    IEnumerator InvokeDelayedBySeconds(float seconds, bool unscaledTime, UnityEvent callback)
    {
      if (unscaledTime)
        yield return new WaitForSecondsRealtime(seconds);
      else
        yield return new WaitForSeconds(seconds);

      if (callback != null)
        callback.Invoke();

      _coroutine = null;
    }

    #endregion //Methods (Functions)
  }
}
