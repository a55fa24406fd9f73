/*
 * Internal contract pairing Resync, which takes a reload flag, with a read-only AllowNoResources
 * property.
 */
namespace PrivoTra.Calendars
{
	internal interface IResyncable
	{
		void Resync(bool reload);

		bool AllowNoResources
		{
			get;
		}
	}
}
