/*
 * Lists the display modes with fixed integer values, from None at 0 to LiveVideoNdi at 7.
 */
namespace Welvanix.DisplayLink.CentralCore
{
    public enum DisplayMode
    {
        None = 0,
        Template = 1,
        Graphic = 2,
        Animation = 3,
        LiveVideo = 4,
        Clearing = 5,
        LiveVideoDeckLink = 6,
        LiveVideoNdi = 7
    }
}
