namespace Selvavan.Microbes.Progression
{
    // CollectPowerUps.cs imports this namespace; nothing in it is used.
}
