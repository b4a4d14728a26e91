/*
 * Steps of a save: pick a storage device, open its container, then save; it ends in Done or
 * Failed.
 */
namespace Selvavan.Microbes
{
    public enum SavingState
    {
        Done,
        ReadyToSelectStorageDevice,
        SelectingStorageDevice,
        ReadyToOpenStorageContainer,
        OpeningStorageContainer,
        ReadyToSave,
        Failed,
    }
}
