// Stand-in for UnityEngine.UI.Toggle and UnityEngine.UI.ToggleGroup (Unity UI package): an on/off switch flipped by a left
// click or submit, raising onValueChanged and fading its check graphic; a group keeps at most one of its toggles on (and,
// unless it allows switching off, at least one).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Toggle", 31)]
    [RequireComponent(typeof(RectTransform))]
    public partial class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition
        {
            None = 0,
            Fade = 1
        }

        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        protected Toggle()
        {
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                SetToggleGroup(value, true);
                PlayEffect(true);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if ((object)m_Group != null && m_Group)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if ((object)newGroup != null && newGroup && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if ((object)m_Group != null && m_Group && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void PlayEffect(bool instant)
        {
            if ((object)graphic == null || !graphic)
            {
                return;
            }
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        protected override void Start()
        {
            base.Start();
            PlayEffect(true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            if ((object)m_Group != null && m_Group)
            {
                m_Group.UnregisterToggle(this);
            }
            base.OnDisable();
        }

        /// <summary>
        /// Only calls the base here, while Unity's Toggle first reads the check graphic's alpha
        /// after an animation and sets isOn to match it.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    [AddComponentMenu("UI/Toggle Group", 32)]
    [DisallowMultipleComponent]
    public partial class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup()
        {
        }

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        void ValidateToggleIsInGroup(Toggle toggle)
        {
            if ((object)toggle == null || !m_Toggles.Contains(toggle))
            {
                throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
            }
        }

        // The given toggle came on: every other one in the group goes off.
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            ValidateToggleIsInGroup(toggle);
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (ReferenceEquals(other, toggle))
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        // Without switch-off, one toggle must be on: the first, if none is.
        public void EnsureValidState()
        {
            m_Toggles.RemoveAll(t => (object)t == null || !t);
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            IEnumerable<Toggle> on = ActiveToggles();
            if (on.Count() > 1)
            {
                Toggle first = GetFirstActiveToggle();
                foreach (Toggle t in on.ToArray())
                {
                    if (!ReferenceEquals(t, first))
                    {
                        t.isOn = false;
                    }
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Find(t => t.isOn) != null;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.Where(t => t.isOn);
        }

        public Toggle GetFirstActiveToggle()
        {
            return ActiveToggles().FirstOrDefault();
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
