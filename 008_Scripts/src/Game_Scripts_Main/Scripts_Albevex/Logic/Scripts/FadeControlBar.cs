/*
 * Fades a CanvasGroup out after a stretch without input and restores full opacity on any activity.
 * While Activate is true, Update adds frame time to TimeIdle and resets it when the mouse moves,
 * and InputProcessor pointer, key, button and axis callbacks reset it too. When TimeIdle first
 * reaches _startTimeFadeout, one coroutine plays _fadeoutCurve into the alpha. Each reset stops
 * that coroutine and sets alpha back to 1.
 */
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeControlBar : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup = default;
    [SerializeField] private AnimationCurve _fadeoutCurve = default;
    [SerializeField] private float _startTimeFadeout = 1.0f;

    private Vector3 _currentMousePosition = default;
    private Coroutine _coroutine = default;

    private float _fTimeIdle = default;
    //idle time in seconds
    public float TimeIdle
    {
        get
        {
            return _fTimeIdle;
        }
        private set
        {
            // Assigning the current value returns early, so resetting an already zero timer does
            // no work here.
            if(value == TimeIdle)
            {
                return;
            }

            _fTimeIdle = value;
            //wait until start idling timer -> avoid multiple started idling coroutines
            if (!_idlingStarted && _fTimeIdle >= _startTimeFadeout)
            {
                _idlingStarted = true;
                // The _idlingStarted guard starts the fade once per idle stretch; with
                // _startTimeFadeout 1.0 it starts on the first frame the total reaches 1.0, not
                // again each later frame.
                HandleIdleTimeUp();
            }
        }
    }

    private float Alpha
    {
        set
        {
            if(_canvasGroup != null)
            {
                _canvasGroup.alpha = value;
            }
        }
    }

    private bool _activateFadeout = false;
    public bool Activate
    {
        get
        {
            return _activateFadeout;
        }
        set
        {
            // Runs before the equality check, so setting Activate to its current value still
            // restores alpha and restarts the idle count.
            HandleIdleReset();
            if (value == _activateFadeout)
            {
                return;
            }
            _activateFadeout = value;

            

            if (value)
            {
                Register();
            }
            else
            {
                Unregister();
            }
        }
    }

    bool _idlingStarted = false;


    private void Update()
    {
        if (!Activate)
        {
            return;
        }

        // The first active frame usually differs from the zero default position, so it resets the
        // timer.
        if(_currentMousePosition != Input.mousePosition) 
        {
            HandleIdleReset();
            _currentMousePosition = Input.mousePosition;
        }

        // The setter checks the threshold, so this addition is what triggers the fade.
        TimeIdle += Time.deltaTime; 
    }

    private void OnEnable()
    {
        // Registration follows enable state while active, so the callbacks are not left registered
        // on a disabled component.
        if (_activateFadeout)
        {
            Register();
        }
    }

    private void OnDisable()
    {
        if (_activateFadeout)
        {
            Unregister();
        }
    }

    void Register()
    {
        // Removes any earlier registration of HandleAnyInput before adding it, since both Activate
        // and OnEnable can call Register.
        Unregister();
        if (InputProcessor.Instance == null)
        {
            return;
        }
        InputProcessor.Instance.RegisterAnyPointer(HandleAnyInput);
        InputProcessor.Instance.RegisterAnyRegisteredKey(HandleAnyInput);
        InputProcessor.Instance.RegisterAnyRegisteredButton(HandleAnyInput);
        InputProcessor.Instance.RegisterAnyRegisteredAxis(HandleAnyInput);
    }
    void Unregister()
    {
        if (InputProcessor.Instance == null)
        {
            return;
        }
        InputProcessor.Instance.UnregisterAnyPointer(HandleAnyInput);
        InputProcessor.Instance.UnregisterAnyRegisteredKey(HandleAnyInput);
        InputProcessor.Instance.UnregisterAnyRegisteredButton(HandleAnyInput);
        InputProcessor.Instance.UnregisterAnyRegisteredAxis(HandleAnyInput);
    }

    void HandleAnyInput(object sender)
    {
        HandleIdleReset();
    }

    void HandleIdleTimeUp()
    {
        CoroutineHelper.StartCoroutine(ref _coroutine, this, FadeOut());
    }

    void HandleIdleReset()
    {
        _idlingStarted = false;
        TimeIdle = 0.0f;
        // Stopped before alpha is set, so the running fade cannot overwrite the restored value on
        // its next frame.
        CoroutineHelper.StopCoroutine(ref _coroutine, this);
        Alpha = 1.0f;
    }

    IEnumerator FadeOut()
    {
        // An empty curve means no fade, so alpha stays at 1.
        if(_fadeoutCurve == null || _fadeoutCurve.keys.Length == 0)
        {
            yield break;
        }

        float time = 0.0f;
        // The duration is the time of the last key; a last key at 2.0 gives about two seconds of
        // fading.
        float maxTime = _fadeoutCurve.keys[_fadeoutCurve.keys.Length -1 ].time;
        while (time < maxTime)
        {
            time += Time.deltaTime;
            float alpha = _fadeoutCurve.Evaluate(time);
            Alpha = alpha;
            yield return null;
        }

        // Applies the last key's value exactly, because the final loop step can land past maxTime.
        Alpha = _fadeoutCurve.keys[_fadeoutCurve.keys.Length - 1].value;

        _coroutine = null;
    }
}
