using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a QueryAppointmentDrag event.
	/// </summary>
	public delegate void QueryAppointmentDragEventHandler(object sender, QueryAppointmentDragEventArgs e);

	/// <summary>
	/// An appointment being dragged or resized to a new place; a handler may clear Valid to
	/// refuse the drop.
	/// </summary>
	public class QueryAppointmentDragEventArgs : EventArgs
	{
		private readonly Appointment appointment;
		private bool valid;
		private readonly bool copying;
		private readonly int originalResource;
		private readonly DateTime originalStart;

		public QueryAppointmentDragEventArgs(Appointment ap, bool valid, bool copying, int originalResource, DateTime originalStart)
		{
			this.appointment = ap;
			this.valid = valid;
			this.copying = copying;
			this.originalResource = originalResource;
			this.originalStart = originalStart;
		}

		public Appointment Appointment
		{
			get { return appointment; }
		}

		public bool Valid
		{
			get { return valid; }
			set { valid = value; }
		}

		public bool Copying
		{
			get { return copying; }
		}

		public int OriginalResource
		{
			get { return originalResource; }
		}

		public DateTime OriginalStart
		{
			get { return originalStart; }
		}
	}
}
