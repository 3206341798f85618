/*
 * Blocks the manager's zoom while the pointer is over this UI element and releases it on exit.
 * Init must supply the manager before any pointer event arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Earth
{
    public class EarthZoomBlocker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private EarthManager _earthManager;

        public void Init(EarthManager earthManager)
        {
            _earthManager = earthManager;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _earthManager.BlockZoom = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _earthManager.BlockZoom = false;
        }
    }
}
