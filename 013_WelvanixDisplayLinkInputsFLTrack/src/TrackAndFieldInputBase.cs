using System;
using System.ComponentModel;
using System.IO.Ports;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	/// <summary>
	/// The part the track and field inputs share: the serial port, the results list and the paging
	/// settings that decide which result a template's index shows.
	/// </summary>
	internal abstract class TrackAndFieldInputBase : INotifyPropertyChanged
	{
		protected readonly DisplayLinkCore Dlc;
		protected SerialPort IncPort;
		private DateTime _pagingStart = DateTime.Now;

		public event PropertyChangedEventHandler PropertyChanged;

		protected TrackAndFieldInputBase(string portName)
		{
			Dlc = DisplayLinkCore.GetDisplayLinkCore();
			SetupComPort(portName);
		}

		internal abstract IBindingList Results { get; set; }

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

		internal abstract void SetupComPort(string portName);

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

		protected void RaisePropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
