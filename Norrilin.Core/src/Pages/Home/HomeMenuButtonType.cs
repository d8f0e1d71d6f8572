/*
 * The home tiles, in the order of their command parameters.
 */
namespace Norrilin.Core.Pages.Home
{
    public enum HomeMenuButtonType
    {
        MyDownloads,
        Documents,
        Videos,
        ProductSearch,
        ThermalCalculator,
        ContactUs
    }
}
