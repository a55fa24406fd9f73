using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.Inputs;
using Welvanix.DisplayLink.Inputs.FLTrackAndField.Properties;
using OptionPanel = Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	/// <summary>
	/// Code is instantiated only by the host, and the type cannot initialise unless the entry
	/// assembly's public key matches ExePublicKey.
	/// </summary>
	[ModuleName("TrackField", IsLicensed = true)]
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ExePublicKey)]
	internal sealed class FLTrackAndFieldInput : IDisposable, Interfaces.DataInput.IDataInput
	{
		private const string ExePublicKey = "002400000480000094000000060200000024000052534131000400000100010003A3416B5CFA322CA0965F80A95F37AEB929298B134DFA5F13EA297FD18C571C62880830B55F56A02D317C48B12EC8FCA8605FB48C7E91CE50DB851AE3D1F851B31217386C5DBAD56BD1C47E216B1C738FEF13E2388EC9A77E6902D19F1E20B21920A7EB94664AD6649FE4F86E99CEE5A67DB16C81E9DAFA8D5122C4CA5939C2";
		private const string CacheFileName = "FLTrackAndFieldData.cache";

		private static readonly Dictionary<string, TemplateDataItem> Items = new Dictionary<string, TemplateDataItem>();

		private readonly DisplayLinkCore _dlc;
		private bool _authenticated;

		internal FinishLynxInput FinishLynxInput;
		internal HyTekTrackInput HyTekTrackInput;
		private WeifenLuo.WinFormsUI.Docking.DockContent _trackAndFieldWindow;

		public FLTrackAndFieldInput()
		{
			_dlc = DisplayLinkCore.GetDisplayLinkCore();
			_authenticated = true;
			// Ports are opened once, from configuration; a disabled input gets an empty port name.
			InitializeComPorts(true);
		}

		/// <summary>
		/// Example: BuildItemCode("FL", "LN") gives "FLHT_FL_LN". GetDataItem splits on '_' and
		/// routes on the middle part, so prefixes and codes must not contain '_'.
		/// </summary>
		private static string BuildItemCode(string prefix, string code)
		{
			return "FLHT_" + prefix + "_" + code;
		}

		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		static FLTrackAndFieldInput()
		{
			// BitConverter.ToString yields uppercase hex pairs joined by '-'. Removing the dashes
			// gives the same form as ExePublicKey, so the match is case-sensitive. Throwing here
			// surfaces as a TypeInitializationException, and the type stays unusable for the rest
			// of the process.
			if (BitConverter.ToString(Assembly.GetEntryAssembly().GetName().GetPublicKey()).Replace("-", "") != ExePublicKey)
			{
				throw new SecurityException();
			}
			// Dictionary.Add throws on a duplicate key, so every code must be unique. The last two
			// characters of each code are what the FinishLynx and HyTek GetDataItem methods switch
			// on.
			Items.Add(BuildItemCode("FL", "LN"), new TemplateDataItem("Lane", true, "FinishLynx", string.Empty, true, 1, 1, 1, TemplateDataFormat.Integer));
			Items.Add(BuildItemCode("FL", "PL"), new TemplateDataItem("Rank", true, "FinishLynx", string.Empty, true, 1, 1, 1, TemplateDataFormat.Integer));
			Items.Add(BuildItemCode("FL", "TM"), new TemplateDataItem("Time", true, "FinishLynx", "99:99.99", false, 1, 1, 1, TemplateDataFormat.Time));
			Items.Add(BuildItemCode("FL", "NM"), new TemplateDataItem("Athlete Name", true, "FinishLynx", "Name", true, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("FL", "AF"), new TemplateDataItem("Athlete Team", true, "FinishLynx", "Aff", true, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("FL", "ET"), new TemplateDataItem("Event Title", false, "FinishLynx", "Event Title", false, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("FL", "OF"), new TemplateDataItem("Official Desig.", false, "FinishLynx", "UNOFFICIAL", false, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("FL", "RT"), new TemplateDataItem("Running Time", false, "FinishLynx", "00:00.00", false, 1, 1, 1, TemplateDataFormat.Time));
			Items.Add(BuildItemCode("HT", "PL"), new TemplateDataItem("Place", true, "HyTek", string.Empty, true, 1, 1, 1, TemplateDataFormat.Integer));
			Items.Add(BuildItemCode("HT", "NM"), new TemplateDataItem("Name", true, "HyTek", "Name", true, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("HT", "AF"), new TemplateDataItem("Team", true, "HyTek", "Aff", true, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("HT", "TM"), new TemplateDataItem("Time/Result", true, "HyTek", "99:99.99", false, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("HT", "ET"), new TemplateDataItem("Event Title", false, "HyTek", "Womens Triple Jump", false, 1, 1, 1, TemplateDataFormat.String));
			Items.Add(BuildItemCode("HT", "RD"), new TemplateDataItem("Results Desc.", false, "HyTek", "Complete Results Finals", false, 1, 1, 1, TemplateDataFormat.String));
		}

		private void InitializeComPorts(bool firstTime)
		{
			if (firstTime)
			{
				var portName = "";
				if (_dlc.Config.GetValue("FLTrackAndField", "FinishLynxEnabled", false))
				{
					portName = _dlc.Config.GetValue("FLTrackAndField", "FinishLynxPortName", "");
				}
				FinishLynxInput = new FinishLynxInput(portName);
				portName = "";
				if (_dlc.Config.GetValue("FLTrackAndField", "HyTekEnabled", false))
				{
					portName = _dlc.Config.GetValue("FLTrackAndField", "HyTekPortName", "");
				}
				HyTekTrackInput = new HyTekTrackInput(portName);
			}
		}

		~FLTrackAndFieldInput()
		{
			Dispose(false);
		}

		#region IDataInput Members

		/// <summary>
		/// Implement from Interface - List of Items
		/// </summary>
		public Dictionary<string, TemplateDataItem> ItemList
		{
			// This is the single static dictionary shared by all instances. A caller that changes
			// it changes it for every instance.
			get { return Items; }
		}

		/// <summary>
		/// Implement from Interface - List of Option Panels
		/// </summary>
		public List<string> OptionPanelList
		{
			get { return new List<string> { "General" }; }
		}

		/// <summary>
		/// Implement from Interface - List of Overlaid Windows
		/// </summary>
		public List<string> WindowList
		{
			get { return new List<string> { "Track and Field" }; }
		}

		/// <summary>
		/// Implement from Interface - 'Authenticate' method
		/// </summary>
		/// <param name="hostAuth"></param>
		/// <returns></returns>
		public string Authenticate(string hostAuth)
		{
			_authenticated = true;
			return string.Empty;
		}

		/// <summary>
		/// Implement from Interface - return item format
		/// </summary>
		/// <param name="code">item code</param>
		/// <returns>item format or null</returns>
		public TemplateDataFormat? GetDataFormat(string code)
		{
			TemplateDataItem item;
			if (ItemList.TryGetValue(code, out item))
				return item.Format;
			return null;
		}

		/// <summary>
		/// Implement from Interface - Parse item code and return the correct item contents
		/// </summary>
		/// <param name="code">Item Code in the format of Group_Prefix_ID  ex. FLHT_FL_LN for the lane of a result</param>
		/// <param name="source">Limits the source of the data, e.g. data from one port.</param>
		/// <param name="index">result index.</param>
		/// <param name="repeatOffset">Not used.</param>
		/// <param name="options"></param>
		/// <returns>Returns String representation of the Item Code if found. Returns zero length string if code is not found.</returns>
		public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options)
		{
			// A code with fewer than three parts returns empty instead of reaching the inputs.
			// "FL" is tested before "HT", so a middle part containing both goes to FinishLynx.
			var prefix = code.Split('_');
			if (prefix.Length < 3) return string.Empty;
			if (prefix[1].Contains("FL"))
				return FinishLynxInput.GetDataItem(code, source, index, options);
			if (prefix[1].Contains("HT"))
				return HyTekTrackInput.GetDataItem(code, source, index, options);
			return string.Empty;
		}

		/// <summary>
		/// Implement from Interface - Parse item code and return the correct item contents as a bitmap
		/// </summary>
		/// <param name="code"></param>
		/// <param name="source">Limits the source of the data, e.g. data from one port.</param>
		/// <param name="index">result index.</param>
		/// <param name="repeatOffset">Not used.</param>
		/// <param name="options"></param>
		/// <returns>Always returns null; this module has no bitmap items.</returns>
		public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options)
		{
			return null;
		}

		/// <summary>
		/// Implement from Interface - returns the default value for an item code.
		/// <para/>If appendDefault = true, the default value will also have the index value appended to it.
		/// </summary>
		/// <param name="code">Item code in the format of Group_Prefix_ID  ex. FLHT_FL_LN</param>
		/// <param name="source">not used</param>
		/// <param name="index">result index value to be appended onto fixed default value if AppendDefault=true</param>
		/// <param name="repeatOffset">not used</param>
		/// <param name="options">not used</param>
		/// <returns></returns>
		public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options)
		{
			TemplateDataItem item;
			if (ItemList.TryGetValue(code, out item))
			{
				if (item.AppendDefault)
				{
					// Example: default "Name" with index 3 gives "Name3". A null index formats as
					// nothing and gives "Name".
					return string.Format(CultureInfo.InvariantCulture, "{0}{1}", item.DefaultValue, index);
				}
				return item.DefaultValue;
			}
			return string.Empty;
		}

		/// <summary>
		/// Implement from Interface - this function returns the base description of the given item code
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public string GetItemDescription(string code)
		{
			TemplateDataItem item;
			if (ItemList.TryGetValue(code, out item))
			{
				return item.Description;
			}
			return string.Empty;
		}

		/// <summary>
		/// This implements from the interface and returns the icon bitmap that should be displayed
		/// in the program's Status Window tree control.
		/// </summary>
		/// <param name="module">the name of the requested module</param>
		/// <returns>the status window icon</returns>
		public Bitmap GetModuleIcon(string module)
		{
			return Resources.RunningTrack64;
		}

		/// <summary>
		/// Implement from Interface - 'GetOptionPanel'.  This function will return an implemented Interface of type OptionPanel
		/// for the name option panel.
		/// </summary>
		/// <param name="optionPanel">Name of requested Interface</param>
		/// <returns>Requested Option Panel</returns>
		public OptionPanel GetOptionPanel(string optionPanel)
		{
			if (optionPanel == "General")
				return new OptionPanel_General(this);
			return null;
		}

		/// <summary>
		/// Implement from Interface - Tells a module to load the data it used since the last run.
		/// </summary>
		public void LoadDataFromDisk()
		{
			// The directory is created even on a first run, so the File.Exists check below is the
			// only branch for a missing cache.
			if (!Directory.Exists(StaticData.StoredDataPath))
			{
				Directory.CreateDirectory(StaticData.StoredDataPath);
			}
			var loadFromFile = Path.Combine(StaticData.StoredDataPath, CacheFileName);
			if (File.Exists(loadFromFile))
			{
				// Fields are read in exactly the order SaveDataToDisk writes them. Reordering
				// either method breaks the other. Each field falls back to empty on its own
				// failure, so a damaged or older cache still loads what it can.
				var formatter = new BinaryFormatter();
				using (Stream s = File.OpenRead(loadFromFile))
				{
					try
					{
						// FinishLynxInput and HyTekTrackInput are assigned in the constructor, so
						// this must not run before construction completes.
						FinishLynxInput.EventTitle = (string) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						FinishLynxInput.EventTitle = string.Empty;
					}
					try
					{
						FinishLynxInput.ResultsOfficial = (string) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						FinishLynxInput.ResultsOfficial = string.Empty;
					}
					try
					{
						FinishLynxInput.Results = (BindingList<FLResultLine>) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						FinishLynxInput.Results = new BindingList<FLResultLine>();
					}
					try
					{
						HyTekTrackInput.EventTitle = (string) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						HyTekTrackInput.EventTitle = string.Empty;
					}
					try
					{
						HyTekTrackInput.ResultDescription = (string) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						HyTekTrackInput.ResultDescription = string.Empty;
					}
					try
					{
						HyTekTrackInput.Results = (BindingList<HTResultLine>) formatter.Deserialize(s);
					}
					catch (Exception)
					{
						HyTekTrackInput.Results = new BindingList<HTResultLine>();
					}
				}
			}
		}

		/// <summary>
		/// Implement from Interface - Save this modules transient data to disk so it can be recalled for the next run, maybe.
		/// </summary>
		public void SaveDataToDisk()
		{
			if (!Directory.Exists(StaticData.StoredDataPath))
			{
				Directory.CreateDirectory(StaticData.StoredDataPath);
			}
			var saveToFile = Path.Combine(StaticData.StoredDataPath, CacheFileName);
			var formatter = new BinaryFormatter();
			// FileMode.Create truncates any previous cache. An exception part way through leaves a
			// partial file, which LoadDataFromDisk tolerates field by field.
			using (Stream s = new FileStream(saveToFile, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				// This write order defines the cache format read back by LoadDataFromDisk.
				formatter.Serialize(s, FinishLynxInput.EventTitle);
				formatter.Serialize(s, FinishLynxInput.ResultsOfficial);
				formatter.Serialize(s, FinishLynxInput.Results);
				formatter.Serialize(s, HyTekTrackInput.EventTitle);
				formatter.Serialize(s, HyTekTrackInput.ResultDescription);
				formatter.Serialize(s, HyTekTrackInput.Results);
			}
		}

		/// <summary>
		/// Implement from Interface - 'ShowWindow'
		/// </summary>
		/// <param name="winToShow">Name of Overlaid Window to be displayed </param>
		/// <param name="dockPanel">DockPanel to which the Overlaid Window will be docked</param>
		public void ShowWindow(string winToShow, DockPanel dockPanel)
		{
			// One window is created lazily and reused on every call whatever winToShow names, so
			// its state survives being hidden and shown again.
			if (_trackAndFieldWindow == null)
			{
				_trackAndFieldWindow = new Form_TrackAndField(this);
			}
			_trackAndFieldWindow.Show(dockPanel, DockState.Document);
		}

		#endregion

		#region Cleanup (IDisposable)

		/// <summary>
		/// Both Dispose and the finalizer route through Dispose(bool). SuppressFinalize skips the
		/// finalizer once disposal has run.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool isDisposing)
		{
			// no unmanaged resources
		}

		#endregion
	}
}
