using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	/// <summary>
	/// Raises PropertyChanged for the inputs and their result lines.
	/// </summary>
	[Serializable]
	internal abstract class NotifyingObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Sets the field and raises PropertyChanged when the value differs.
		/// </summary>
		protected void SetField(ref string field, string value, string name)
		{
			if (field != value)
			{
				field = value;
				RaisePropertyChanged(name);
			}
		}
	}

	/// <summary>
	/// The part the track and field inputs share: the serial port, the results list and the paging
	/// settings that decide which result a template's index shows.
	/// </summary>
	internal abstract class TrackAndFieldInputBase : NotifyingObject
	{
		protected readonly DisplayLinkCore Dlc;
		protected SerialPort IncPort;
		private DateTime _pagingStart = DateTime.Now;
		private string _eventTitle = string.Empty;

		protected TrackAndFieldInputBase(string portName)
		{
			Dlc = DisplayLinkCore.GetDisplayLinkCore();
			SetupComPort(portName);
		}

		internal abstract IBindingList Results { get; set; }

		public string EventTitle
		{
			get { return _eventTitle; }
			set { SetField(ref _eventTitle, value, "EventTitle"); }
		}

		/// <summary>
		/// Minutes each page of results stays up when paging.
		/// </summary>
		public double DisplayTime { get; set; }

		/// <summary>
		/// 0 shows the results in order (index 1 is the first result); 1 pages through them
		/// ResultsPerFrame at a time.
		/// </summary>
		public int DisplayMode { get; set; }

		/// <summary>
		/// Passes through the pages before the first page is held; 0 pages without end.
		/// </summary>
		public int Cutoff { get; set; }

		public int ResultsPerFrame { get; set; }

		/// <summary>
		/// Set when new results arrive: paging starts again at the first page.
		/// </summary>
		public bool FirstTimeDisplayed { get; set; }

		public bool PortOpen
		{
			get { return IncPort != null && IncPort.IsOpen; }
		}

		internal abstract void InitSettings();

		/// <summary>
		/// Reads the display time and paging settings saved for the source ("FL" or "HT").
		/// </summary>
		protected void InitSettings(string source)
		{
			DisplayTime = Dlc.Config.GetValue("FLTrackAndField", "DisplayTime_" + source, 0.5d);
			DisplayMode = Dlc.Config.GetValue("FLTrackAndField", "DisplayMode_" + source, 0);
			Cutoff = Dlc.Config.GetValue("FLTrackAndField", "CutOff_" + source, 1);
			ResultsPerFrame = Dlc.Config.GetValue("FLTrackAndField", "ItemCount_" + source, 1);
		}

		internal abstract void SetupComPort(string portName);

		/// <summary>
		/// Takes the port set up for the console, reads what it receives and opens it when a COM port is named.
		/// </summary>
		protected void AttachPort(SerialPort port, string portName)
		{
			IncPort = port;
			IncPort.DataReceived += DataRcvd;
			if (!string.IsNullOrEmpty(portName) && portName.StartsWith("COM", StringComparison.Ordinal))
			{
				IncPort.PortName = portName;
				OpenPort();
			}
		}

		private void DataRcvd(object sender, SerialDataReceivedEventArgs e)
		{
			// A data event can still arrive after the port was closed.
			if (!((SerialPort) sender).IsOpen)
				return;
			var readBuffer = new byte[((SerialPort) sender).BytesToRead];
			((SerialPort) sender).Read(readBuffer, 0, readBuffer.Length);
			ProcessBytes(readBuffer);
		}

		/// <summary>
		/// The console's own byte handling.
		/// </summary>
		internal abstract void ProcessBytes(byte[] readBuffer);

		public bool OpenPort()
		{
			try
			{
				IncPort.Open();
			}
			catch
			{
				return false;
			}
			return true;
		}

		public void ClosePort()
		{
			try
			{
				IncPort?.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Closes the current port and sets up the one named (none when empty).
		/// </summary>
		internal void ChangePort(string portName)
		{
			ClosePort();
			IncPort?.Dispose();
			SetupComPort(portName);
		}

		/// <summary>
		/// Turns a template's 1-based result index into a position in Results, or -1 when nothing
		/// is to be shown there.
		/// </summary>
		internal int TranslateModule(int index)
		{
			if (index < 1)
				return -1;
			if (DisplayMode == 0 || ResultsPerFrame < 1)
				return index - 1;
			if (index > ResultsPerFrame)
				return -1;
			if (FirstTimeDisplayed)
			{
				FirstTimeDisplayed = false;
				_pagingStart = DateTime.Now;
			}
			var pages = (Results.Count + ResultsPerFrame - 1) / ResultsPerFrame;
			if (pages == 0)
				return -1;
			var step = DisplayTime > 0 ? (int) ((DateTime.Now - _pagingStart).TotalMinutes / DisplayTime) : 0;
			var page = (Cutoff > 0 && step >= pages * Cutoff) ? 0 : step % pages;
			return page * ResultsPerFrame + index - 1;
		}
	}

	/// <summary>
	/// The results list of an input whose result lines are TLine.
	/// </summary>
	internal abstract class TrackAndFieldInputBase<TLine> : TrackAndFieldInputBase
	{
		protected BindingList<TLine> _results = new BindingList<TLine>();

		protected TrackAndFieldInputBase(string portName) : base(portName)
		{
		}

		internal override IBindingList Results
		{
			get { return _results; }
			set { _results = (BindingList<TLine>) value; }
		}

		/// <summary>
		/// Puts the new lines in the results list in one change and starts paging again at the first page.
		/// </summary>
		protected void ReplaceResults(IEnumerable<TLine> lines)
		{
			_results.RaiseListChangedEvents = false;
			lock (_results)
			{
				_results.Clear();
				foreach (var line in lines)
					_results.Add(line);
			}
			_results.RaiseListChangedEvents = true;
			_results.ResetBindings();
			FirstTimeDisplayed = true;
		}
	}
}
