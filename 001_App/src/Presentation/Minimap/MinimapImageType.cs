/*
 * Selects the Small or Large variant of a minimap floor image.
 */
namespace App.Presentation.Minimap
{
    public enum MinimapImageType
    {
        Small = 0,
        Large = 1
    }
}
