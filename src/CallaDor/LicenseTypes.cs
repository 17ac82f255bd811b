/*
 * Names the license kinds, each with a fixed numeric value.
 */
namespace CallaDor
{
    // All license types.
    public enum LicenseTypes
    {
        /// <summary>
        /// Zero makes Unlicensed the default for any uninitialized value.
        /// </summary>
        Unlicensed      = 0,
        FullNonExpiring = 1,
        TimeLimited     = 10
    }
}
