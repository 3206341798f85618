/*
 * Turns the globe to a given latitude and longitude and marks the place with a growing city light,
 * while zooming the camera in. On entry it starts a coroutine that hides and aims the light, then
 * waits a quarter second. After the wait it sets show, which makes Tick stop idle spinning and
 * ease both axes toward the targets; it then raises OnPlaceShowed and scales the light up. Tick
 * starts zooming once a one-second delay has passed. On exit the state stops the Earth's
 * coroutines, hides the light and asks the manager to zoom out.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Earth.States
{
    public class ShowPlaceState : EarthState
    {
        private readonly float lat;
        private readonly float lon;
        private readonly EarthManager earthManager;

        private Quaternion latTarget;
        private Quaternion lonTarget;
        private bool show = false;

        private const float DelayBeforeZoomStart = 1f;
        private float _currentDelayBeforeZoomStart;

        private static readonly WaitForSeconds showLightWait = new WaitForSeconds(0.25f);

        private bool placeShowedOnGlobe;
        public Action OnPlaceShowed;

        public ShowPlaceState(Earth earth, float lat, float lon, EarthManager earthManager) : base(earth)
        {
            this.lat = lat;
            this.lon = lon;
            this.earthManager = earthManager;
        }

        public override void Tick()
        {
            if (show)
            {
                earth.LerpLat(latTarget);
                earth.LerpLon(lonTarget);

                if (!placeShowedOnGlobe)
                {
                    if(earth.IsRotated(latTarget, lonTarget))
                    {
                        placeShowedOnGlobe = true;
                    }
                }
            }
            else
            {
                earth.Rotate(Time.deltaTime);
            }

            _currentDelayBeforeZoomStart -= Time.deltaTime;
            if (_currentDelayBeforeZoomStart < 0)
            {
                // Each frame after the delay adds deltaTime*3 to the zoom. This ignores BlockZoom,
                // because it calls UpdateZoom directly.
                earthManager.UpdateZoom(Time.deltaTime * 3f);
            }
        }

        public override void OnStateEnter()
        {
            _currentDelayBeforeZoomStart = DelayBeforeZoomStart;
            latTarget = Quaternion.Euler(-lat, 0, 0);
            lonTarget = Quaternion.Euler(0, lon, 0);
            show = false;
            earthManager.RestartCustomZoom();
            // The coroutine runs at once up to its first wait, so OnPlaceShowed fires a quarter
            // second later, after Earth has raised OnStateEnter and listeners have subscribed.
            earth.StartCoroutine(ShowCityLight());
            placeShowedOnGlobe = false;
            base.OnStateEnter();
        }

        private IEnumerator ShowCityLight()
        {
            earth.CityLight.SetActive(false);
            earth.CityLight.transform.localRotation = Quaternion.Euler(new Vector3(lat, -lon, 0));
            earth.CityLightScaler.localScale = Vector3.zero;
            yield return Delay();
            var scale = 0f;

            OnPlaceShowed?.Invoke();

            earth.CityLight.SetActive(true);

            while (earth.CityLightScaler.localScale.x < 1)
            {
                scale += Time.deltaTime;
                earth.CityLightScaler.localScale = new Vector3(scale, scale, scale);
                yield return null;
            }

            earth.CityLightScaler.localScale = Vector3.one;
        }

        private IEnumerator Delay()
        {
            yield return showLightWait;
            show = true;
        }

        public override void OnStateExit()
        {
            // This stops every coroutine on Earth, not just ShowCityLight.
            earth.StopAllCoroutines();
            earth.CityLight.SetActive(false);
            earthManager.ZoomOut();
            base.OnStateExit();
        }
    }
}
