using UnityEngine;
using UnityEngine.EventSystems;

namespace Earth
{
    public class EarthZoomBlocker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private EarthManager _earth;

        public void Init(EarthManager earth)
        {
            _earth = earth;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _earth.BlockZoom = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _earth.BlockZoom = false;
        }
    }
}
