/*
 * Refreshes the window's labels and two result grids from the inputs, but only on a timer tick
 * that finds something changed. Event handlers set _changed whenever an input property changes or
 * its results list changes. The tick clears the flag once it has copied the data. Each tick first
 * re-hooks the list handlers, because an input may replace its Results list object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	/// <summary>
	/// Shows what the FinishLynx and HyTek inputs last received. The inputs change their data on
	/// the serial port's thread, so the window copies it on a timer instead of binding to it.
	/// </summary>
	internal partial class Form_TrackAndField : DockContent
	{
		private readonly FLTrackAndFieldInput _input;
		/// <summary>
		/// Starts true so that the first tick fills the window even before any event has arrived.
		/// </summary>
		private bool _changed = true;
		private IBindingList _flResults;
		private IBindingList _htResults;

		public Form_TrackAndField(FLTrackAndFieldInput input)
		{
			InitializeComponent();
			_input = input;
			_input.FinishLynxInput.PropertyChanged += (s, e) => _changed = true;
			_input.HyTekTrackInput.PropertyChanged += (s, e) => _changed = true;
		}

		/// <summary>
		/// When the input has swapped in a new list, moves the ListChanged handler from the old
		/// list to the new one and counts the swap itself as a change.
		/// </summary>
		private void Watch(ref IBindingList watched, IBindingList current)
		{
			if (watched == current)
				return;
			if (watched != null)
				watched.ListChanged -= Results_ListChanged;
			watched = current;
			watched.ListChanged += Results_ListChanged;
			_changed = true;
		}

		private void Results_ListChanged(object sender, ListChangedEventArgs e)
		{
			_changed = true;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// Runs before the change test, because replacing a list raises no event on the list
			// that was being watched.
			Watch(ref _flResults, _input.FinishLynxInput.Results);
			Watch(ref _htResults, _input.HyTekTrackInput.Results);
			if (!_changed)
				return;
			_changed = false;
			labelFLEvent.Text = _input.FinishLynxInput.EventTitle + "  " + _input.FinishLynxInput.ResultsOfficial;
			labelFLTime.Text = _input.FinishLynxInput.RunningTime;
			// ReplaceResults takes this same lock while it refills the list, so the copy made here
			// is never half-filled. The grid is given a snapshot list, not the live one.
			lock (_flResults)
				dataGridViewFL.DataSource = _flResults.Cast<FLResultLine>().ToList();
			labelHTEvent.Text = _input.HyTekTrackInput.EventTitle + "  " + _input.HyTekTrackInput.ResultDescription;
			lock (_htResults)
				dataGridViewHT.DataSource = _htResults.Cast<HTResultLine>().ToList();
		}
	}
}
