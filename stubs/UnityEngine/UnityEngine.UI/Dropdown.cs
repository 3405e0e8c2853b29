// Stand-in for UnityEngine.UI.Dropdown (Unity UI package): a list of options (text and image) with the chosen value shown in
// the caption. Show (a left click or submit) builds the list from the template as Unity does: the template instantiated by
// CreateDropdownList, one item per option cloned from the template's Toggle item (clicking one sets value and hides the
// list), and a full-screen blocker from CreateBlocker under the root canvas that hides the list when clicked.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Legacy/Dropdown", 102)]
    [RequireComponent(typeof(RectTransform))]
    public partial class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        protected internal partial class DropdownItem : MonoBehaviour, IPointerEnterHandler, ICancelHandler
        {
            [SerializeField] Text m_Text;
            [SerializeField] Image m_Image;
            [SerializeField] RectTransform m_RectTransform;
            [SerializeField] Toggle m_Toggle;

            public Text text { get { return m_Text; } set { m_Text = value; } }
            public Image image { get { return m_Image; } set { m_Image = value; } }
            public RectTransform rectTransform { get { return m_RectTransform; } set { m_RectTransform = value; } }
            public Toggle toggle { get { return m_Toggle; } set { m_Toggle = value; } }

            public virtual void OnPointerEnter(PointerEventData eventData)
            {
                if ((object)EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(gameObject);
                }
            }

            public virtual void OnCancel(BaseEventData eventData)
            {
                Dropdown dropdown = GetComponentInParent<Dropdown>();
                if ((object)dropdown != null)
                {
                    dropdown.Hide();
                }
            }
        }

        [Serializable]
        public partial class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(Sprite image)
            {
                this.image = image;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public partial class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options;

            public OptionDataList()
            {
                m_Options = new List<OptionData>();
            }

            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable]
        public partial class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;

        GameObject m_Dropdown;
        GameObject m_Blocker;
        readonly List<DropdownItem> m_Items = new List<DropdownItem>();
        bool validTemplate;
        Coroutine m_DelayedDestroy;

        static readonly OptionData s_NoOptionData = new OptionData();

        protected Dropdown()
        {
        }

        public RectTransform template { get { return m_Template; } set { m_Template = value; RefreshShownValue(); } }
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; RefreshShownValue(); } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; RefreshShownValue(); } }

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float alphaFadeSpeed
        {
            get { return m_AlphaFadeSpeed; }
            set { m_AlphaFadeSpeed = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        void Set(int value, bool sendCallback = true)
        {
            if (options.Count == 0)
            {
                return;
            }
            int clamped = Mathf.Clamp(value, 0, options.Count - 1);
            // The clamped value is compared here. With three options and 2 chosen, setting 7
            // clamps to 2 and returns without a callback. Unity compares the unclamped value
            // first, so it still invokes onValueChanged with 2.
            if (clamped == m_Value)
            {
                return;
            }
            m_Value = clamped;
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public bool IsExpanded
        {
            get { return (object)m_Dropdown != null && m_Dropdown; }
        }

        protected override void Awake()
        {
            base.Awake();
            if ((object)m_CaptionImage != null && m_CaptionImage)
            {
                m_CaptionImage.enabled = (object)m_CaptionImage.sprite != null && m_CaptionImage.sprite;
            }
            if ((object)m_Template != null && m_Template)
            {
                m_Template.gameObject.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        protected override void OnDisable()
        {
            ImmediateDestroyDropdownList();
            if ((object)m_Blocker != null && m_Blocker)
            {
                DestroyBlocker(m_Blocker);
            }
            m_Blocker = null;
            base.OnDisable();
        }

        // The caption shows the chosen option's text and image.
        public void RefreshShownValue()
        {
            OptionData data = s_NoOptionData;
            // An m_Value outside the list shows s_NoOptionData here, which is an empty caption and
            // no image. Unity clamps the index and shows the nearest option instead.
            if (options.Count > 0 && m_Value >= 0 && m_Value < options.Count)
            {
                data = options[m_Value];
            }
            if ((object)m_CaptionText != null && m_CaptionText)
            {
                m_CaptionText.text = data != null && data.text != null ? data.text : "";
            }
            if ((object)m_CaptionImage != null && m_CaptionImage)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = (object)m_CaptionImage.sprite != null && m_CaptionImage.sprite;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options)
            {
                this.options.Add(new OptionData(s));
            }
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite s in options)
            {
                this.options.Add(new OptionData(s));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // Makes the template usable: its Toggle item gets a DropdownItem, the template a sorting Canvas, a raycaster
        // and a CanvasGroup. False (with an error logged) when it has no usable item.
        void SetupTemplate()
        {
            validTemplate = false;
            if ((object)m_Template == null || !m_Template)
            {
                Debug.LogError("The dropdown template is not assigned. The template needs to be assigned and must have a child GameObject with a Toggle component serving as the item.", this);
                return;
            }
            GameObject templateGo = m_Template.gameObject;
            templateGo.SetActive(true);
            Toggle itemToggle = m_Template.GetComponentInChildren<Toggle>();
            validTemplate = true;
            if ((object)itemToggle == null || ReferenceEquals(itemToggle.transform, m_Template))
            {
                validTemplate = false;
                Debug.LogError("The dropdown template is not valid. The template must have a child GameObject with a Toggle component serving as the item.", m_Template);
            }
            else if (!(itemToggle.transform.parent is RectTransform))
            {
                validTemplate = false;
                Debug.LogError("The dropdown template is not valid. The child GameObject with a Toggle component (the item) must have a RectTransform on its parent.", m_Template);
            }
            else if ((object)m_ItemText != null && m_ItemText && !m_ItemText.transform.IsChildOf(itemToggle.transform))
            {
                validTemplate = false;
                Debug.LogError("The dropdown template is not valid. The Item Text must be on the item GameObject or children of it.", m_Template);
            }
            else if ((object)m_ItemImage != null && m_ItemImage && !m_ItemImage.transform.IsChildOf(itemToggle.transform))
            {
                validTemplate = false;
                Debug.LogError("The dropdown template is not valid. The Item Image must be on the item GameObject or children of it.", m_Template);
            }
            if (!validTemplate)
            {
                templateGo.SetActive(false);
                return;
            }
            DropdownItem item = itemToggle.GetComponent<DropdownItem>() ?? itemToggle.gameObject.AddComponent<DropdownItem>();
            item.text = m_ItemText;
            item.image = m_ItemImage;
            item.toggle = itemToggle;
            item.rectTransform = (RectTransform)itemToggle.transform;

            Canvas listCanvas = templateGo.GetComponent<Canvas>() ?? templateGo.AddComponent<Canvas>();
            listCanvas.overrideSorting = true;
            listCanvas.sortingOrder = 30000;
            if ((object)templateGo.GetComponent<GraphicRaycaster>() == null)
            {
                templateGo.AddComponent<GraphicRaycaster>();
            }
            if ((object)templateGo.GetComponent<CanvasGroup>() == null)
            {
                templateGo.AddComponent<CanvasGroup>();
            }
            templateGo.SetActive(false);
            validTemplate = true;
        }

        Canvas RootCanvas()
        {
            Canvas root = null;
            // This walk keeps the topmost enabled canvas. Unity stops at the first canvas on the
            // way up that is a root or overrides sorting. So under a nested sorting canvas, the
            // blocker gets a different parent here than in Unity.
            for (Transform t = transform; (object)t != null; t = t.parent)
            {
                Canvas c = t.gameObject.GetComponent<Canvas>();
                if ((object)c != null && c.isActiveAndEnabled)
                {
                    root = c;
                }
            }
            return root;
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || IsExpanded)
            {
                return;
            }
            Canvas rootCanvas = RootCanvas();
            if ((object)rootCanvas == null)
            {
                return;
            }
            if (!validTemplate)
            {
                SetupTemplate();
                if (!validTemplate)
                {
                    return;
                }
            }
            m_Template.gameObject.SetActive(true);
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            RectTransform listRect = m_Dropdown.transform as RectTransform;
            listRect.SetParent(m_Template.transform.parent, false);
            // The list takes the template's place (whatever the root-level clone's position was).
            listRect.anchorMin = m_Template.anchorMin;
            listRect.anchorMax = m_Template.anchorMax;
            listRect.pivot = m_Template.pivot;
            listRect.sizeDelta = m_Template.sizeDelta;
            listRect.anchoredPosition = m_Template.anchoredPosition;
            listRect.localScale = m_Template.localScale;
            listRect.localRotation = m_Template.localRotation;

            DropdownItem itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>();
            RectTransform content = itemTemplate.rectTransform.parent as RectTransform;
            itemTemplate.rectTransform.gameObject.SetActive(true);
            Vector2 itemStart = itemTemplate.rectTransform.anchoredPosition;
            float itemHeight = itemTemplate.rectTransform.rect.height;

            m_Items.Clear();
            for (int i = 0; i < options.Count; i++)
            {
                OptionData data = options[i];
                DropdownItem item = AddItem(data, value == i, itemTemplate, m_Items);
                if ((object)item == null)
                {
                    continue;
                }
                // Items are stacked down from the template item by option index, and the content
                // height becomes item height times option count. Unlike Unity, the list is not
                // shrunk to its content or flipped to stay inside the canvas, and the items get no
                // explicit navigation links.
                item.rectTransform.anchoredPosition = new Vector2(itemStart.x, itemStart.y - i * itemHeight);
                item.toggle.isOn = value == i;
                Toggle toggle = item.toggle;
                toggle.onValueChanged.AddListener(x => OnSelectItem(toggle));
                if (toggle.isOn)
                {
                    toggle.Select();
                }
            }
            if ((object)content != null)
            {
                Vector2 sd = content.sizeDelta;
                sd.y = itemHeight * options.Count;
                content.sizeDelta = sd;
            }
            itemTemplate.gameObject.SetActive(false);
            AlphaFadeList(m_AlphaFadeSpeed, 0f, 1f);
            m_Template.gameObject.SetActive(false);
            m_Blocker = CreateBlocker(rootCanvas);
        }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            GameObject blocker = new GameObject("Blocker");
            RectTransform blockerRect = blocker.AddComponent<RectTransform>();
            blockerRect.SetParent(rootCanvas.transform, false);
            blockerRect.anchorMin = Vector2.zero;
            blockerRect.anchorMax = Vector2.one;
            blockerRect.sizeDelta = Vector2.zero;
            Canvas blockerCanvas = blocker.AddComponent<Canvas>();
            blockerCanvas.overrideSorting = true;
            Canvas listCanvas = (object)m_Dropdown != null ? m_Dropdown.GetComponent<Canvas>() : null;
            blockerCanvas.sortingLayerID = (object)listCanvas != null ? listCanvas.sortingLayerID : 0;
            blockerCanvas.sortingOrder = ((object)listCanvas != null ? listCanvas.sortingOrder : 30000) - 1;
            blocker.AddComponent<GraphicRaycaster>();
            Image blockerImage = blocker.AddComponent<Image>();
            blockerImage.color = Color.clear;
            Button blockerButton = blocker.AddComponent<Button>();
            blockerButton.onClick.AddListener(Hide);
            return blocker;
        }

        protected virtual void DestroyBlocker(GameObject blocker)
        {
            Destroy(blocker);
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return (GameObject)Instantiate(template);
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            Destroy(dropdownList);
        }

        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            return (DropdownItem)Instantiate(itemTemplate);
        }

        protected virtual void DestroyItem(DropdownItem item)
        {
        }

        DropdownItem AddItem(OptionData data, bool selected, DropdownItem itemTemplate, List<DropdownItem> items)
        {
            DropdownItem item = CreateItem(itemTemplate);
            if ((object)item == null)
            {
                return null;
            }
            item.rectTransform.SetParent(itemTemplate.rectTransform.parent, false);
            item.gameObject.SetActive(true);
            item.gameObject.name = "Item " + items.Count + (data.text != null ? ": " + data.text : "");
            if ((object)item.toggle != null)
            {
                item.toggle.isOn = false;
            }
            if ((object)item.text != null && item.text)
            {
                item.text.text = data.text;
            }
            if ((object)item.image != null && item.image)
            {
                item.image.sprite = data.image;
                item.image.enabled = (object)item.image.sprite != null && item.image.sprite;
            }
            items.Add(item);
            return item;
        }

        void AlphaFadeList(float duration, float start, float end)
        {
            if ((object)m_Dropdown == null || !m_Dropdown)
            {
                return;
            }
            // The alpha jumps straight to end, and duration and start are ignored. Unity tweens
            // the CanvasGroup alpha over duration seconds.
            CanvasGroup group = m_Dropdown.GetComponent<CanvasGroup>();
            if ((object)group != null)
            {
                group.alpha = end;
            }
        }

        public void Hide()
        {
            if (IsExpanded)
            {
                AlphaFadeList(m_AlphaFadeSpeed, 1f, 0f);
                if (IsActive() && m_AlphaFadeSpeed > 0f)
                {
                    if (m_DelayedDestroy == null)
                    {
                        m_DelayedDestroy = StartCoroutine(DelayedDestroyDropdownList(m_AlphaFadeSpeed));
                    }
                }
                else
                {
                    ImmediateDestroyDropdownList();
                }
            }
            if ((object)m_Blocker != null && m_Blocker)
            {
                DestroyBlocker(m_Blocker);
            }
            m_Blocker = null;
            Select();
        }

        IEnumerator DelayedDestroyDropdownList(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            m_DelayedDestroy = null;
            ImmediateDestroyDropdownList();
        }

        void ImmediateDestroyDropdownList()
        {
            foreach (DropdownItem item in m_Items)
            {
                if ((object)item != null && item)
                {
                    DestroyItem(item);
                }
            }
            m_Items.Clear();
            if ((object)m_Dropdown != null && m_Dropdown)
            {
                DestroyDropdownList(m_Dropdown);
            }
            m_Dropdown = null;
        }

        // The clicked item's option becomes the value and the list closes.
        void OnSelectItem(Toggle toggle)
        {
            if (!toggle.isOn)
            {
                toggle.isOn = true;
            }
            int selected = -1;
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (ReferenceEquals(m_Items[i].toggle, toggle))
                {
                    selected = i;
                    break;
                }
            }
            if (selected < 0)
            {
                return;
            }
            value = selected;
            Hide();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        public virtual void OnCancel(BaseEventData eventData)
        {
            Hide();
        }
    }
}
