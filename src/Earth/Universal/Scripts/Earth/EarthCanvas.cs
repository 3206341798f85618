/*
 * Animates a UI panel open and closed by lerping its size and its canvas group's alpha together.
 * Awake remembers the designed size as the shown size and collapses the panel to zero. Each show
 * or hide first stops any running animation, so only one runs at a time, and a reversal starts
 * from the current size and alpha.
 */
using System.Collections;
using UnityEngine;

namespace Earth
{
    public class EarthCanvas : MonoBehaviour
    {
        [SerializeField] private RectTransform rect;
        [SerializeField] private CanvasGroup canvas;
        [SerializeField] private float speed;
        private readonly Vector2 hideSize = Vector2.zero;
        private Vector2 showSize;

        private void Awake()
        {
            showSize = rect.sizeDelta;
            rect.sizeDelta = hideSize;
        }

        public void ShowEarth()
        {
            StopAllCoroutines();
            StartCoroutine(ShowRoutine());
        }

        public void HideEarth()
        {
            StopAllCoroutines();
            StartCoroutine(HideRoutine());
        }

        private IEnumerator ShowRoutine()
        {
            var totalTime = 0f;
            var current = rect.sizeDelta;
            var currentAlpha = canvas.alpha;

            while (totalTime < 1f)
            {
                // Progress grows by speed per second, so a speed of 2 finishes in about half a
                // second. A speed of zero or less never ends the loop.
                totalTime += Time.deltaTime * speed;
                rect.sizeDelta = Vector2.Lerp(current, showSize, totalTime);
                canvas.alpha = Mathf.Lerp(currentAlpha, 1, totalTime);
                yield return null;
            }

            rect.sizeDelta = showSize;
        }

        private IEnumerator HideRoutine()
        {
            var totalTime = 0f;
            var current = rect.sizeDelta;
            var currentAlpha = canvas.alpha;

            while (totalTime < 1f)
            {
                totalTime += Time.deltaTime * speed;
                rect.sizeDelta = Vector2.Lerp(current, hideSize, totalTime);
                canvas.alpha = Mathf.Lerp(currentAlpha, 0, totalTime);
                yield return null;
            }

            rect.sizeDelta = hideSize;
        }
    }
}
