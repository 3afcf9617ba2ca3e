/*
 * Keeps the list of open dialogs in the order they were shown by subscribing to each dialog's
 * shown and hidden events. It reports the new count after every change. CloseTopDialog hides the
 * most recently shown dialog, which removes it from the list through the hidden event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    public class DialogController
    {
        public delegate void ActiveDialogsCountChangeHandler(int count);

        public event ActiveDialogsCountChangeHandler CountChangeHandler;

        private readonly RectTransform _containerTransform;

        private readonly List<GameObject> _activeDialogs = new List<GameObject>();

        public DialogController(RectTransform containerTransform)
        {
            _containerTransform = containerTransform;
        }

        public void ShowDialog(GameObject dialogObject)
        {
            var dialog = dialogObject.GetComponent<Dialog>();
            // Handlers are added before Show so the shown event reaches this controller; Hide
            // destroys the dialog, so each dialog gets these handlers once.
            dialog.AddShownHandler(OnDialogShown);
            dialog.AddHiddenHandler(OnDialogHidden);
            dialog.Show(_containerTransform);
        }

        public bool HasActiveDialog()
        {
            return _activeDialogs.Count > 0;
        }

        public void CloseTopDialog()
        {
            // Throws ArgumentOutOfRangeException when no dialog is open; callers check
            // HasActiveDialog first.
            _activeDialogs[_activeDialogs.Count - 1].GetComponent<Dialog>().Hide();
        }

        public void OnDialogShown(GameObject dialog)
        {
            _activeDialogs.Add(dialog);

            CountChangeHandler?.Invoke(_activeDialogs.Count);
        }

        public void OnDialogHidden(GameObject dialog)
        {
            _activeDialogs.Remove(dialog);

            CountChangeHandler?.Invoke(_activeDialogs.Count);
        }
    }
}
