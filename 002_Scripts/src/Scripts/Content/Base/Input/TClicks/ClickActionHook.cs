/*
 * Serializable settings that attach a ClickAction, with enable, touch and blocking flags and a
 * pointer-ID flags field.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TInput;
using System;

namespace NordaVan.TCoreContent.TInput
{
    [Serializable]
    public class ClickActionHook
    {
        public bool _bEnabled = true;
        public bool _bTouch = true;
        public bool _bBlocking = true;

        public ClickAction _clickAction;
        [EnumFlagsZero]
        public EPointerID _epidMouse;
    }
}
