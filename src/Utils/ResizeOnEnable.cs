/*
 * Sets its text's RectTransform width to the text's preferred width and keeps the height. It
 * resizes each time it is enabled and on every language change while enabled. It waits until the
 * end of the frame so the text layout is current.
 */
using Localization;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Utils
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ResizeOnEnable : MonoBehaviour
    {
        TextMeshProUGUI _text;

        void OnEnable()
        {
            LanguageManager.OnLanguageChanged += InvokeDelayedResize;

            if (_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
            }

            StartCoroutine(DelayedResize());
        }

        void InvokeDelayedResize()
        {
            // A coroutine can only start on an active object, so the active check comes first.
            if (gameObject.activeSelf)
            {
                StartCoroutine(DelayedResize());
            }
        }

        IEnumerator DelayedResize()
        {
            yield return new WaitForEndOfFrame();
            _text.rectTransform.sizeDelta = new Vector2(_text.preferredWidth, _text.rectTransform.sizeDelta.y);
        }

        void OnDisable()
        {
            LanguageManager.OnLanguageChanged -= InvokeDelayedResize;
        }
    }
}
