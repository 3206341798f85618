// A stand-in for Unity, not the engine: the UI parts the globe scripts call. They hold their values and draw nothing.
namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Component
    {
        public Texture texture { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        private GameObject pointed;

        public static EventSystem current { get; set; }

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// True only after MovePointer with a target here; Unity raycasts the UI under the pointer.
        /// </summary>
        public bool IsPointerOverGameObject() => pointed != null;

        // Stand-in only: the pointer moves onto target, or off everything when it is null.
        public void MovePointer(GameObject target)
        {
            pointed?.GetComponent<IPointerExitHandler>()?.OnPointerExit(new PointerEventData());
            pointed = target;
            target?.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData());
        }
    }
}
