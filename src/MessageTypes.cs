/*
 * Kinds of Telegram message that enemy states react to.
 */
namespace Selvavan.Microbes
{
    public enum MessageTypes
    {
        SecurityAlert,
        PlayerSighted,
        ArrivedAtTarget,
        ArrivedAtEndOfRoute
    }
}
