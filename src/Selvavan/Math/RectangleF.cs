namespace Selvavan.Math
{
    /// <summary>
    /// A rectangle in float units. TitleScreen only names it in a using alias; no member is used.
    /// </summary>
    public struct RectangleF
    {
    }
}
