using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	[Serializable]
	class HTResultLine : INotifyPropertyChanged
	{
		private string _name;
		private string _place;
		private string _result;
		private string _team;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Place
		{
			get { return _place; }
			set
			{
				if (_place != value)
				{
					_place = value;
					RaisePropertyChanged("Place");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged("Name");
				}
			}
		}

		public string Team
		{
			get { return _team; }
			set
			{
				if (_team != value)
				{
					_team = value;
					RaisePropertyChanged("Team");
				}
			}
		}

		public string Result
		{
			get { return _result; }
			set
			{
				if (_result != value)
				{
					_result = value;
					RaisePropertyChanged("Result");
				}
			}
		}

		private void RaisePropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}

	/// <summary>
	/// Reads the results that the meet manager sends to its scoreboard port. A packet runs from
	/// SOH (1) to EOT (4) and holds lines ended by CR LF: the event title, the results description,
	/// then one fixed-width line per result: place (4), name (30), team (20), time or mark (rest).
	/// </summary>
	internal class HyTekTrackInput : TrackAndFieldInputBase
	{
		private readonly List<byte> _dataPacket = new List<byte>();
		private string _eventTitle;
		private bool _inPacket;
		private string _resultDescription;
		private BindingList<HTResultLine> _results = new BindingList<HTResultLine>();

		internal override IBindingList Results
		{
			get { return _results; }
			set { _results = (BindingList<HTResultLine>) value; }
		}

		public HyTekTrackInput(string portName) : base(portName)
		{
			EventTitle = string.Empty;
			ResultDescription = string.Empty;
			InitSettings();
		}

		public string EventTitle
		{
			get { return _eventTitle; }
			set
			{
				if (_eventTitle != value)
				{
					_eventTitle = value;
					RaisePropertyChanged("EventTitle");
				}
			}
		}

		public string ResultDescription
		{
			get { return _resultDescription; }
			set
			{
				if (_resultDescription != value)
				{
					_resultDescription = value;
					RaisePropertyChanged("ResultDescription");
				}
			}
		}

		internal override void InitSettings()
		{
			DisplayTime = Dlc.Config.GetValue("FLTrackAndField", "DisplayTime_HT", 0.5d);
			DisplayMode = Dlc.Config.GetValue("FLTrackAndField", "DisplayMode_HT", 0);
			Cutoff = Dlc.Config.GetValue("FLTrackAndField", "CutOff_HT", 1);
			ResultsPerFrame = Dlc.Config.GetValue("FLTrackAndField", "ItemCount_HT", 1);
		}

		public string GetDataItem(string code, int? source, int? index, string options)
		{
			var tail = code.Substring(code.Length - 2, 2);
			if (tail == "ET")
				return EventTitle;
			if (tail == "RD")
				return ResultDescription;
			var idx = TranslateModule(index.GetValueOrDefault());
			if (idx == -1 || idx >= Results.Count)
				return string.Empty;
			switch (tail)
			{
				case "PL":
					return _results[idx].Place;
				case "NM":
					return _results[idx].Name;
				case "AF":
					return _results[idx].Team;
				case "TM":
					return _results[idx].Result;
			}
			return string.Empty;
		}

		internal override void SetupComPort(string portName)
		{
			IncPort = new SerialPort
			{
				BaudRate = 9600,
				DataBits = 8,
				Parity = Parity.None,
				StopBits = StopBits.One
			};
			IncPort.DataReceived += DataRcvd;
			if (!string.IsNullOrEmpty(portName) && portName.StartsWith("COM", StringComparison.Ordinal))
			{
				IncPort.PortName = portName;
				OpenPort();
			}
		}

		private void DataRcvd(object sender, SerialDataReceivedEventArgs e)
		{
			var readBuffer = new byte[((SerialPort) sender).BytesToRead];
			((SerialPort) sender).Read(readBuffer, 0, readBuffer.Length);
			ProcessBytes(readBuffer);
		}

		internal void ProcessBytes(byte[] readBuffer)
		{
			foreach (var t in readBuffer)
			{
				if (t == 1)
				{
					_inPacket = true;
					_dataPacket.Clear();
				}
				else if (_inPacket && t == 4)
				{
					_inPacket = false;
					ProcessResults();
				}
				else if (_inPacket)
				{
					_dataPacket.Add(t);
				}
			}
		}

		private void ProcessResults()
		{
			var lines = Encoding.UTF8.GetString(_dataPacket.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
			EventTitle = lines[0].Trim();
			ResultDescription = lines.Length > 1 ? lines[1].Trim() : string.Empty;
			_results.RaiseListChangedEvents = false;
			Results.Clear();
			for (var i = 2; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				Results.Add(new HTResultLine
				{
					Place = lines[i].SafeSubString(0, 4).Trim(),
					Name = lines[i].SafeSubString(4, 30).Trim(),
					Team = lines[i].SafeSubString(34, 20).Trim(),
					Result = lines[i].SafeSubString(54).Trim()
				});
			}
			_results.RaiseListChangedEvents = true;
			_results.ResetBindings();
			FirstTimeDisplayed = true;
		}
	}
}
