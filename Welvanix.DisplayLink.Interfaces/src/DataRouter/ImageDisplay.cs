/*
 * How a library item's image is fitted into its area and aligned; FileMetadata defaults to Zoom
 * and Center.
 */
namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    public enum ImageDisplayMode
    {
        Zoom,
        Crop,
        PositionSized,
        KeepAspectRather
    }

    public enum ImageAlignment
    {
        TopLeft,
        Center,
        BottomRight
    }
}
