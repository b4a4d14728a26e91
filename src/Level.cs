namespace Selvavan.Microbes
{
    /// <summary>
    /// Level order. The values run from 0 to 11 in declaration order, so inserting an entry
    /// renumbers every level after it.
    /// </summary>
    public enum Level : int
    {
        L01Petri,
        L02LabTable,
        L03LabFloor,
        L04Security1,
        L05Security2,
        L06Farm,
        L07Road,
        L08Bridge,
        L09City1,
        L10City2,
        L11Park,
        L12Polygon,

        /// <summary>
        /// A training level that no level list holds; it lies outside the 0 to 11 range.
        /// </summary>
        L0Training = -1,

        /// <summary>
        /// Lies outside the 0 to 11 range used by the real levels.
        /// </summary>
        Overflow = 99
    }
}
