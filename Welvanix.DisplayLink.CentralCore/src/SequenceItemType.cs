/*
 * Names sequence item kinds; here None is 3, unlike DisplayMode, where None is 0.
 */
using System.Windows.Forms;

namespace Welvanix.DisplayLink.CentralCore
{
    public enum SequenceItemType
    {
        Template = 0,
        Graphic = 1,
        Animation = 2,
        None = 3
    }
}
