/*
 * Base component for on-screen dialogs. It tracks visibility and raises shown and hidden events
 * that listeners such as DialogController subscribe to. Show activates the object, puts it under
 * the given parent and reports it as shown. Hide deactivates and destroys the object, then frees
 * unused assets and forces a garbage collection, so each dialog instance can be shown only once.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    public class Dialog : MonoBehaviour
    {
        private bool _visible;

        public bool Visible => _visible;

        public delegate void DialogShownHandler(GameObject dialog);

        public delegate void DialogHiddenHandler(GameObject dialog);

        private event DialogShownHandler OnDialogShown;

        private event DialogHiddenHandler OnDialogHidden;

        /// <summary>
        /// Empty but virtual so subclasses can override it and call base.Start.
        /// </summary>
        protected virtual void Start()
        {
        }

        public virtual void Show(RectTransform parentTransform)
        {
            // The guard makes repeated Show or Hide calls do nothing, so listeners get one event
            // per change.
            if (!Visible)
            {
                gameObject.SetActive(true);
                GetComponent<RectTransform>().SetParent(parentTransform);
                _visible = true;
                NotifyListeners();
            }
        }

        public virtual void Hide()
        {
            if (Visible)
            {
                gameObject.SetActive(false);
                _visible = false;
                // Listeners are notified before Destroy, while the GameObject they receive is
                // still valid.
                NotifyListeners();
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Chooses the event from the current _visible value, so it must be called after that flag
        /// changes.
        /// </summary>
        protected void NotifyListeners()
        {
            if (Visible)
            {
                OnDialogShown?.Invoke(gameObject);
            }
            else
            {
                OnDialogHidden?.Invoke(gameObject);
            }
        }

        public Dialog AddShownHandler(DialogShownHandler dialogShownHandler)
        {
            OnDialogShown += dialogShownHandler;
            return this;
        }
        public Dialog RemoveShownHandler(DialogShownHandler dialogShownHandler)
        {
            OnDialogShown -= dialogShownHandler;
            return this;
        }

        public Dialog AddHiddenHandler(DialogHiddenHandler dialogHiddenHandler)
        {
            OnDialogHidden += dialogHiddenHandler;
            return this;
        }

        public Dialog RemoveHiddenHandler(DialogHiddenHandler dialogHiddenHandler)
        {
            OnDialogHidden -= dialogHiddenHandler;
            return this;
        }
    }
}
