/*
 * Holds a globe whose latitude and longitude tilts live on two separate transforms, and runs one
 * swappable EarthState that Update ticks each frame. SetState exits the old state and raises
 * OnStateExit, then installs the new state and calls its OnStateEnter before raising OnStateEnter,
 * so listeners always see a state that has already started. Start captures the initial rotations,
 * and ResetEarth restores them before returning to idle rotation.
 */
using Earth.States;
using System;
using UnityEngine;

namespace Earth
{
    public class Earth : MonoBehaviour
    {
        [SerializeField] private GameObject cityLight;
        [SerializeField] private Transform cityLightScaler;
        [SerializeField] private Transform latTransform;
        [SerializeField] private Transform lonTransform;

        private Quaternion startingLat;
        private Quaternion startingLon;

        public GameObject CityLight => cityLight;
        public Transform CityLightScaler => cityLightScaler;

        private EarthState currentState;
        public EarthState CurrentState => currentState;

        public event Action<EarthState> OnStateEnter;
        public event Action<EarthState> OnStateExit;

        private void Start()
        {
            // These are captured before the first state runs, so ResetEarth can return to the pose
            // set in the scene.
            startingLat = latTransform.rotation;
            startingLon = lonTransform.rotation;
            SetIdleState();
        }

        private void Update()
        {
            currentState?.Tick();
        }

        public void SetState(EarthState earthState)
        {
            if (currentState != null)
            {
                currentState.OnStateExit();
                OnStateExit?.Invoke(currentState);
            }

            // A null state is accepted, and Update then ticks nothing.
            currentState = earthState;

            currentState?.OnStateEnter();
            OnStateEnter?.Invoke(currentState);
        }

        public void ShowPlace(float lat, float lon, EarthManager earthManager)
        {
            SetState(new ShowPlaceState(this, lat, lon, earthManager));
        }

        public void SetIdleState()
        {
            SetState(new IdleRotationState(this));
        }

        public bool LerpLat(Quaternion target, float rotationSpeed = 1f)
        {
            // Each call closes a fraction deltaTime*rotationSpeed of the remaining angle, so the
            // approach slows as it nears the target. Unity's quaternion equality is approximate,
            // which lets the result turn true once the rotation is close enough.
            latTransform.localRotation = Quaternion.Lerp(latTransform.localRotation, target, Time.deltaTime * rotationSpeed);
            return latTransform.localRotation == target;
        }

        public bool LerpLon(Quaternion target, float rotationSpeed = 1f)
        {
            lonTransform.localRotation = Quaternion.Lerp(lonTransform.localRotation, target, Time.deltaTime * rotationSpeed);
            return lonTransform.localRotation == target;
        }

        public bool IsRotated(Quaternion latTarget, Quaternion lonTarget)
        {
            return latTransform.localRotation == latTarget && lonTransform.localRotation == lonTarget;
        }

        public void Rotate(float value)
        {
            // Spins about the local Y axis by value degrees. IdleRotationState passes deltaTime,
            // which gives one degree per second.
            lonTransform.Rotate(new Vector3(0, value, 0));
        }

        public void ResetEarth()
        {
            latTransform.rotation = startingLat;
            lonTransform.rotation = startingLon;
            SetIdleState();
        }
    }
}
