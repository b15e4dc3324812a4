/*
 * Enumerates standard, default and customised unit types with fixed values.
 */
namespace ATV32Personalisation
{
    /// <summary>
    /// Different unit types
    /// </summary>
    public enum UnitType
    {
        Standard = 0,
        Default = 1,
        Customized = 2
    };
}
