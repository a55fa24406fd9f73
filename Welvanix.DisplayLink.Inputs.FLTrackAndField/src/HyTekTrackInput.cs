using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	[Serializable]
	class HTResultLine : NotifyingObject
	{
		private string _name;
		private string _place;
		private string _result;
		private string _team;

		public string Place { get { return _place; } set { SetField(ref _place, value, "Place"); } }

		public string Name { get { return _name; } set { SetField(ref _name, value, "Name"); } }

		public string Team { get { return _team; } set { SetField(ref _team, value, "Team"); } }

		public string Result { get { return _result; } set { SetField(ref _result, value, "Result"); } }
	}

	/// <summary>
	/// Reads the results that the meet manager sends to its scoreboard port. A packet runs from
	/// SOH (1) to EOT (4) and holds lines ended by CR LF: the event title, the results description,
	/// then one fixed-width line per result: place (4), name (30), team (20), time or mark (rest).
	/// </summary>
	internal class HyTekTrackInput : TrackAndFieldInputBase<HTResultLine>
	{
		private readonly List<byte> _dataPacket = new List<byte>();
		private bool _inPacket;
		private string _resultDescription;

		public HyTekTrackInput(string portName) : base(portName)
		{
			ResultDescription = string.Empty;
			InitSettings();
		}

		public string ResultDescription { get { return _resultDescription; } set { SetField(ref _resultDescription, value, "ResultDescription"); } }

		internal override void InitSettings()
		{
			InitSettings("HT");
		}

		public string GetDataItem(string code, int? source, int? index, string options)
		{
			var tail = code.Substring(code.Length - 2, 2);
			if (tail == "ET")
				return EventTitle;
			if (tail == "RD")
				return ResultDescription;
			// The results are replaced on the serial port's thread; the lock keeps a result from being
			// read while they are.
			lock (_results)
			{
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
			}
			return string.Empty;
		}

		internal override void SetupComPort(string portName)
		{
			AttachPort(new SerialPort { BaudRate = 9600, DataBits = 8, Parity = Parity.None, StopBits = StopBits.One }, portName);
		}

		internal override void ProcessBytes(byte[] readBuffer)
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
			ReplaceResults(ReadLines(lines));
		}

		private static IEnumerable<HTResultLine> ReadLines(string[] lines)
		{
			for (var i = 2; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				yield return new HTResultLine
				{
					Place = lines[i].SafeSubString(0, 4).Trim(),
					Name = lines[i].SafeSubString(4, 30).Trim(),
					Team = lines[i].SafeSubString(34, 20).Trim(),
					Result = lines[i].SafeSubString(54).Trim()
				};
			}
		}
	}
}
