/*
 * Units in which a control's MaxWidth is given, chosen by MaxWidthType.
 */
namespace MitaLix.Common.Client.Blazor.Entity.CustomForms.Enums
{
    public enum eLengthUnitTypeModel
    {
        Pixel,
        Em,
    }
}
