/*
 * A state whose Tick does nothing, used while dragging.
 */
namespace Earth.States
{
    public class DoNothingState : EarthState
    {
        public DoNothingState(Earth earth) : base(earth) { }
        public override void Tick()
        {
        }
    }
}
