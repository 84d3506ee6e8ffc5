/*
 * Exercises sequences, input and collisions in a fresh player: ObjectSequence state switching, a
 * two-digit number display built from sequences, clicks and hover routed through
 * MouseEventProccessor to buttons, and contact and trigger callbacks from ColliderEventSystem. The
 * local helpers assemble scene-like objects, then Player.Step, Player.Click or Player.MoveMouseTo
 * drive frames and input before results are read. Turning off captureEvents or
 * captureMouseMouveEvents on the processor's Instance is expected to stop delivery to the buttons.
 */
using System.Linq;
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class FrameworkSequenceTests
    {
        /// <summary>An ObjectSequence with the named states as children, as a scene holds it.</summary>
        static T Sequence<T>(string name, params string[] states) where T : ObjectSequence
        {
            var go = new GameObject(name);
            foreach (string s in states) new GameObject(s).transform.SetParent(go.transform, false);
            // Adding the component last means its Awake, which runs inside AddComponent on an
            // active object, already sees every state child.
            return go.AddComponent<T>();
        }

        static GameObject Sprite(string name, float x)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0, 0);
            // The collider gives clicks, hovering and contacts something to hit.
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        /// <summary>
        /// Names of the states currently shown, in child order.
        /// </summary>
        static string[] Active(ObjectSequence s) { return s.children.Where(c => c.activeSelf).Select(c => c.name).ToArray(); }

        [Fact]
        public void NumberDisplayShowsOneStatePerDigitAndHidesALeadingZero()
        {
            Host.Start();
            string[] digits = Enumerable.Range(0, 10).Select(i => "d" + i).ToArray();
            var display = new GameObject("score").AddComponent<ObjectSequenceNumberDisplay>();
            display.numbers = new[] { Sequence<ObjectSequence>("tens", digits), Sequence<ObjectSequence>("units", digits) };
            Player.Step();
            // With the default number 0 the tens digit is a leading zero, so its whole sequence
            // object is hidden rather than showing d0.
            Assert.False(display.numbers[0].gameObject.activeSelf);
            Assert.Equal(new[] { "d0" }, Active(display.numbers[1]));
            display.currentNumber = 42;
            // The new field value is applied on the next frame; 42 splits into 4 tens and 2 units,
            // so index 2 is active in the units sequence.
            Player.Step();
            Assert.Equal(new[] { "d4" }, Active(display.numbers[0]));
            Assert.Equal(new[] { "d2" }, Active(display.numbers[1]));
            Assert.Equal(2u, display.numbers[1].CurrentChildIndex);

            // setNumber takes effect without a frame, and 7 has no tens digit, so tens is hidden
            // again.
            display.setNumber(7);
            Assert.False(display.numbers[0].gameObject.activeSelf);
            Assert.Equal(new[] { "d7" }, Active(display.numbers[1]));
            Assert.Equal("d7", display.numbers[1].CurrentChild.name);
        }

        /// <summary>
        /// A subclass declaring its own Start, used to check that SavedComponents is already filled
        /// when that Start runs.
        /// </summary>
        class Board : ObjectSequence
        {
            public Component[] seenAtStart;
            void Start() { seenAtStart = SavedComponents; }
        }

        [Fact]
        public void SubclassWithItsOwnStartReadsTheStatesSavedComponents()
        {
            Host.Start();
            var board = Sequence<Board>("board", "a", "b");
            var inner = board.children.Select(c => c.AddComponent<ObjectSequence>()).ToArray();
            Player.Step();
            Assert.Equal(inner, board.seenAtStart);
            // Until an index is set, both states stay active.
            Assert.Equal(new[] { "a", "b" }, Active(board));

            board.CurrentChildIndex = 1;
            Assert.Equal(new[] { "b" }, Active(board));
            // GetCurrentSavedComponent gives the saved component of the state at
            // CurrentChildIndex.
            Assert.Same(inner[1], board.GetCurrentSavedComponent<ObjectSequence>());
        }

        [Fact]
        public void ClickReachesTheHandlerUnderThePointerOnlyWhileCaptureIsOn()
        {
            Host.Start();
            Application.Requests.Clear();
            Sprite("site", -2).AddComponent<SiteButton>().url = "http://site.example";
            Sprite("store", 2).AddComponent<PlayStoreButton>();
            // One frame lets both buttons start before any click.
            Player.Step();

            Player.Click(new Vector3(2, 0, 0));
            // The store button has no url set by the test; its request comes from the button
            // itself.
            Assert.Equal(new[] { "OpenURL https://play.google.com/store/apps/developer?id=Example+Publisher" }, Application.Requests);
            Player.Click(new Vector3(-2, 0, 0));
            Assert.Equal("OpenURL http://site.example", Application.Requests.Last());

            Application.Requests.Clear();
            MouseEventProccessor.Instance.captureEvents = false;
            Player.Click(new Vector3(2, 0, 0));
            Player.Click(new Vector3(-2, 0, 0));
            // With capture off, neither click produces a request.
            Assert.Empty(Application.Requests);
        }

        [Fact]
        public void HoverRaisesEnterAndExitOnlyWhileMoveCaptureIsOn()
        {
            Host.Start();
            var go = Sprite("menu", 0);
            var button = go.AddComponent<InterfaceButton>();
            Sprite normal = new Sprite { name = "normal" }, over = new Sprite { name = "over" };
            button.normalState = normal;
            button.overState = over;
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();

            Player.MoveMouseTo(new Vector3(0, 0, 0));
            Player.Step();
            // With the pointer over the button's collider, one frame switches it to overState;
            // moving away restores normalState.
            Assert.Same(over, r.sprite);
            Player.MoveMouseTo(new Vector3(4, 0, 0));
            Player.Step();
            Assert.Same(normal, r.sprite);

            MouseEventProccessor.Instance.captureMouseMouveEvents = false;
            Player.MoveMouseTo(new Vector3(0, 0, 0));
            Player.Step();
            // With move capture off, hovering again leaves the normal sprite in place.
            Assert.Same(normal, r.sprite);
        }

        [Fact]
        public void ColliderEventSystemReportsWhatItHitsAndWhatTriggeredIt()
        {
            Host.Start();
            var wall = Sprite("wall", 0);
            var sensor = Sprite("sensor", 5);
            sensor.GetComponent<BoxCollider2D>().isTrigger = true;
            var item = Sprite("item", 0);
            item.transform.position = new Vector3(0, 2, 0);
            // The item starts above the wall, and its Rigidbody2D lets gravity drop it onto the
            // wall, which raises ColliderEntered within the 2 s limit.
            item.AddComponent<Rigidbody2D>();
            var events = item.AddComponent<ColliderEventSystem>();
            string hit = null, triggered = null;
            events.ColliderEntered += (s, other) => hit = other.name;
            events.TriggerEntered += (s, other) => triggered = other.name;

            Assert.True(Player.RunUntil(() => hit != null, 2f));
            Assert.Equal("wall", hit);
            Assert.Null(triggered);
            item.transform.position = new Vector3(5, 0, 0);
            // Moving the item onto the trigger sensor raises TriggerEntered after one frame.
            Player.Step();
            Assert.Equal("sensor", triggered);
        }
    }
}
