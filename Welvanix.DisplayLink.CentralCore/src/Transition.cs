/*
 * Lists transition effects; Mix returns null for None.
 */
using System.Drawing.Imaging;

namespace Welvanix.DisplayLink.CentralCore
{
    public enum Transition
    {
        None = 0,

        Fade = 1,
        Slide = 2,
        Cover = 3,
        Uncover = 4
    }
}
