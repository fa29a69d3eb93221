/*
 * Tests the listener event, tap counting, the segment editor, the level's bucket checks and the
 * debug menu records by building objects directly rather than from scenes. Private fields are read
 * and written through EngineHost.Get and Set, and private methods are reached through the Call
 * helper or GetMethod. Input goes through Do commands, with EngineHost frames advancing the clock.
 * Where a component needs fields set before it starts, it is added to an inactive GameObject and
 * only activated afterwards.
 */
using System.Collections.Generic;
using System.Reflection;
using NordeTix.DebugMenu;
using NordeTix.Events;
using NordeTix.UberShader;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Game events, tap detection, the segment editor and the debug menu data.</summary>
    public class EditorTests : GameTest
    {
        [Fact]
        public void RaisingAnEventCallsEveryEnabledListenerEvenWhenOneLeavesDuringTheCall()
        {
            Launch();
            GameEvent gameEvent = ScriptableObject.CreateInstance<GameEvent>();
            List<string> calls = new List<string>();
            GameEventListener[] listeners = new GameEventListener[3];
            for (int i = 0; i < listeners.Length; i++)
            {
                GameObject listenerObject = new GameObject("Listener" + i);
                // The object is inactive while fields are set because Unity runs Awake and
                // OnEnable only on activation, so the listener starts with its event and callback
                // already in place.
                listenerObject.SetActive(false);
                listeners[i] = listenerObject.AddComponent<GameEventListener>();
                listeners[i].gameEvent = gameEvent;
                listeners[i].unityEvent = new UnityEngine.Events.UnityEvent();
                string name = listenerObject.name;
                listeners[i].unityEvent.AddListener(() => calls.Add(name));
                listenerObject.SetActive(true);
            }

            // Listener2 disables itself while the event is being raised, so the next assert also
            // checks that Listener1 is still called after a listener leaves mid-raise.
            listeners[2].unityEvent.AddListener(() => listeners[2].enabled = false);
            listeners[0].gameObject.SetActive(false);
            gameEvent.Raise();
            // Listener0's object is inactive, so it is skipped, and the rest run in reverse of
            // their activation order: Listener2, then Listener1.
            Assert.Equal(new[] { "Listener2", "Listener1" }, calls);

            calls.Clear();
            gameEvent.Raise();
            // Listener2 stays disabled from the first raise, leaving only Listener1.
            Assert.Equal(new[] { "Listener1" }, calls);
        }

        [Fact]
        public void ShortPressesAreCountedOnlyDuringASession()
        {
            Launch();
            GameObject detector = new GameObject("TapDetection");
            detector.SetActive(false);
            TapDetectionController taps = detector.AddComponent<TapDetectionController>();
            // The flag is set while the object is inactive so that it is in place before Awake;
            // the asserts below show that counting is live from the start.
            EngineHost.Set(taps, "startSessionOnAwake", true);
            detector.SetActive(true);

            Tap(0.05f);
            Tap(0.5f);
            Tap(0.05f);
            // The two 0.05-second presses count and the 0.5-second hold does not, giving 2.
            Assert.Equal(2, taps.TapCount);

            taps.EndSession();
            Tap(0.05f);
            // After EndSession a short press leaves the count at 2; StartSession then resets it to
            // 0.
            Assert.Equal(2, taps.TapCount);
            taps.StartSession();
            Assert.Equal(0, taps.TapCount);
        }

        private void Tap(float seconds)
        {
            Do("press 10 10");
            EngineHost.Run(seconds);
            Do("release");
            // One more frame after the release lets the input step report the button-up.
            EngineHost.Frame();
        }

        private static void Call(object target, string method, params object[] args)
        {
            // Reaches private and static members; a name that does not match makes GetMethod
            // return null, and the call then throws NullReferenceException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void SegmentEditorResizesAddsAndRemovesRowsAndPaintsCellsWithTheBrush()
        {
            Launch();
            SegmentData segment = ScriptableObject.CreateInstance<SegmentData>();
            segment.segmentHeight = 3;
            Call(segment, "Resize");
            // With a height of 3, Resize fills the cells with Dummy; data is indexed [column,
            // row], so [3, 2] is column 3 of the last row.
            Assert.Equal(ConveyorBeltItemType.Dummy, segment.data[3, 2]);

            segment.data[1, 0] = ConveyorBeltItemType.BasicToy;
            segment.data[2, 2] = ConveyorBeltItemType.HeavyToy;
            Call(segment, "AddTop");
            Assert.Equal(4, segment.segmentHeight);
            // AddTop inserts a row at index 0, so BasicToy moves from row 0 to row 1 and the
            // height becomes 4.
            Assert.Equal(ConveyorBeltItemType.BasicToy, segment.data[1, 1]);
            Call(segment, "AddBottom");
            Assert.Equal(ConveyorBeltItemType.HeavyToy, segment.data[2, 3]);
            // AddBottom appends row 4 as Dummy and leaves HeavyToy, already shifted to row 3 by
            // AddTop, in place.
            Assert.Equal(ConveyorBeltItemType.Dummy, segment.data[2, 4]);
            Call(segment, "RemoveTop");
            Call(segment, "RemoveBottom");
            Assert.Equal(3, segment.segmentHeight);
            Assert.Equal(ConveyorBeltItemType.BasicToy, segment.data[1, 0]);
            // Removing the top and bottom rows undoes both additions and puts both toys back in
            // their first rows.
            Assert.Equal(ConveyorBeltItemType.HeavyToy, segment.data[2, 2]);

            segment.Hiding();
            Rect cell = new Rect(40, 0, 20, 20);
            Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(45, 5) };
            // Hiding selects the brush; a MouseDown at (45, 5) falls inside the cell spanning x 40
            // to 60, so the cell takes the brush value, GUI.changed is set and the event is
            // consumed.
            Assert.Equal(ConveyorBeltItemType.HidingToy, Draw(cell, ConveyorBeltItemType.Dummy));
            Assert.True(GUI.changed);
            Assert.Equal(EventType.Used, Event.current.type);
            Assert.Equal("HidingToyIcon", GUI.drawn[cell].name);

            Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(5, 5) };
            // At (5, 5) the click misses the cell, so the value stays Dummy, and the texture drawn
            // for it is one pixel wide.
            Assert.Equal(ConveyorBeltItemType.Dummy, Draw(cell, ConveyorBeltItemType.Dummy));
            Assert.Equal(1, GUI.drawn[cell].width);
        }

        private static ConveyorBeltItemType Draw(Rect cell, ConveyorBeltItemType value)
        {
            return (ConveyorBeltItemType)typeof(SegmentData).GetMethod("DrawColoredEnumElement", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { cell, value });
        }

        [Fact]
        public void BucketChanceCheckWarnsUnlessTheyAddToAHundredAndDuplicatesGoAfterTheirOriginal()
        {
            Launch();
            LevelData levelData = (LevelData)Resources.Load("LevelData");
            List<LevelData.SegmentBucket> buckets = (List<LevelData.SegmentBucket>)EngineHost.Get(levelData, "segmentBuckets");
            LevelData.SegmentBucket mixed = buckets[1];

            Call(mixed, "OnChanceChanged");
            // With the bucket's chances unchanged, the detailed message stays hidden.
            Assert.True((bool)mixed.GetType().GetMethod("ShouldHideDetailedErrorMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mixed, null));
            EngineHost.Set(mixed, "chanceHeavyToy", 20);
            Call(mixed, "OnChanceChanged");
            // With chanceHeavyToy at 20 the chances sum to 105, and the message reports that
            // total.
            Assert.Equal("Sum is: 105", EngineHost.Get(mixed, "detailedChancesError"));

            LevelData.SegmentBucket copy = new LevelData.SegmentBucket { bucketName = "Mixed copy" };
            levelData.InsertDuplicatedSegmentData(mixed, copy);
            // The duplicate is placed right after its original, which sits at index 1.
            Assert.Same(copy, buckets[2]);
            levelData.InsertDuplicatedSegmentData(new LevelData.SegmentBucket(), copy);
            // Asking to insert after a bucket that is not in the list prints the invalid-duplicate
            // message.
            Assert.Contains("Invalid duplicate command", Printed);
        }

        /// <summary>
        /// An empty tagged class gives the record a type to construct with its parameterless
        /// constructor.
        /// </summary>
        [DebugClass("Cheats")]
        public class Cheats
        {
        }

        [Fact]
        public void DebugClassRecordCreatesTheTaggedClassAndTheHeaderStyleIsShared()
        {
            DebugClassReflectionData record = new DebugClassReflectionData(typeof(Cheats), typeof(Cheats).GetCustomAttribute<DebugClassAttribute>());
            Assert.IsType<Cheats>(record.instance);

            GUIStyle red = GUIStyles.GetLabelHeaderStyle(Color.red);
            GUIStyle white = GUIStyles.GetLabelHeaderStyle(Color.white);
            // Both calls hand back the same style object, each one recoloring it, so after the
            // white call the red handle also shows white.
            Assert.Same(red, white);
            Assert.Equal(FontStyle.Bold, white.fontStyle);
            Assert.Equal(Color.white, red.normal.textColor);
        }
    }
}
