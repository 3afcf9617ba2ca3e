/*
 * Exercises the library's dialogs and data storage on its example scene. Build creates the scene
 * and points Root at the Canvas, so the base class lookups search only the UI. Dialog handlers
 * record into _ran, and the tests check which handlers ran and how often. Most dialog checks
 * follow a zero-length step after showing, while progress and toast are checked at once.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Example;
using Branovia.PotatoBaron.Library.Data;
using Branovia.PotatoBaron.Library.Dialogs;
using UnityEngine;
using Xunit;

namespace Branovia.Tests
{
    /// <summary>
    /// The library's jobs, on the scene of its example.
    /// </summary>
    public class LibraryTests : SceneTest
    {
        /// <summary>
        /// Each handler call adds one entry, such as "positive" or "12x250" for rate 12 and count
        /// 250.
        /// </summary>
        private readonly List<string> _ran = new List<string>();

        private LibraryScene Build()
        {
            var scene = LibraryScene.Build(DatabasePath);
            Root = Object.FindObjectOfType<Canvas>().gameObject;
            return scene;
        }

        /// <summary>
        /// Creates the count dialog, shows it and runs a frame before Setup; the apply handler
        /// records "rate x count".
        /// </summary>
        private ChooseCountDialog ShowCount(LibraryScene scene, long rate, long min, long max)
        {
            var dialog = Object.Instantiate(scene.CountDialogPrefab);
            scene.Dialogs.ShowDialog(dialog);
            Player.Step(0);
            return dialog.GetComponent<ChooseCountDialog>().Setup(rate, min, max).SetApplyHandler((r, c) => _ran.Add($"{r}x{c}"));
        }

        [Fact]
        public void TwoButtonDialogShowsLocalizedTextsAndRunsItsHandler()
        {
            var scene = Build();
            // The argument arrays fill the localized texts, giving "Sell 3?" and "You have 3
            // pieces of apples."
            scene.Dialogs.ShowTwoButtonsDialog("sell_title", new object[] { 3 }, "sell_message", new object[] { 3, "apples" },
                () => _ran.Add("positive"), () => _ran.Add("negative"));
            Player.Step(0);

            Assert.Equal("Sell 3?", Text("Title"));
            Assert.Equal("You have 3 pieces of apples.", Text("Message"));
            Assert.False(Shown("Neutral"));
            Click("Positive");
            Assert.Equal(new[] { "positive" }, _ran);
            Assert.False(Shown("Title"));

            // This overload takes no arguments and only a positive handler, so Negative closes the
            // dialog and adds nothing.
            scene.Dialogs.ShowTwoButtonsDialog("quit_title", "quit_message", () => _ran.Add("positive"));
            Player.Step(0);
            Assert.Equal("Quit", Text("Title"));
            Click("Negative");
            Assert.False(Shown("Title"));
            Assert.Single(_ran);
        }

        [Fact]
        public void OneButtonDialogRunsItsHandlerAndCloses()
        {
            var scene = Build();
            // A one-button dialog hides Positive and Negative, and Neutral runs its handler and
            // closes.
            scene.Dialogs.ShowOneButtonDialog("quit_title", new object[0], "coins", new object[] { 5 }, () => _ran.Add("neutral"));
            Player.Step(0);

            Assert.Equal("You got 5 coins", Text("Message"));
            Assert.False(Shown("Positive"));
            Assert.False(Shown("Negative"));
            Click("Neutral");
            Assert.Equal(new[] { "neutral" }, _ran);
            Assert.False(Shown("Title"));
        }

        [Fact]
        public void BackKeyClosesTheNewestDialogFirst()
        {
            var scene = Build();
            scene.Dialogs.ShowOneButtonDialog("quit_title", "quit_message");
            scene.Dialogs.ShowOneButtonDialog("saved", "quit_message");
            Player.Step(0);

            // The "saved" dialog, shown last, closes first and leaves the "Quit" one.
            Assert.True(scene.Dialogs.OnBackKey());
            Player.Step(0);
            Assert.Equal("Quit", Text("Title"));
            Assert.True(scene.Dialogs.OnBackKey());
            Player.Step(0);
            Assert.False(Shown("Title"));
            // With nothing open, the back key returns false.
            Assert.False(scene.Dialogs.OnBackKey());
        }

        [Fact]
        public void CountDialogStartsAtMaxAndSellsOnce()
        {
            var scene = Build();
            // The count starts at the maximum of 250, so money is 12 × 250 = 3000.
            ShowCount(scene, 12, 1, 250);

            Assert.Equal("Rate: 12", Text("Rate"));
            Assert.Equal("Count: 250", Text("Count"));
            Assert.Equal("Money: 3000", Text("Money"));
            Player.Click("Sell");
            // A second Sell in the same frame does not run the handler again.
            Player.Click("Sell");
            Assert.Equal(new[] { "12x250" }, _ran);
            Player.Step(0);
            Assert.False(Shown("Sell"));
        }

        [Fact]
        public void MoreAndLessStepByMagnitudeWithinMinAndMax()
        {
            var scene = Build();
            ShowCount(scene, 100, 8, 25);
            var counts = new List<string>();
            // Starting at 25: Less gives 15, then 5 held at the minimum 8; More from 8 steps by 1
            // to 10, then by 10 to 20; Less from 10 gives 9; 30 is held at the maximum 25.
            foreach (var button in new[] { "Less", "Less", "Less", "More", "More", "More", "Less", "Less", "More", "More", "More" })
            {
                Click(button);
                counts.Add(Text("Count"));
            }

            Assert.Equal(new[] { 15, 8, 8, 9, 10, 20, 10, 9, 10, 20, 25 }.Select(c => $"Count: {c}"), counts);
            // Cancel sets the count to the minimum without closing the dialog; Close removes it,
            // and no handler runs.
            Click("Cancel");
            Assert.Equal("Count: 8", Text("Count"));
            Click("Close");
            Assert.False(Shown("Count"));
            Assert.Empty(_ran);
        }

        [Fact]
        public void ProgressOverlayIsShownOnceUntilHidden()
        {
            var scene = Build();
            scene.Dialogs.ShowProgress();
            // A second ShowProgress while the overlay is up adds no second overlay.
            scene.Dialogs.ShowProgress();

            Assert.Single(Root.GetComponentsInChildren<Transform>(), t => t.name == "Progress");
            scene.Dialogs.HideProgress();
            Assert.False(Shown("Progress"));
        }

        [Fact]
        public void ToastIsReplacedAtOnceAndGoesAfterItsTime()
        {
            var scene = Build();
            scene.Dialogs.ShowToast("saved");
            Assert.Equal("Saved", Text("ToastText"));
            // The second toast replaces the text at once.
            scene.Dialogs.ShowToast("coins", 7);

            Assert.Equal("You got 7 coins", Text("ToastText"));
            // The toast is still shown at 2.4 s and gone by 2.6 s.
            Player.Step(2.4f);
            Assert.True(Shown("Toast"));
            Player.Step(0.2f);
            Assert.False(Shown("Toast"));
        }

        [Fact]
        public void LocalSaveKeepsOneRowPerNameAndResets()
        {
            var data = Build().DataContainer;
            data.Save(new HashedLong("gold") { Value = 10 });
            // A second save under the same name leaves one row, holding 12.
            data.Save(new HashedLong("gold") { Value = 12 });
            data.Save(new HashedString("nick") { Value = "Ann" });
            data.OnPause();

            Assert.Equal(12, data.GetLongs().Single().Value);
            Assert.Equal("Ann", data.GetString("nick").Value);
            // A missing name gives an entry with that name and the value 0.
            Assert.Equal("gems", data.GetLong("gems").PrefName);
            Assert.Equal(0, data.GetLong("gems").Value);
            // Reset clears earlier rows, so only "gems" remains and no strings.
            data.Reset();
            data.Save(new HashedLong("gems") { Value = 3 });
            data.OnDestroy();
            Assert.Equal(new[] { "gems" }, data.GetLongs().Select(l => l.PrefName));
            Assert.Empty(data.GetStrings());
        }

        [Fact]
        public void ExportedValuesImportWithTheirHashes()
        {
            var json = JsonDataUtils.ToJsonString(new List<HashedLong> { new HashedLong("gold") { Value = 7 } },
                new List<HashedString> { new HashedString("nick", "Bo", "kept") });
            JsonDataUtils.FromJsonString(json, out var longs, out var strings);

            Assert.Contains("\"TimeTicks\":", json);
            // The long's hash matches one computed fresh for the same name and value, while the
            // string keeps the hash passed to its constructor.
            Assert.Equal(("gold", 7L, new HashedLong("gold") { Value = 7 }.Hash), (longs[0].PrefName, longs[0].Value, longs[0].Hash));
            Assert.Equal(("nick", "Bo", "kept"), (strings[0].PrefName, strings[0].Value, strings[0].Hash));
        }
    }
}
