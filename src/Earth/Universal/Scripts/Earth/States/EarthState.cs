/*
 * Base for globe behaviours: Earth calls Tick every frame and the enter and exit hooks on each
 * switch.
 */
namespace Earth.States
{
    public abstract class EarthState
    {
        protected readonly Earth earth;
        public abstract void Tick();

        public virtual void OnStateEnter() { }
        public virtual void OnStateExit() { }

        protected EarthState(Earth earth)
        {
            this.earth = earth;
        }
    }
}
