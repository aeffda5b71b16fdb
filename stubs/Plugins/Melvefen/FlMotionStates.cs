// Stand-in for the flash-animation runtime's FlMotionStates: what a motion is doing.
namespace MELVEFEN.Main
{
    public enum FlMotionStates
    {
        Stop,
        Play,
        Pause,
    }
}
