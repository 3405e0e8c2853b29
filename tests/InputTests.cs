using System.Collections.Generic;
using NordaVan.TCore.TInput;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InputTests
    {
        static string Format(Vector2 v)
        {
            return v.x.ToString("0") + "," + v.y.ToString("0");
        }

        // J12: a press, a drag and a release reach the registered pointer callbacks in their order; a release without
        // moving past the click threshold is a click, one after a drag is not; the idle callback fires once after its time.
        [Fact]
        public void PressDragReleaseReachPointerCallbacksAndIdleFires()
        {
            using (var run = new PlayerRun())
            {
                run.Run("new Input InputProcessor InputIdle", "frames 1");
                var input = run.Get<InputProcessor>("Input");
                var calls = new List<string>();
                input.RegisterPointerDown((s, e) => calls.Add("down " + Format(e.PositionPointer) + " " + e.Source), 2);
                input.RegisterPointerDrag((s, e) => calls.Add("drag " + Format(e.Delta)), 2);
                input.RegisterPointerUp((s, e) => calls.Add("up click=" + e.IsClick), 2);
                input.RegisterPointerUp((s, e) => calls.Add("up first"), 1);
                int idle = 0;
                run.Get<InputIdle>("Input").RegisterCallback(0.5f, sender => idle++);

                // a 1 px jitter stays a click; 60/30 px is a drag (the delta is the cursor's, start minus now)
                run.Run("mouse 0 down 100 100", "move 101 100", "mouse 0 up 101 100",
                    "mouse 0 down 200 200", "move 260 230", "mouse 0 up 260 230");
                Assert.Equal(new[]
                {
                    "down 100,100 PointerSourceMouse", "up first", "up click=True",
                    "down 200,200 PointerSourceMouse", "drag -60,-30", "up first", "up click=False"
                }, calls);

                run.Run("wait 0.4");
                Assert.Equal(0, idle);
                run.Run("wait 0.2", "wait 1");
                Assert.Equal(1, idle);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J12: with the cursor loop on, a drag past the top edge puts the cursor at the bottom, and the processor notes it there.
        [Fact]
        public void ADragPastTheTopEdgeLoopsTheCursorToTheBottom()
        {
            using (var run = new PlayerRun())
            {
                run.Run("new Input InputProcessor", "set Input:InputProcessor._bCursorLoopOnScreenEdgeBETA true", "frames 1",
                    "mouse 0 down 100 300", "move 100 " + Screen.height);
                Vector2 noted = (Vector2)typeof(InputProcessor).GetField("_v2InputPositionLast",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run.Get<InputProcessor>("Input"));
                Assert.True(Input.mousePosition.y < 5f, "cursor at " + Input.mousePosition);
                Assert.True(Mathf.Abs(noted.y - Input.mousePosition.y) <= 1f, "noted " + noted + ", cursor at " + Input.mousePosition);
                run.Run("mouse 0 up 100 2");
            }
        }

        // The rules the pointer callbacks rest on: ascending order, equal orders as registered; a callback that consumes
        // the event blocks the later ones except those registered to receive it Always; unregistering with an order removes
        // that registration only, with 65535 every registration of the callback.
        [Fact]
        public void PointerCallbacksFollowOrderBlockingAndUnregistration()
        {
            using (var run = new PlayerRun())
            {
                run.Run("new Input InputProcessor", "frames 1");
                var input = run.Get<InputProcessor>("Input");
                var calls = new List<string>();
                PointerDownEvent a = (s, e) => calls.Add("a");
                PointerDownEvent b = (s, e) => calls.Add("b");
                PointerDownEvent c = (s, e) => calls.Add("c");
                PointerDownEvent blocker = (s, e) => { calls.Add("block"); e.Consume(this); };
                PointerDownEvent late = (s, e) => calls.Add("late");
                PointerDownEvent always = (s, e) => calls.Add("always");
                input.RegisterPointerDown(always, 10, EEventReceive.Always, null);
                input.RegisterPointerDown(a, 5);
                input.RegisterPointerDown(late, 9);
                input.RegisterPointerDown(c, 5);
                input.RegisterPointerDown(blocker, 7);
                input.RegisterPointerDown(b, 1);

                run.Run("mouse 0 down 10 10", "mouse 0 up 10 10");
                Assert.Equal("b a c block always", string.Join(" ", calls));

                calls.Clear();
                input.UnregisterPointerDown(blocker, 7);
                input.UnregisterPointerDown(b, 3);
                input.RegisterPointerDown(b, 8);
                run.Run("mouse 0 down 10 10", "mouse 0 up 10 10");
                Assert.Equal("b a c b late always", string.Join(" ", calls));

                calls.Clear();
                input.UnregisterPointerDown(b, 65535);
                run.Run("mouse 0 down 10 10", "mouse 0 up 10 10");
                Assert.Equal("a c late always", string.Join(" ", calls));
            }
        }
    }
}
