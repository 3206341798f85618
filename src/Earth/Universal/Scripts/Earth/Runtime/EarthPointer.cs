/*
 * Keeps a UI pointer over a world-space target on the globe and shows it only once a
 * ShowPlaceState has finished its lead-in. It subscribes to that state's OnPlaceShowed when the
 * state is entered. When the state exits, it unsubscribes and hides the pointer.
 */
using Earth.States;
using UnityEngine;
using UnityEngine.UI;

namespace Earth.Runtime
{
    public class EarthPointer : MonoBehaviour
    {
        [SerializeField] private RectTransform pointer;
        [SerializeField] private Transform pointerTarget;
        [SerializeField] private Camera earthCamera;
        [SerializeField] private Earth earth;

        private void Awake()
        {
            earth.OnStateEnter += OnStateEntered;
            earth.OnStateExit += OnStateExited;
            pointer.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            earth.OnStateEnter -= OnStateEntered;
            earth.OnStateExit -= OnStateExited;
        }

        private void OnStateEntered(EarthState state)
        {
            // This is an exact type match, so a subclass of ShowPlaceState would not be tracked.
            if (state.GetType() == typeof(ShowPlaceState))
            {
                ((ShowPlaceState) state).OnPlaceShowed += OnPlaceShowed;
            }
        }

        private void OnStateExited(EarthState state)
        {
            if (state.GetType() == typeof(ShowPlaceState))
            {
                pointer.gameObject.SetActive(false);
                ((ShowPlaceState) state).OnPlaceShowed -= OnPlaceShowed;
            }
        }

        private void OnPlaceShowed()
        {
            pointer.gameObject.SetActive(true);
        }

        private void Update()
        {
            // The target is projected through the globe camera each frame, even while the pointer
            // is hidden.
            pointer.transform.position = earthCamera.WorldToScreenPoint(pointerTarget.position);
        }
    }
}
