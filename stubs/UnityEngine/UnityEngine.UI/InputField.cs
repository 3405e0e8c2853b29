// Stand-in for UnityEngine.UI.InputField (Unity UI package): an editable text with content type, validation and character
// limit, shown through its Text component (masked for passwords) and placeholder. A click or selection focuses it; losing
// focus or Return (single line) ends the edit and raises onEndEdit (and onSubmit for Return). Keystrokes are not read:
// text comes by code, or from the host (StandIn.UiInput.Type).
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Legacy/Input Field", 103)]
    public partial class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler, ISubmitHandler, IBeginDragHandler,
        IDragHandler, IEndDragHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2
        }

        public enum CharacterValidation
        {
            None = 0,
            Integer = 1,
            Decimal = 2,
            Alphanumeric = 3,
            Name = 4,
            EmailAddress = 5
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public partial class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public partial class EndEditEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        /// <summary>
        /// Only stored: this stub opens no touch-screen keyboard, which Unity does on mobile
        /// platforms.
        /// </summary>
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;
        /// <summary>
        /// Caret colour, blink rate and width and the selection colour are only stored: this stub
        /// draws no caret or selection highlight, which Unity renders over the text.
        /// </summary>
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] [TextArea(3, 10)] protected string m_Text = string.Empty;
        [Range(0f, 4f)] [SerializeField] float m_CaretBlinkRate = 0.85f;
        [Range(1, 5)] [SerializeField] int m_CaretWidth = 1;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] bool m_ShouldActivateOnSelect = true;

        bool m_AllowInput;
        bool m_WasCanceled;
        int m_CaretPosition;
        int m_SelectionAnchor;

        protected InputField()
        {
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public bool wasCanceled
        {
            get { return m_WasCanceled; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set { m_InputType = value; SetToCustom(); UpdateLabel(); }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set
            {
                m_LineType = value;
                if (m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected)
                {
                    SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
                }
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; SetToCustom(); }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    SetText(m_Text.Substring(0, m_CharacterLimit), true);
                }
            }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; UpdateLabel(); }
        }

        public bool multiLine
        {
            get { return m_LineType != LineType.SingleLine; }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public bool shouldHideMobileInput
        {
            get { return m_HideMobileInput; }
            set { m_HideMobileInput = value; }
        }

        public bool shouldActivateOnSelect
        {
            get { return m_ShouldActivateOnSelect; }
            set { m_ShouldActivateOnSelect = value; }
        }

        public Color caretColor
        {
            get { return m_CustomCaretColor ? m_CaretColor : (m_TextComponent != null ? m_TextComponent.color : m_CaretColor); }
            set { m_CaretColor = value; }
        }

        public bool customCaretColor
        {
            get { return m_CustomCaretColor; }
            set { m_CustomCaretColor = value; }
        }

        public Color selectionColor
        {
            get { return m_SelectionColor; }
            set { m_SelectionColor = value; }
        }

        public float caretBlinkRate
        {
            get { return m_CaretBlinkRate; }
            set { m_CaretBlinkRate = value; }
        }

        public int caretWidth
        {
            get { return m_CaretWidth; }
            set { m_CaretWidth = value; }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); m_SelectionAnchor = m_CaretPosition; }
        }

        public int selectionAnchorPosition
        {
            get { return m_SelectionAnchor; }
            set { m_SelectionAnchor = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SubmitEvent onSubmit
        {
            get { return m_OnSubmit; }
            set { m_OnSubmit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value)
            {
                return;
            }
            string v = (value ?? string.Empty).Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine)
            {
                v = v.Replace("\n", "").Replace("\t", "");
            }
            if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                StringBuilder sb = new StringBuilder();
                foreach (char c in v)
                {
                    char accepted = m_OnValidateInput != null ? m_OnValidateInput(sb.ToString(), sb.Length, c) : Validate(sb.ToString(), sb.Length, c);
                    if (accepted != '\0')
                    {
                        sb.Append(accepted);
                    }
                }
                v = sb.ToString();
            }
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
            {
                v = v.Substring(0, m_CharacterLimit);
            }
            if (m_Text == v)
            {
                UpdateLabel();
                return;
            }
            m_Text = v;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            m_SelectionAnchor = Mathf.Min(m_SelectionAnchor, m_Text.Length);
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // The character to insert, or '\0' to refuse it, by the character validation.
        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && !text.Contains("-"))
                    {
                        return ch;
                    }
                    if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && !text.Contains(".") && !text.Contains(","))
                    {
                        return ch;
                    }
                    return '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        bool wordStart = pos == 0 || text[pos - 1] == ' ';
                        return wordStart ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
                    }
                    if (ch == '\'' || ch == ' ' || ch == '-')
                    {
                        return pos > 0 && text[pos - 1] != ch ? ch : '\0';
                    }
                    return '\0';
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch))
                    {
                        return ch;
                    }
                    if (ch == '@')
                    {
                        return text.IndexOf('@') < 0 ? ch : '\0';
                    }
                    return "!#$%&'*+-/=?^_`{|}~.".IndexOf(ch) >= 0 ? ch : '\0';
            }
            return ch;
        }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard:
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Autocorrected:
                    m_InputType = InputType.AutoCorrect;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.IntegerNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Password:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Pin:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
            }
            UpdateLabel();
        }

        void SetToCustomIfContentTypeIsNot(params ContentType[] allowed)
        {
            if (m_ContentType == ContentType.Custom)
            {
                return;
            }
            foreach (ContentType t in allowed)
            {
                if (m_ContentType == t)
                {
                    return;
                }
            }
            m_ContentType = ContentType.Custom;
        }

        void SetToCustom()
        {
            if (m_ContentType != ContentType.Custom)
            {
                m_ContentType = ContentType.Custom;
            }
        }

        // The label shows the text (asterisks for a password); the placeholder shows while the text is empty.
        protected void UpdateLabel()
        {
            if ((object)m_TextComponent != null && m_TextComponent)
            {
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            }
            if ((object)m_Placeholder != null && m_Placeholder)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null)
            {
                m_Text = string.Empty;
            }
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public void ActivateInputField()
        {
            if ((object)m_TextComponent == null || !IsActive() || !IsInteractable())
            {
                return;
            }
            if (m_AllowInput)
            {
                return;
            }
            // Focus takes effect at once in this stub; Unity only requests activation and sets
            // isFocused on its next update. The caret at the end with the anchor at 0 selects the
            // whole text.
            m_AllowInput = true;
            m_WasCanceled = false;
            m_CaretPosition = m_Text.Length;
            m_SelectionAnchor = 0;
            EventSystem es = EventSystem.current;
            if ((object)es != null && !ReferenceEquals(es.currentSelectedGameObject, gameObject) && !es.alreadySelecting)
            {
                es.SetSelectedGameObject(gameObject);
            }
        }

        // Ends the edit: onEndEdit with the text.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            // Unlike Unity, a cancel (Escape) keeps the edited text here, and onEndEdit fires even
            // when there is no text component or the field is not interactable; Unity restores the
            // text from the start of the edit on cancel and sends onEndEdit only with a text
            // component while interactable.
            m_AllowInput = false;
            UpdateLabel();
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (m_ShouldActivateOnSelect)
            {
                ActivateInputField();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            base.OnPointerDown(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                ActivateInputField();
            }
        }

        // While focused: Return ends a single-line edit (submit), Escape cancels it.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused)
            {
                return;
            }
            // Only Return in SingleLine ends the edit here, while Unity also submits on Return in
            // MultiLineSubmit. No typed characters, deletion, arrow or clipboard keys are handled,
            // unlike Unity, which edits the text from keyboard events in this method.
            if (!multiLine && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                m_OnSubmit.Invoke(m_Text);
                DeactivateInputField();
                eventData.Use();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                m_WasCanceled = true;
                DeactivateInputField();
                eventData.Use();
            }
        }

        /// <summary>
        /// The three drag handlers are empty in this stub, so dragging selects nothing; Unity
        /// extends the text selection as the pointer drags.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
