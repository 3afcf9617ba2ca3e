/*
 * A short message that sets its localized text and attaches to a parent. It then becomes active
 * and destroys itself 2.5 seconds later through a coroutine. Hide can also be called earlier, as
 * DialogsContainer does when a newer toast replaces it.
 */
using System.Collections;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
    public class Toast : MonoBehaviour
    {
        public void Show(RectTransform parentTransform, string textKey)
        {
            gameObject.GetComponentInChildren<LocalizedText>().SetText(textKey);
            GetComponent<RectTransform>().SetParent(parentTransform);
            // Activation must come before StartCoroutine, because a coroutine cannot be started on
            // an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(HideAfterDelay());
        }

        public void Show(RectTransform parentTransform, string textKey, params object[] objects)
        {
            gameObject.GetComponentInChildren<LocalizedText>().SetText(textKey, objects);
            GetComponent<RectTransform>().SetParent(parentTransform);
            gameObject.SetActive(true);
            StartCoroutine(HideAfterDelay());
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Destroying the object also stops the pending delay coroutine, so Hide runs at most
            // once per toast.
            Destroy(gameObject);
        }

        IEnumerator HideAfterDelay()
        {
            yield return new WaitForSeconds(2.5f);
            Hide();
        }
    }
}
