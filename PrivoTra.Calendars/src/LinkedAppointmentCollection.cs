/*
 * Keeps predecessor and successor links between appointments symmetric. Adding or removing an item
 * here mirrors the change in the item's opposite list, and lock counters stop that mirrored call
 * from echoing back. Every change asks the item's calendar to resync. GetRecurrently follows the
 * links transitively and returns the appointments of the owning collection in ascending index
 * order, without duplicates.
 */
using System;
using System.Collections.Generic;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	public class LinkedAppointmentCollection : ObjectCollection<Appointment>
	{
		readonly bool successors;
		readonly Appointment current;
		int lockCounter;
		
		internal LinkedAppointmentCollection(Appointment current, bool successors)
		{
			this.current = current;
			this.successors = successors;
		}

		protected override void OnInserted(int index, Appointment item)
		{
			if (lockCounter == 0)
			{
				LinkedAppointmentCollection list = successors ? item.Predecessors : item.Successors;
				try
				{
					// The partner list's counter is raised so its own OnInserted skips mirroring
					// back into this list. The finally block restores both counters even if Add
					// throws.
					list.lockCounter++;
					lockCounter++;

					list.Add(current);
				}
				finally
				{
					lockCounter--;
					list.lockCounter--;
				}
			}

			resync(item);
		}


		protected override void OnDeleted(Appointment item)
		{
			if (lockCounter == 0)
			{
				try
				{
					lockCounter++;
					LinkedAppointmentCollection list = successors ? item.Predecessors : item.Successors;
					list.Remove(current);
				}
				finally
				{
					lockCounter--;
				}
			}
			resync(item);
		}

		internal void resync(Appointment item)
		{
			if (item.coll == null || item.coll.calendar == null)
				return;
			
			item.coll.calendar.Resync(true);
		}

		public IEnumerable<Appointment> GetRecurrently(bool includeCurrent)
		{
			// A master current appointment is yielded first, ahead of every collected index.
			if (current.coll != null && current.RecurrenceState == RecurrenceState.Master)
				yield return current;
			
			LinkedList<int> list = new LinkedList<int>();

			if (includeCurrent && current.coll != null && current.RecurrenceState != RecurrenceState.Master)
				list.AddLast(current.coll.IndexOf(current));
			collectRecurrently(list);

			foreach (var i in list)
				yield return current.coll[i];
		}

		internal void collectRecurrently(LinkedList<int> list)
		{
			if (current.coll == null) return;
			
			foreach (Appointment a in this)
			{
				if (a.coll != current.coll) continue;
				
				int idx = current.coll.IndexOf(a);
				if (idx < 0) continue;
				
				// insert returns false for an index already present, which also stops the
				// recursion when the links form a cycle.
				if (!insert(list, idx)) continue;
				
				LinkedAppointmentCollection list2 = successors ? a.Successors : a.Predecessors;
				list2.collectRecurrently(list);
			}
		}
		/// <summary>
		/// Keeps the list sorted ascending and returns whether idx was added. With the list 2,5,
		/// inserting 4 gives 2,4,5, and inserting 5 returns false.
		/// </summary>
		bool insert(LinkedList<int> list, int idx)
		{
			for(LinkedListNode<int> node = list.First; node != null; node = node.Next)
			{
				if (node.Value == idx)
					return false;
				
				if (node.Value > idx)
				{
					list.AddBefore(node, idx);
					return true;
				}
			}
			
			list.AddLast(idx);
			return true;

		}
		
	}
}
