/*
 * Frames a serial byte stream into packets that start with byte 13 and end with byte 4, then turns
 * each packet into either a results list or a running-time string. ProcessBytes gathers bytes into
 * _dataPacket, and the packet's fourth byte picks ProcessResults (48) or ProcessTime (49).
 * ProcessResults rebuilds _results from fixed-width columns while holding a lock on it, and
 * GetDataItem takes the same lock to read rows back by the last two characters of a code. The
 * property setters raise a change notification only when the value differs. SafeSubString returns
 * an empty or shortened string instead of throwing, so short packets parse without exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	internal static class StringExtensions
	{
		/// <summary>
		/// Null, empty, or a start outside the string gives "" rather than an exception.
		/// </summary>
		public static string SafeSubString(this string str, int startIndex)
		{
			if (string.IsNullOrEmpty(str)) return "";
			if (startIndex < 0 || startIndex >= str.Length) return "";
			return str.Substring(startIndex);
		}

		/// <summary>
		/// The length is clamped to what remains: "abcde".SafeSubString(3, 10) gives "de". A length
		/// of zero or less gives "".
		/// </summary>
		public static string SafeSubString(this string str, int startIndex, int length)
		{
			if (string.IsNullOrEmpty(str)) return "";
			if (startIndex < 0 || startIndex >= str.Length || length <= 0) return "";
			return str.Substring(startIndex, Math.Min(length, str.Length - startIndex));
		}
	}

	/// <summary>
	/// One parsed result row. All fields are strings cut from fixed-width columns.
	/// </summary>
	[Serializable]
	class FLResultLine : INotifyPropertyChanged
	{
		private string _lane;
		private string _lastName;
		private string _rank;
		private string _team;
		private string _time;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Lane
		{
			get { return _lane; }
			set
			{
				if (_lane != value)
				{
					_lane = value;
					RaisePropertyChanged("Lane");
				}
			}
		}

		public string LastName
		{
			get { return _lastName; }
			set
			{
				if (_lastName != value)
				{
					_lastName = value;
					RaisePropertyChanged("LastName");
				}
			}
		}

		public string Rank
		{
			get { return _rank; }
			set
			{
				if (_rank != value)
				{
					_rank = value;
					RaisePropertyChanged("Rank");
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

		public string Time
		{
			get { return _time; }
			set
			{
				if (_time != value)
				{
					_time = value;
					RaisePropertyChanged("Time");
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

	internal class FinishLynxInput : TrackAndFieldInputBase<FLResultLine>
	{
		/// <summary>
		/// Bytes of the packet being read, from the opening 13 through the closing 4.
		/// </summary>
		private readonly List<byte> _dataPacket = new List<byte>();
		/// <summary>
		/// True from a 13 up to the next 4. Bytes outside a packet are dropped.
		/// </summary>
		private bool _inPacket;
		private string _resultsOfficial;
		private string _runningTime;
		public FinishLynxInput(string portName) : base(portName)
		{
			EventTitle = string.Empty;
			ResultsOfficial = string.Empty;
			InitSettings();
		}

		public string ResultsOfficial
		{
			get { return _resultsOfficial; }
			set
			{
				if (_resultsOfficial != value)
				{
					_resultsOfficial = value;
					RaisePropertyChanged("ResultsOfficial");
				}
			}
		}

		public string RunningTime
		{
			get { return _runningTime; }
			set
			{
				if (_runningTime != value)
				{
					_runningTime = value;
					RaisePropertyChanged("RunningTime");
				}
			}
		}

		internal override void InitSettings()
		{
			InitSettings("FL");
		}

		/// <summary>
		/// Code must have at least two characters, or Substring throws. A null index is passed as
		/// 0. Row codes return "" when the translated index is -1 or past the last row.
		/// </summary>
		public string GetDataItem(string code, int? source, int? index, string options)
		{
			// The results are replaced on the serial port's thread; the lock keeps a result from being
			// read while they are.
			lock (_results)
			{
				// For example "XYLN" selects the lane column.
				var tail = code.Substring(code.Length - 2, 2);
				var idx = TranslateModule(index.GetValueOrDefault());
				switch (tail)
				{
					case "LN":
						if (idx != -1 && idx < Results.Count)
						{
							return _results[idx].Lane;
						}
						else
						{
							return string.Empty;
						}
					case "PL":
						if (idx != -1 && idx < Results.Count)
						{
							return _results[idx].Rank;
						}
						else
						{
							return string.Empty;
						}
					case "TM":
						if (idx != -1 && idx < Results.Count)
						{
							return _results[idx].Time;
						}
						else
						{
							return string.Empty;
						}
					case "NM":
						if (idx != -1 && idx < Results.Count)
						{
							return _results[idx].LastName;
						}
						else
						{
							return string.Empty;
						}
					case "AF":
						if (idx != -1 && idx < Results.Count)
						{
							return _results[idx].Team;
						}
						else
						{
							return string.Empty;
						}
					case "ET":
						return EventTitle;
					case "OF":
						return ResultsOfficial;
					case "RT":
						return RunningTime;
				}
				return string.Empty;
			}
		}

		internal override void SetupComPort(string portName)
		{
			var port = new SerialPort
			{
				BaudRate = 115200,
				DataBits = 8,
				Parity = Parity.None,
				StopBits = StopBits.One
			};
			try
			{
				port.ParityReplace = 0;
			}
			catch (NotImplementedException)
			{
				// Mono's SerialPort has no parity replacement; its ports never replace bytes.
			}
			AttachPort(port, portName);
		}

		/// <summary>
		/// Packets may be split across calls, so _inPacket and _dataPacket carry state between
		/// buffers. A 4 always ends the packet, and a fourth byte other than 48 or 49 discards it.
		/// </summary>
		internal override void ProcessBytes(byte[] readBuffer)
		{
			foreach (var t in readBuffer)
			{
				if (_inPacket)
				{
					_dataPacket.Add(t);
					if (t == 4)
					{
						if ((_dataPacket.Count > 3) && (_dataPacket[3] == 48))
						{
							ProcessResults();
						}
						else
						{
							if ((_dataPacket.Count > 3) && (_dataPacket[3] == 49))
							{
								ProcessTime();
							}
						}
						_inPacket = false;
					}
				}
				else
				{
					// Bytes before a 13 are skipped, so reading that starts mid-packet picks up
					// again at the next start byte.
					if (t == 13)
					{
						_inPacket = true;
						_dataPacket.Clear();
						_dataPacket.Add(t);
					}
				}
			}
		}

		private void ProcessResults()
		{
			var encoding = new UTF8Encoding();
			var str = encoding.GetString(_dataPacket.ToArray());
			// Characters 8 to 37 hold the event title and the official text, separated by '|'.
			var extraLines = str.SafeSubString(8, 30).Split(new[] { '|' });
			if (extraLines.Length > 0)
			{
				EventTitle = extraLines[0].Trim();
			}
			if (extraLines.Length > 1)
			{
				ResultsOfficial = extraLines[1].Trim();
			}
			// Rows are 70 characters starting at offset 38, followed by one closing character. For
			// example, a 249-character string gives (249 - 39) / 70 = 3 rows, at offsets 38, 108
			// and 178.
			var numLines = (str.Length - 39)/70;
			// Events stay off while the list is rebuilt, and ResetBindings then raises a single
			// refresh instead of one per added row.
			_results.RaiseListChangedEvents = false;
			lock (_results)
			{
				Results.Clear();
				for (var i = 0; i < numLines; i++)
				{
					var lineStart = 38 + i*70;
					// Row columns: rank 0–2, name 3–42, lane 43–44, team 45–60, time 61–69.
					var line = new FLResultLine
					{
						Rank = str.SafeSubString(lineStart, 3).Trim(),
						LastName = str.SafeSubString(lineStart + 3, 40).Trim(),
						Lane = str.SafeSubString(lineStart + 43, 2).Trim(),
						Team = str.SafeSubString(lineStart + 45, 16).Trim(),
						Time = str.SafeSubString(lineStart + 61, 9).Trim()
					};
					Results.Add(line);
				}
			}
			_results.RaiseListChangedEvents = true;
			_results.ResetBindings();
			FirstTimeDisplayed = true;
		}

		private void ProcessTime()
		{
			// The time text is the bytes from index 8 up to the closing 4, which is not included.
			// A 17-byte packet yields the 8 bytes at indexes 8–15.
			if (_dataPacket.Count < 9)
			{
				return;
			}
			var encoding = new UTF8Encoding();
			var msgBytes = new byte[_dataPacket.Count - 9];
			_dataPacket.CopyTo(8, msgBytes, 0, msgBytes.Length);
			RunningTime = encoding.GetString(msgBytes);
		}
	}
}
