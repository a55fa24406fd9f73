/*
 * Internal contract for objects that hand out a Windows Forms ImageList through GetImageList.
 */
using System.Windows.Forms;

namespace PrivoTra.Forms.Design
{
	internal interface IImageListAccessor
	{
		ImageList GetImageList();
	}
}
