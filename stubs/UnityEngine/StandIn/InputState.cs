// Stand-in host API (no Unity counterpart): the host feeds the input device here; changes show in the next frame's Update.
namespace UnityEngine.StandIn
{
    public static partial class InputState
    {
        public static void SetKey(KeyCode key, bool down) { Input.FeedKey(key, down); }
        public static void SetMouseButton(int button, bool down) { Input.FeedMouseButton(button, down); }
        public static void SetMousePosition(Vector2 position) { Input.FeedMousePosition(position); }
        public static void Scroll(float delta) { Input.FeedScroll(delta); }
        public static void SetTouch(int fingerId, TouchPhase phase, Vector2 position) { Input.FeedTouch(fingerId, phase, position); }
    }
}
