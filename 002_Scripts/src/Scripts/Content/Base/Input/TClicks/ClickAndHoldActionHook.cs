/*
 * Serializable settings for a ClickAction triggered by holding, with a hold time and a runtime
 * Used flag. BlockOther is true only while the hook is marked used and blocking is on.
 */
using NordaVan.TCore.TInput;
using System;

namespace NordaVan.TCoreContent.TInput
{
    [Serializable]
    public class ClickAndHoldActionHook
    {
#region Properties

        public bool Used { get { return _bUsed; } set { _bUsed = value; } }
        public bool BlockOther { get { return Used && _bBlocking; } }
#endregion

        public bool _bEnabled = true;
        public bool _bTouch = true;
        public bool _bBlocking = true;
        public float _fTimeHolding = 1.0f;
        private bool _bUsed = false;

        public ClickAction _clickAction;
        public EPointerID _epidMouse;
    }
}
