/*
 * Lets designers attach UnityEvents to a GameObject's Start, OnEnable, OnDisable and OnDestroy
 * messages and to a public OnCustom call. Each of these has one immediate event and any number of
 * delayed ones. Every hook passes its pair of fields to Evaluate. Evaluate fires the immediate
 * event first, then starts one coroutine per delayed entry, which either counts frames or waits
 * scaled seconds. The coroutines run on this component, so they share its lifetime; entries are
 * independent, and nothing cancels or deduplicates them.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCore.TModel
{
  public class OnUnityMethodEvent : MonoBehaviour
  {
    #region Nested Types, Enums, Constants

    //
    // Nested Types, Enums, Constants
    // ---------------------------------------------------------------------//
    //

    [System.Serializable]
    class OnUnityMethodEventDelayed
    {
      /// <summary>
      /// Chooses which of the two delay fields an entry uses; the other field is ignored.
      /// </summary>
      public enum EDelayType
      {
        Frames,
        Seconds
      }

      //
      // Properties
      // ---------------------------------------------------------------------//
      //

      public EDelayType DelayType
      {
        get
        {
          return _delayType;
        }
      }

      public int DelayFrames
      {
        get
        {
          return _iDelayFrames;
        }
      }

      public float DelaySeconds
      {
        get
        {
          return _fDelaySeconds;
        }
      }

      public UnityEvent OnEvent
      {
        get
        {
          return _onEvent;
        }
      }

      //
      // Fields
      // ---------------------------------------------------------------------//
      //

      [SerializeField] EDelayType _delayType;
      /// <summary>
      /// Frames counted by EventFrameDelayed; zero or a negative count skips its loop, so the event
      /// fires inside the StartCoroutine call itself.
      /// </summary>
      [SerializeField] int _iDelayFrames = 1;
      /// <summary>
      /// Waited through WaitForSeconds, so the delay follows Time.timeScale and stalls while the
      /// scale is 0.
      /// </summary>
      [SerializeField] float _fDelaySeconds = 1.0f;
      [SerializeField, ReorderableEvent] UnityEvent _onEvent;
    }

    #endregion //Nested Types, Enums, Constants

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [Header("OnStart")]
    [SerializeField, ReorderableEvent] UnityEvent _onStart;
    /// <summary>
    /// Each element schedules its own coroutine, so two elements both set to 2 frames both fire two
    /// frames later.
    /// </summary>
    [SerializeField] OnUnityMethodEventDelayed[] _onStartDelayed;
    [Header("OnEnable")]
    [SerializeField, ReorderableEvent] UnityEvent _onEnable;
    [SerializeField] OnUnityMethodEventDelayed[] _onEnableDelayed;
    [Header("OnDisable")]
    [SerializeField, ReorderableEvent] UnityEvent _onDisable;
    [SerializeField] OnUnityMethodEventDelayed[] _onDisableDelayed;
    [Header("OnDestroy")]
    [SerializeField, ReorderableEvent] UnityEvent _onDestroy;
    [SerializeField] OnUnityMethodEventDelayed[] _onDestroyDelayed;
    [Header("OnCustom")]
    [SerializeField, ReorderableEvent] UnityEvent _onCustom;
    [SerializeField] OnUnityMethodEventDelayed[] _onCustomDelayed;

    #endregion //Fields

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      Evaluate(_onStart, _onStartDelayed);
    }

    void OnEnable()
    {
      Evaluate(_onEnable, _onEnableDelayed);
    }

    void OnDisable()
    {
      Evaluate(_onDisable, _onDisableDelayed);
    }

    void OnDestroy()
    {
      Evaluate(_onDestroy, _onDestroyDelayed);
    }

    //
    // --------------
    //

    //Used as onCustom callback
    public void OnCustom()
    {
      // Public entry for wiring from other events or scripts; it can be called any number of
      // times, and each call schedules a fresh set of delayed coroutines.
      Evaluate(_onCustom, _onCustomDelayed);
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    void Evaluate(UnityEvent callback, OnUnityMethodEventDelayed[] callbacksDelayed)
    {
      if (callback != null)
        callback.Invoke();

      // A missing or empty delayed list ends here, after the immediate event has already fired.
      if ((callbacksDelayed == null) || (callbacksDelayed.Length == 0))
        return;

      // Unity cannot start coroutines on an inactive GameObject, so delayed entries are dropped
      // while the object is inactive, for example in the OnDisable raised when the object itself
      // is deactivated.
      if (!gameObject.activeInHierarchy)
        return;
      foreach (OnUnityMethodEventDelayed callbackDelayed in callbacksDelayed)
      {
        switch (callbackDelayed.DelayType)
        {
          case OnUnityMethodEventDelayed.EDelayType.Frames:
          {
            StartCoroutine(EventFrameDelayed(callbackDelayed.DelayFrames, callbackDelayed.OnEvent));
            break;
          }
          case OnUnityMethodEventDelayed.EDelayType.Seconds:
          {
            StartCoroutine(EventSecondDelayed(callbackDelayed.DelaySeconds, callbackDelayed.OnEvent));
            break;
          }
        }
      }
    }

    /// <summary>
    /// Yields null once per frame: with frames = 3 it resumes on three later frames and invokes on
    /// the third.
    /// </summary>
    IEnumerator EventFrameDelayed(int frames, UnityEvent callback)
    {
      for (int i = 0; i < frames; i++)
        yield return null;

      if (callback != null)
        callback.Invoke();
    }

    IEnumerator EventSecondDelayed(float seconds, UnityEvent callback)
    {
      // The event fires only if the object survives the wait; destroying or deactivating it stops
      // the coroutine, and the event never fires.
      yield return new WaitForSeconds(seconds);

      if (callback != null)
        callback.Invoke();
    }

    #endregion //Methods (Functions)
  }
}
