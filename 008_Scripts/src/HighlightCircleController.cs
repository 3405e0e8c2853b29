/*
 * Collects Animators from highlight items and fires the "Animate" trigger on each of them once
 * InputIdle reports an idle period of _idleTime. Start registers OnIdleTimeUp with InputIdle, and
 * the callback removes its own registration before triggering; nothing here registers it again.
 */
using System.Collections.Generic;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities;
using UnityEngine;

public class HighlightCircleController : MonoBehaviour
{
    [SerializeField]
    private float _idleTime = 10f;

    private List<Animator> _animators = new List<Animator>();

    private void Start()
    {
        if (InputIdle.Instance != null)
        {
            InputIdle.Instance.RegisterCallback(_idleTime, OnIdleTimeUp, false);
        }
    }

    private void OnDestroy()
    {
        if (InputIdle.Instance != null)
        {
            InputIdle.Instance.UnregisterCallback(_idleTime, OnIdleTimeUp);
        }
    }

    /// <summary>
    /// Duplicate registrations are ignored, so each animator is triggered at most once per
    /// ShowHighlights call.
    /// </summary>
    public void Register(Animator ani)
    {
        if (!_animators.Contains(ani))
        {
            _animators.Add(ani);
        }
    }

    public void Unregister(Animator ani)
    {
        if (_animators.Contains(ani))
        {
            _animators.Remove(ani);
        }
    }

    public void ShowHighlights()
    {
        foreach (Animator animator in _animators)
        {
            animator.SetTrigger("Animate");
        }
    }

    private void OnIdleTimeUp(object sender)
    {
        if (InputIdle.Instance != null)
        {
            InputIdle.Instance.UnregisterCallbackDelayed(_idleTime, OnIdleTimeUp);
        }
        ShowHighlights();
    }
}
