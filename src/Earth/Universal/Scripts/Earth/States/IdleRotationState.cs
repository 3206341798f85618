/*
 * Spins the globe about its longitude axis at one degree per second.
 */
using UnityEngine;

namespace Earth.States
{
    public class IdleRotationState : EarthState
    {
        public IdleRotationState(Earth earth) : base(earth) { }

        public override void Tick()
        {
            earth.Rotate(Time.deltaTime);
        }
    }
}
