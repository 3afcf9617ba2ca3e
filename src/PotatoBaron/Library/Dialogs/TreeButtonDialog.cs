/*
 * Holds one dialog's labels, buttons and handlers, which callers configure through chained setters
 * that each return the same dialog. Start, after the base class's Start, wires each button to its
 * handler field and then to Hide. The field is read at click time, so handlers added either before
 * or after Start run.
 */
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    /// <summary>
    /// A dialog with a localized title and message and positive, negative and neutral buttons. A
    /// button runs its handler, if any, then hides the dialog.
    /// </summary>
    public class TreeButtonDialog : Dialog
    {
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _messageText;

        [SerializeField] private Button _positiveButton;
        [SerializeField] private Button _negativeButton;
        [SerializeField] private Button _neutralButton;

        private PositiveHandler _onPositive;
        private NegativeHandler _onNegative;
        private NeutralHandler _onNeutral;

        protected override void Start()
        {
            base.Start();

            _positiveButton.onClick.AddListener(() =>
            {
                // A button with no handler still hides the dialog, because ?. skips a null
                // delegate.
                _onPositive?.Invoke();
                Hide();
            });
            _negativeButton.onClick.AddListener(() =>
            {
                _onNegative?.Invoke();
                Hide();
            });
            _neutralButton.onClick.AddListener(() =>
            {
                _onNeutral?.Invoke();
                Hide();
            });
        }

        public TreeButtonDialog SetTitle(string titleKey, params object[] args)
        {
            _titleText.SetText(titleKey, args);
            return this;
        }

        public TreeButtonDialog SetMessage(string messageKey, params object[] args)
        {
            _messageText.SetText(messageKey, args);
            return this;
        }

        public TreeButtonDialog SetPositiveEnabled(bool enabled)
        {
            // Turning a button off deactivates its whole object, so it is neither shown nor
            // clickable, while any handler added for it stays attached.
            _positiveButton.gameObject.SetActive(enabled);
            return this;
        }

        public TreeButtonDialog SetNegativeEnabled(bool enabled)
        {
            _negativeButton.gameObject.SetActive(enabled);
            return this;
        }

        public TreeButtonDialog SetNeutralEnabled(bool enabled)
        {
            _neutralButton.gameObject.SetActive(enabled);
            return this;
        }

        public TreeButtonDialog AddPositiveHandler(PositiveHandler handler)
        {
            // += combines delegates, so adding twice keeps both, and each runs once per click in
            // the order added; nothing here removes them.
            _onPositive += handler;
            return this;
        }

        public TreeButtonDialog AddNegativeHandler(NegativeHandler handler)
        {
            _onNegative += handler;
            return this;
        }

        public TreeButtonDialog AddNeutralHandler(NeutralHandler handler)
        {
            _onNeutral += handler;
            return this;
        }

        /// <summary>
        /// The three parameterless delegates share one shape but are distinct types, so a handler
        /// typed for one button cannot be passed to another button's Add method.
        /// </summary>
        public delegate void PositiveHandler();

        public delegate void NegativeHandler();

        public delegate void NeutralHandler();
    }
}
