/*
 * Drives the globe from mouse input and exposes static entry points to other code through the
 * single Instance set in Start. Each frame it applies pending zoom. When AcceptsClicks is set, it
 * turns drags over the globe into longitude spins and latitude tilts. It turns short clicks, or
 * scrolling in at full zoom, into an OnClickLatLon event carrying the coordinates read from the
 * hit texture coordinate. After a drag it waits TimeStartIdle seconds and then returns the globe
 * to idle rotation.
 */
using System;
using Earth.States;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Earth
{
    public class EarthManager : MonoBehaviour
    {
        public static EarthManager Instance;

        [SerializeField] private Earth earth;

        public Earth Earth => earth;

        [SerializeField] private EarthCamera earthCamera;

        public EarthCamera EarthCamera => earthCamera;

        [SerializeField] private RawImage earthImage;
        [SerializeField] private TextMeshProUGUI cityTooltipLabel;

        public bool AcceptsClicks;

        public float RotationSpeedX = 1;
        public float RotationSpeedY = 1;
        public float ZoomSpeed = 1;
        public float TimeStartIdle = 1;

        public static event Action<float, float> OnClickLatLon;

        public bool BlockZoom { get; set; }

        private Vector3 initialClick;
        private Vector3 lastClick;
        private bool isClick;
        private bool idleStateIfTime;
        private float timeIdle;

        private float zoomLevel;

        private float customZoom;
        private const float ZoomOutDelayTime = 0.5f;
        private float currentZoomOutDelayTime;

        private void Start()
        {
            Instance = this;
            // These override whatever the inspector holds, so the serialized values of these four
            // fields have no effect at runtime.
            RotationSpeedX = 0.1f;
            RotationSpeedY = 0.1f;
            ZoomSpeed = 0.1f;
            TimeStartIdle = 4f;

            Init();
            UpdateZoom();
        }

        private void Init()
        {
            // The globe camera renders into a screen-sized texture that the RawImage shows, so the
            // globe appears inside the UI.
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 1);
            earthImage.texture = rt;
            earthCamera.Camera.targetTexture = rt;
        }

        private void OnDestroy()
        {
            // The static event and Instance outlive this object, so they are cleared to drop
            // subscribers and to stop static calls from reaching a destroyed manager.
            OnClickLatLon = null;
            Instance = null;
        }

        public void Update()
        {
            if (BlockZoom == false)
            {
                UpdateZoom(customZoom);
            }

            if (!AcceptsClicks)
            {
                return;
            }

            // A press starts a drag only when it is not over UI and the ray hits the globe's
            // collider.
            if (Input.GetMouseButtonDown(0) && EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject() && GetClickedLonLat(out _, out _))
            {
                initialClick = Input.mousePosition;
                lastClick = Input.mousePosition;
                isClick = true;
            }

            if (isClick)
            {
                idleStateIfTime = false;
                earth.SetState(new DoNothingState(earth));

                // The delta is previous minus current, so moving the mouse right gives a negative
                // x. Latitude tilts toward 70 degrees either way, at a rate scaled by the vertical
                // mouse speed.
                Vector2 delta = lastClick - Input.mousePosition;
                lastClick = Input.mousePosition;

                earth.Rotate(delta.x * RotationSpeedX);
                var toLat = delta.y > 0 ? 70f : -70f;
                earth.LerpLat(Quaternion.Euler(-toLat, 0, 0), Mathf.Abs(delta.y) * RotationSpeedY);
            }

            if (Input.GetMouseButtonUp(0) && isClick)
            {
                isClick = false;

                // More than 2 pixels of travel between press and release counts as a drag, which
                // only schedules the return to idle. Anything shorter is treated as a click on the
                // point under the cursor.
                float distance = (lastClick - initialClick).magnitude;
                if (distance > 2)
                {
                    idleStateIfTime = true;
                    timeIdle = Time.time;
                    return;
                }

                if (GetClickedLonLat(out var lon, out var lat))
                {
                    // While blocked, Update no longer zooms. ShowPlaceState still calls UpdateZoom
                    // itself, and RestartCustomZoom or ShowEarth clear the block.
                    BlockZoom = true;
                    OnClickLatLon?.Invoke(lat, lon);
                }
            }

            // Scrolling in when already at full zoom picks the point under the cursor, the same
            // way a click does.
            if (Input.mouseScrollDelta.y > 0 && zoomLevel == 1 && BlockZoom == false)
            {
                if (GetClickedLonLat(out var lon, out var lat))
                {
                    BlockZoom = true;
                    OnClickLatLon?.Invoke(lat, lon);
                }
            }

            if (idleStateIfTime && (Time.time - timeIdle) > TimeStartIdle)
            {
                earth.SetIdleState();
                idleStateIfTime = false;
            }
        }

        private bool GetClickedLonLat(out float lon, out float lat)
        {
            var ray = earthCamera.Camera.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction * 100, Color.red);

            // Unity fills textureCoord only for mesh colliders. The UV maps linearly: u from 0 to
            // 1 becomes longitude -180 to 180, and v becomes latitude -90 to 90, so uv (0.75,
            // 0.25) gives lon 90 and lat -45.
            Physics.Raycast(ray, out var hit);
            if (hit.collider != null)
            {
                var uv = hit.textureCoord;
                lon = (uv.x - 0.5f) * 360;
                lat = (uv.y - 0.5f) * 180;
                return true;
            }

            lon = lat = 0f;
            return false;
        }

        public void UpdateZoom(float zoom = 0f)
        {
            if (Input.mouseScrollDelta.y != 0)
            {
                customZoom = 0;
            }

            // A custom zoom set by ZoomOut waits out its 0.5 second delay before applying. The
            // delay counts down only on frames where the zoom is pending, and any wheel movement
            // cancels the zoom.
            if (customZoom != 0)
            {
                currentZoomOutDelayTime -= Time.deltaTime;
                if (currentZoomOutDelayTime > 0)
                {
                    return;
                }
            }

            var value = 0f;
            if (zoom != 0)
            {
                value = zoom;
            }
            else if (EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject())
            {
                value = Input.mouseScrollDelta.y;
            }

            // Above half zoom the step shrinks. At zoomLevel 0.8 a wheel step of 1 becomes 0.7,
            // and with ZoomSpeed 0.1 the level moves to 0.87, clamped to the range 0 to 1.
            if (zoomLevel > .5f)
            {
                value *= (1.5f - zoomLevel);
            }

            zoomLevel = Mathf.Clamp01(zoomLevel + value * ZoomSpeed);
            earthCamera.CenterOnEarth(zoomLevel);
        }

        public void ZoomOut()
        {
            currentZoomOutDelayTime = ZoomOutDelayTime;
            // The value is negative, so once the delay ends, Update keeps zooming out by this
            // fixed step each frame until RestartCustomZoom or a wheel move clears it.
            customZoom = -Time.deltaTime * 10;
        }

        public void RestartCustomZoom()
        {
            customZoom = 0;
            BlockZoom = false;
        }

        public void ResetClicker()
        {
            BlockZoom = false;
            customZoom = 0;
            zoomLevel = 0;
            earthCamera.CenterOnEarth(0f);
            earth.ResetEarth();
            isClick = false;
        }

        public static void ShowPlace(float lat, float lon, string placeName)
        {
            if (Instance == null)
            {
                return;
            }

            ShowEarth();
            Instance.earth.ShowPlace(lat, lon, Instance);
            Instance.cityTooltipLabel.text = placeName;
        }

        public static void SetIdle()
        {
            if (Instance == null)
            {
                return;
            }

            ShowEarth();
            Instance.earth.SetIdleState();
        }

        public static void ShowEarth()
        {
            if (Instance == null)
            {
                return;
            }

            Instance.BlockZoom = false;
            Instance.earth.gameObject.SetActive(true);
            Instance.earthCamera.gameObject.SetActive(true);
        }

        public static void HideEarth()
        {
            if (Instance == null)
            {
                return;
            }

            Instance.earth.gameObject.SetActive(false);
            Instance.earthCamera.gameObject.SetActive(false);
        }
    }
}
