/*
 * Moves the camera along a straight line between a far and a close position to zoom on the globe,
 * and can return it to where it started.
 */
using UnityEngine;

namespace Earth
{
    [RequireComponent(typeof(Camera))]
    public class EarthCamera : MonoBehaviour
    {
        [SerializeField] private Vector3 EarthCameraShotFar;
        [SerializeField] private Vector3 EarthCameraShotClose;
        [SerializeField] private Camera earthCamera;

        private Vector3 startingPosition;

        public Camera Camera => earthCamera;
        private void Reset()
        {
            // The editor Reset callback fills this reference from the required Camera component.
            earthCamera = GetComponent<Camera>();
        }

        private void Awake()
        {
            startingPosition = transform.position;
        }

        /// <summary>
        /// Zooms on the earth
        /// </summary>
        public void CenterOnEarth(float zoom)
        {
            // A zoom of 0 gives the far shot and 1 the close shot, so 0.5 lands midway between
            // them.
            SetShot(Vector3.Lerp(EarthCameraShotFar, EarthCameraShotClose, zoom));
        }

        public void ResetCamera()
        {
            SetShot(startingPosition);
        }

        private void SetShot(Vector3 position)
        {
            transform.localPosition = position;
        }
    }
}
