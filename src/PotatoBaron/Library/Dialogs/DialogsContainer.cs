/*
 * Scene component that creates and shows dialogs, a progress overlay and toasts. Dialogs are
 * routed through a DialogController built on the first Canvas found at Awake, so the back key can
 * close the newest one. The button dialog helpers instantiate a shared prefab and configure its
 * TreeButtonDialog with chained calls before showing it. The progress overlay and toasts are
 * managed here directly, outside the controller, so the back key does not close them.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    public class DialogsContainer : MonoBehaviour
    {
        [SerializeField] private GameObject _commonDialogPrefab;

        [SerializeField] private GameObject _progressLayoutPrefab;

        [SerializeField] private GameObject _toastPrefab;

        private GameObject _progressLayout;

        private GameObject _currentToast;

        private DialogController _dialogController;

        private void Awake()
        {
            // Uses whichever Canvas FindObjectOfType returns first; dialogs shown through the
            // controller are parented under it.
            _dialogController = new DialogController(FindObjectOfType<Canvas>().GetComponent<RectTransform>());
        }

        private void Start()
        {
        }

        /// <summary>
        /// Returns true when the key closed a dialog, and false when no dialog was open.
        /// </summary>
        public bool OnBackKey()
        {
            if (_dialogController.HasActiveDialog())
            {
                _dialogController.CloseTopDialog();
                return true;
            }

            return false;
        }

        public void ShowDialog(GameObject dialog)
        {
            _dialogController.ShowDialog(dialog);
        }

        /// <summary>
        /// The neutral button is turned off so only positive and negative remain; negativeHandler
        /// may be omitted and then defaults to null.
        /// </summary>
        public TreeButtonDialog ShowTwoButtonsDialog(string titleKey, string messageKey,
            TreeButtonDialog.PositiveHandler positiveHandler, TreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            var newDialog = Instantiate(_commonDialogPrefab);
            newDialog.GetComponent<TreeButtonDialog>()
                .SetTitle(titleKey).SetMessage(messageKey).SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(newDialog);
            // Returns the same component that was configured, so the caller can keep working with
            // the shown dialog.
            return newDialog.GetComponent<TreeButtonDialog>();
        }

        public TreeButtonDialog ShowTwoButtonsDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs,
            TreeButtonDialog.PositiveHandler positiveHandler, TreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            var newDialog = Instantiate(_commonDialogPrefab);
            newDialog.GetComponent<TreeButtonDialog>()
                .SetTitle(titleKey, titleArgs).SetMessage(messageKey, messageArgs).SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(newDialog);
            return newDialog.GetComponent<TreeButtonDialog>();
        }

        /// <summary>
        /// Positive and negative are turned off so only the neutral button remains.
        /// </summary>
        public TreeButtonDialog ShowOneButtonDialog(string titleKey, string messageKey,
            TreeButtonDialog.NeutralHandler handler = null)
        {
            var newDialog = Instantiate(_commonDialogPrefab);
            newDialog.GetComponent<TreeButtonDialog>()
                .SetTitle(titleKey).SetMessage(messageKey).SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(newDialog);
            return newDialog.GetComponent<TreeButtonDialog>();
        }

        public TreeButtonDialog ShowOneButtonDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs,
            TreeButtonDialog.NeutralHandler handler = null)
        {
            var newDialog = Instantiate(_commonDialogPrefab);
            newDialog.GetComponent<TreeButtonDialog>()
                .SetTitle(titleKey, titleArgs).SetMessage(messageKey, messageArgs).SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(newDialog);
            return newDialog.GetComponent<TreeButtonDialog>();
        }

        /// <summary>
        /// At most one overlay exists; calling this again while it is shown does nothing.
        /// </summary>
        public void ShowProgress()
        {
            if (_progressLayout == null)
            {
                _progressLayout = Instantiate(_progressLayoutPrefab,
                    FindObjectOfType<Canvas>().GetComponent<RectTransform>());
            }
        }

        public void HideProgress()
        {
            if (_progressLayout != null)
            {
                _progressLayout.SetActive(false);
                Destroy(_progressLayout);
                // Clearing the reference lets the next ShowProgress create a new overlay.
                _progressLayout = null;
            }
        }

        /// <summary>
        /// Only one toast is shown at a time: the current one is closed before the new one appears.
        /// A toast that already destroyed itself after its delay compares equal to null under
        /// Unity's == operator, so it is skipped.
        /// </summary>
        public void ShowToast(string textKey)
        {
            if (_currentToast != null)
            {
                _currentToast.GetComponent<Toast>().Hide();
            }

            _currentToast = Instantiate(_toastPrefab);
            // Toasts are placed under this object's RectTransform, not under the Canvas used for
            // dialogs.
            _currentToast.GetComponent<Toast>().Show(GetComponent<RectTransform>(), textKey);
        }

        public void ShowToast(string textKey, params object[] objects)
        {
            if (_currentToast != null)
            {
                _currentToast.GetComponent<Toast>().Hide();
            }

            _currentToast = Instantiate(_toastPrefab);
            _currentToast.GetComponent<Toast>().Show(GetComponent<RectTransform>(), textKey, objects);
        }
    }
}
