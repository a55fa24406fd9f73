/*
 * Gives the four directions the Slide, Cover and Uncover transitions move in.
 */
using System.Windows.Forms;

namespace Welvanix.DisplayLink.CentralCore
{
    public enum TransitionDirection
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3
    }
}
