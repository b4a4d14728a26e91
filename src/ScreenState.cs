/*
 * Phases of a screen: transitioning on, active, transitioning off and hidden.
 */
namespace Selvavan.Microbes
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
