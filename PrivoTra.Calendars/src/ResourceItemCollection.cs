/*
 * Attaches inserted items and detaches removed ones, then tells the owning resource it changed
 * after each insert or delete.
 */
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	public class ResourceItemCollection : PrivoTra.Core.ObjectCollection<ResourceItem>
	{
		internal Resource resource;
		protected override void OnInserted(int index, ResourceItem item)
		{ item.attach(this); resync(); }
		protected override void OnDeleting(int index, ResourceItem item)
		{ item.detach();}
		protected override void OnDeleted(ResourceItem item)
		{  resync(); }
		/// <summary>
		/// Does nothing while no owning resource is set.
		/// </summary>
		internal void resync()
		{ if(resource != null) resource.change(); }
	}
}
