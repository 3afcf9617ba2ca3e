/*
 * Builds a small canvas with the library's dialogs and a SQLite-backed save, then lets typed lines
 * drive them one call at a time. LibraryScene.Build makes three dialog templates under an inactive
 * Prefabs holder. It gives the dialogs container the common dialog, an empty progress layout and
 * the toast, and puts the save manager on its own object. It returns the container, the count
 * dialog template and a data container over that same manager. Main hands Handle to the player
 * loop and, once the loop returns, calls the data container's OnDestroy, as StaticContainer does
 * when its object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Library.Data;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Example
{
    /// <summary>
    /// The library's example, its caller: builds a canvas with the dialogs and a local save, then runs
    /// the player loop, whose click, wait and look it keeps, and takes its own lines (see Handle).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var scene = LibraryScene.Build("library.db");
            Player.Run(Console.In, scene.Handle);
            scene.DataContainer.OnDestroy();
        }
    }

    public class LibraryScene
    {
        public DialogsContainer Dialogs;
        public GameObject CountDialogPrefab;
        public SqliteDataContainer DataContainer;

        /// <summary>
        /// The scene as the scene file would hold it, built under an inactive root that is activated
        /// last; prefabs are kept under an inactive holder.
        /// </summary>
        public static LibraryScene Build(string databasePath)
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            var prefabs = Child(root, "Prefabs");
            prefabs.SetActive(false);

            var common = Child(prefabs, "CommonDialog");
            common.AddComponent<TreeButtonDialog>().Set("_titleText", Text(common, "Title")).Set("_messageText", Text(common, "Message"))
                .Set("_positiveButton", Button(common, "Positive")).Set("_negativeButton", Button(common, "Negative")).Set("_neutralButton", Button(common, "Neutral"));
            var toast = Child(prefabs, "Toast", typeof(Toast));
            Text(toast, "ToastText");
            // The count dialog is not given to the dialogs container; Handle copies this template
            // itself for each count line.
            var count = Child(prefabs, "CountDialog");
            count.AddComponent<ChooseCountDialog>().Set("_closeButton", Button(count, "Close")).Set("_lessButton", Button(count, "Less"))
                .Set("_moreButton", Button(count, "More")).Set("_sellButton", Button(count, "Sell")).Set("_cancelButton", Button(count, "Cancel"))
                .Set("_rateText", Text(count, "Rate")).Set("_rateTextKey", "count_rate").Set("_countText", Text(count, "Count")).Set("_countTextKey", "count_count")
                .Set("_moneyText", Text(count, "Money")).Set("_moneyTextKey", "count_money");

            var canvas = Child(root, "Canvas", typeof(Canvas));
            // The progress layout is an empty object with only a RectTransform.
            var dialogs = Child(canvas, "Dialogs").AddComponent<DialogsContainer>().Set("_commonDialogPrefab", common)
                .Set("_progressLayoutPrefab", Child(prefabs, "Progress")).Set("_toastPrefab", toast);
            var save = Child(root, "Save");
            // The manager gets its path before activation, and the SqliteDataContainer returned
            // below is made over this same component after the root is active.
            save.AddComponent<SimpleSQLManager>().databasePath = databasePath;

            root.SetActive(true);
            return new LibraryScene
            {
                Dialogs = dialogs,
                CountDialogPrefab = count,
                DataContainer = new SqliteDataContainer(save.GetComponent<SimpleSQLManager>())
            };
        }

        /// <summary>
        /// Every object here gets a RectTransform first and keeps its default position, unlike the
        /// game scene's helper, which copies the parent's position.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            child.transform.SetParent(parent.transform);
            return child;
        }

        private static Button Button(GameObject parent, string name)
        {
            return Child(parent, name, typeof(Button)).GetComponent<Button>();
        }

        private static LocalizedText Text(GameObject parent, string name)
        {
            return Child(parent, name, typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>();
        }

        /// <summary>
        /// Takes one line, calls the library once and prints what it hands back: dialog TITLE MESSAGE
        /// [ARG...], notice TITLE MESSAGE [ARG...], count RATE MIN MAX, back, progress, done,
        /// toast KEY [ARG...], save NAME NUMBER, save-text NAME TEXT, read NAME, flush, export, import JSON.
        /// </summary>
        public bool Handle(string line)
        {
            // RemoveEmptyEntries collapses runs of spaces, so "dialog  t m" gives [dialog, t, m].
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // args holds every word from the fourth on, as strings boxed to object. "dialog
            // title_key msg_key 3 apples" gives title_key, msg_key and args [3, apples], and the
            // same args fill both the title and the message.
            var args = words.Skip(3).ToArray<object>();
            switch (words[0])
            {
                case "dialog" when words.Length >= 3:
                    TreeButtonDialog.PositiveHandler positive = () => Console.WriteLine("positive ran");
                    TreeButtonDialog.NegativeHandler negative = () => Console.WriteLine("negative ran");
                    // With no extra words, the overload without argument arrays is called instead.
                    Print(args.Length > 0
                        ? Dialogs.ShowTwoButtonsDialog(words[1], args, words[2], args, positive, negative)
                        : Dialogs.ShowTwoButtonsDialog(words[1], words[2], positive, negative));
                    return true;
                case "notice" when words.Length >= 3:
                    TreeButtonDialog.NeutralHandler neutral = () => Console.WriteLine("neutral ran");
                    Print(args.Length > 0
                        ? Dialogs.ShowOneButtonDialog(words[1], args, words[2], args, neutral)
                        : Dialogs.ShowOneButtonDialog(words[1], words[2], neutral));
                    return true;
                // Exactly four words are needed: rate, min and max, each read with long.Parse,
                // which throws on text that is not a whole number. The save case instead falls
                // through to false.
                case "count" when words.Length == 4:
                    // Each count line makes a fresh copy of the template, whose apply handler
                    // prints the rate and count it is called with.
                    var dialog = UnityEngine.Object.Instantiate(CountDialogPrefab);
                    dialog.GetComponent<ChooseCountDialog>().Setup(long.Parse(words[1]), long.Parse(words[2]), long.Parse(words[3]))
                        .SetApplyHandler((rate, count) => Console.WriteLine($"sell ran: rate={rate}; count={count}"));
                    Dialogs.ShowDialog(dialog);
                    Print(dialog.GetComponent<ChooseCountDialog>());
                    return true;
                case "back" when words.Length == 1:
                    Console.WriteLine($"back taken: {Dialogs.OnBackKey()}");
                    return true;
                case "progress" when words.Length == 1:
                    Dialogs.ShowProgress();
                    return true;
                case "done" when words.Length == 1:
                    Dialogs.HideProgress();
                    return true;
                // Toast arguments start at the third word, not the fourth as for dialogs: "toast
                // saved_key 3" gives key saved_key and args [3].
                case "toast" when words.Length >= 2:
                    if (words.Length > 2)
                    {
                        Dialogs.ShowToast(words[1], words.Skip(2).ToArray<object>());
                    }
                    else
                    {
                        Dialogs.ShowToast(words[1]);
                    }
                    return true;
                // The number is parsed inside the guard, so "save coins abc" matches no case and
                // Handle returns false. For "save coins 12", the initializer sets Value only after
                // the constructor has set PrefName, so the hash covers coins=12.
                case "save" when words.Length == 3 && long.TryParse(words[2], out var number):
                    DataContainer.Save(new HashedLong(words[1]) { Value = number });
                    return true;
                case "save-text" when words.Length >= 3:
                    // The rest of the line is rejoined with single spaces, so "save-text motto hi
                    // there" stores "hi there".
                    DataContainer.Save(new HashedString(words[1]) { Value = string.Join(" ", words.Skip(2)) });
                    return true;
                case "read" when words.Length == 2:
                    // The same name is looked up both as a number and as a text, and both values
                    // are printed.
                    Console.WriteLine($"{words[1]}: number {DataContainer.GetLong(words[1]).Value}; text \"{DataContainer.GetString(words[1]).Value}\"");
                    return true;
                case "flush" when words.Length == 1:
                    // This is the same call StaticContainer makes when the app pauses, triggered
                    // here by hand.
                    DataContainer.OnPause();
                    return true;
                case "export" when words.Length == 1:
                    Console.WriteLine(JsonDataUtils.ToJsonString(DataContainer.GetLongs().ToList(), DataContainer.GetStrings().ToList()));
                    return true;
                case "import" when words.Length >= 2:
                    // The JSON is cut from the raw line just after the first "import" (6
                    // characters) rather than rebuilt from words, so spaces inside it survive.
                    // Since words[0] is import, that first match is the command itself, even with
                    // leading spaces.
                    JsonDataUtils.FromJsonString(line.Substring(line.IndexOf("import", StringComparison.Ordinal) + 6),
                        out List<HashedLong> longs, out List<HashedString> strings);
                    // Reset comes before the saves; calling it after them would act on the rows
                    // just imported.
                    DataContainer.Reset();
                    longs.ForEach(DataContainer.Save);
                    strings.ForEach(DataContainer.Save);
                    longs.ForEach(hashedLong => Console.WriteLine($"imported {hashedLong.PrefName} = {hashedLong.Value}"));
                    strings.ForEach(hashedString => Console.WriteLine($"imported {hashedString.PrefName} = \"{hashedString.Value}\""));
                    return true;
                default:
                    // Any other first word, or a known word with the wrong word count, returns
                    // false.
                    return false;
            }
        }

        /// <summary>
        /// Takes any Dialog, so the count dialog's component prints through it too, showing the
        /// object's name and its Visible flag.
        /// </summary>
        private static void Print(Dialog dialog)
        {
            Console.WriteLine($"{dialog.name} shown: {dialog.Visible}");
        }
    }
}
