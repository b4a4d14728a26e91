/*
 * Steps of a load: pick a storage device, open its container, then load; it ends in Done or
 * Failed.
 */
namespace Selvavan.Microbes
{
    public enum LoadingState
    {
        Done,
        ReadyToSelectStorageDevice,
        SelectingStorageDevice,
        ReadyToOpenStorageContainer,
        OpeningStorageContainer,
        ReadyToLoad,
        Failed,
    }
}
