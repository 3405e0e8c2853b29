// Stand-in host API (no Unity counterpart): what the host's `click` and `type` commands need of the UI stand-in. A click
// goes through the current EventSystem as real mouse input (pointer moved to the object's rectangle centre, pressed,
// released, a frame each); without an EventSystem the pointer events are sent straight to the object's handlers.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static partial class UiInput
    {
        // The screen point at the centre of the object's rectangle (of its position when it has none).
        public static Vector2 ScreenPoint(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            if ((object)rt == null)
            {
                return new Vector2(go.transform.position.x, go.transform.position.y);
            }
            rt.SyncChain();
            Vector3 world = rt.TransformPoint(rt.rect.center);
            return RectTransformUtility.WorldToScreenPoint(EventCamera(go), world);
        }

        // The camera that sees the object's canvas (null for a Screen Space Overlay canvas).
        public static Camera EventCamera(GameObject go)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            if ((object)canvas == null)
            {
                return null;
            }
            Canvas root = canvas.rootCanvas;
            return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
        }

        // The topmost UI object under a screen point (null when none), as the current EventSystem sees it.
        public static GameObject TopmostAt(Vector2 screenPoint)
        {
            EventSystem es = EventSystem.current;
            if ((object)es == null)
            {
                return null;
            }
            System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
            es.RaycastAll(new PointerEventData(es) { position = screenPoint }, results);
            foreach (RaycastResult r in results)
            {
                if ((object)r.gameObject != null && r.gameObject)
                {
                    return r.gameObject;
                }
            }
            return null;
        }

        // A left click on the object: through the current EventSystem and its input module when there are both (frames of
        // deltaTime: move, again if the object moved meanwhile, press, release), else straight to its handlers (no frame).
        // False when the object is gone or inactive.
        public static bool Click(GameObject go, float deltaTime)
        {
            if ((object)go == null || !go || !go.activeInHierarchy)
            {
                return false;
            }
            EventSystem es = EventSystem.current;
            if ((object)es == null || (object)es.GetComponent<BaseInputModule>() == null || !(go.transform is RectTransform))
            {
                ClickDirect(go);
                return true;
            }
            // The pointer goes to the object; once more if the frame moved it (a layout or scroll view settling).
            for (int i = 0; i < 3; i++)
            {
                Vector2 point = ScreenPoint(go);
                InputState.SetMousePosition(point);
                EngineHost.Frame(deltaTime);
                if (!go || ScreenPoint(go) == point)
                {
                    break;
                }
            }
            InputState.SetMouseButton(0, true);
            EngineHost.Frame(deltaTime);
            InputState.SetMouseButton(0, false);
            EngineHost.Frame(deltaTime);
            return true;
        }

        // Pointer enter (the object and its parents), down, up and click sent to the object's handlers as the input module
        // would for a pointer resting on it; the pointer stays over it (no exit).
        public static void ClickDirect(GameObject go)
        {
            Vector2 point = go.transform is RectTransform ? ScreenPoint(go) : Vector2.zero;
            PointerEventData data = new PointerEventData(EventSystem.current)
            {
                position = point,
                pressPosition = point,
                button = PointerEventData.InputButton.Left,
                pointerId = PointerInputModule.kMouseLeftId,
                eligibleForClick = true,
                clickCount = 1,
                clickTime = Time.unscaledTime,
                pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = point },
            };
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            for (Transform t = go.transform; (object)t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
            data.pointerEnter = go;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if ((object)pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            }
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if ((object)pressed != null && ReferenceEquals(pressed, clickHandler))
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
        }

        // Types into the InputField on the object: focuses it, sets the text (onValueChanged) and ends the edit
        // (onEndEdit). False when there is no InputField or it is not interactable.
        public static bool Type(GameObject go, string text)
        {
            InputField field = (object)go != null && go ? go.GetComponent<InputField>() : null;
            if ((object)field == null || !field.IsActive() || !field.IsInteractable())
            {
                return false;
            }
            field.ActivateInputField();
            field.text = text;
            if (field.isFocused)
            {
                field.DeactivateInputField();
            }
            else
            {
                field.onEndEdit.Invoke(field.text);
            }
            return true;
        }
    }
}
