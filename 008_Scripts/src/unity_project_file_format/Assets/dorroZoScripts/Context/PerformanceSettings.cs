/*
 * Holds global post-processing switches: a master toggle and an ambient-occlusion toggle, both
 * true by default. Each setter ignores an unchanged value and raises its event only on a real
 * change.
 */
using System;
using NordaVan.TCore.TUtilities;

public class PerformanceSettings : SingletonCSharp<PerformanceSettings>
{
    public event Action<bool> PostActiveChanged;

    public event Action<bool> PostAOChanged;

    private bool _postActive = true;
    private bool _postAO = true;
    public bool PostActive
    {
        get
        {
            return _postActive;
        }

        set
        {
            if(value == _postActive)
            {
                return;
            }
            _postActive = value;
            if(PostActiveChanged != null)
            {
                PostActiveChanged(value);
            }
        }
    }

    public bool PostAO
    {
        get
        {
            return _postAO;
        }

        set
        {
            if (value == _postAO)
            {
                return;
            }
            _postAO = value;
            if (PostAOChanged != null)
            {
                PostAOChanged(value);
            }
        }
    }
}
