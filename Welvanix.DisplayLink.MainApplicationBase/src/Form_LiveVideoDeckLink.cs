/*
 * Docked form that starts and stops live video on the first active graphics output, picks its
 * capture input, and adjusts four proc amp properties (brightness, contrast, hue and saturation)
 * with trackbars. Start Video hooks the output's OnLiveVideoStarted so that ActivateProcAmp runs
 * once video is up. That method reads the device state and ranges, fits each supported trackbar to
 * its range and enables the controls. Every trackbar change then goes through its ValueChanged
 * handler. The handler remaps the integer position into device units, sends a single-flag
 * VMR9ProcAmpControl to the output, mirrors the value in _procAmpControl and the User fields, and
 * stores it in config while the trackbar is enabled. Restore Defaults, Load From File and the +/-
 * labels only move trackbar values and leave the rest to those handlers, while Stop Video detaches
 * the hook and disables the controls again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Welvanix.DisplayLink.CentralCore;
using DirectShowLib;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.MainApplicationBase
{
	/// <summary>
	/// Summary description for Form_LiveVideo.
	/// </summary>
	public class Form_LiveVideoDeckLink : DockContent
	{
		/// <summary>
		/// Left at 0. Together with the Max fields below, these give the integer trackbar range
		/// onto which each device range is remapped.
		/// </summary>
		private int BrightnessMin; //Brightness minimum shifted up
		private int ContrastMin; //Contrast minimum shifted up
		private int HueMin; //Hue minimum shifted up
		private int SaturationMin; //Saturation minimum shifted up

		/// <summary>
		/// With the Min fields at 0, the trackbars span 0..2000, 0..200, 0..3600 and 0..300 steps.
		/// Each +/- click moves one step, so a property's resolution grows only by raising its Max
		/// here.
		/// </summary>
		private int BrightnessMax = 2000; //Brightness maximum shifted up
		private int ContrastMax = 200; //Constrast maximum shifted up
		private int HueMax = 3600; //Hue maximum shifted up
		private int SaturationMax = 300; //Saturation maximum shifted up

		/// <summary>
		/// Device ranges, one per property, filled by ActivateProcAmp. Every remap in either
		/// direction reads MinValue and MaxValue from these, and Restore Defaults reads
		/// DefaultValue, so a property the device never reported keeps whatever this field held
		/// before.
		/// </summary>
		private VMR9ProcAmpControlRange _brightnessRange;
		private VMR9ProcAmpControlRange _contrastRange;
		private VMR9ProcAmpControlRange _hueRange;
		/// <summary>
		/// Last full state read from the output in ActivateProcAmp. Each ValueChanged handler
		/// overwrites the one property it changes, so the field follows what was last sent, and
		/// Save To File writes its four values.
		/// </summary>
		private VMR9ProcAmpControl _procAmpControl;
		private VMR9ProcAmpControlRange _saturationRange;
		/// <summary>
		/// Values in device units that mirror the config keys Contrast0, Brightness0, Hue0 and
		/// Saturation0. They hold float.MinValue when nothing is stored, take the device value in
		/// ActivateProcAmp, and then follow every trackbar change.
		/// </summary>
		private float UserContrast;
		private float UserBrightness;
		private float UserHue;
		private float UserSaturation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private Button ButtonStartVideo;
		private Button ButtonStopVideo;
		private GroupBox GroupBoxProcAmp;
		private Label LabelSaturationMax;
		private Label LabelSaturationMin;
		private Label LabelSaturationValue;
		private Label LabelSaturation;
		private TrackBar TrackBarSaturation;
		private Label LabelHueMax;
		private Label LabelHueMin;
		private Label LabelHueValue;
		private Label LabelHue;
		private TrackBar TrackBarHue;
		private Label LabelBrightnessMax;
		private Label LabelBrightnessMin;
		private Label LabelBrightnessValue;
		private Label LabelBrightness;
		private TrackBar TrackBarBrightness;
		private Label LabelContrastMax;
		private Label LabelContrastMin;
		private Label LabelContrastValue;
		private Label LabelContrast;
		private TrackBar TrackBarContrast;
		private Button ButtonRestoreDefaults;
		private Label label4;
		private ComboBox ComboBoxInput;
		private Label label5;
		private ComboBox ComboBoxResolution;
		private Button ButtonLoadFromFile;
		private Button ButtonSaveToFile;
		/// <summary>
		/// Supplies the config store and the list of active outputs. Only index 0 of that list is
		/// ever addressed in this form.
		/// </summary>
		private readonly DisplayLinkCore _core;
		private Label LabelContrastPlus;
		private Label LabelContrastMinus;
		private Label LabelBrightnessPlus;
		private Label LabelBrightnessMinus;
		private Label LabelSaturationPlus;
		private Label LabelSaturationMinus;
		private Label LabelHuePlus;
		private Label LabelHueMinus;
		private Button ButtonActivateProcAmp;
		private CheckBox checkBox1;
		private Label label1;
		private Label label2;

		/// <inheritdoc />
		public Form_LiveVideoDeckLink()
		{
			InitializeComponent();

			_core = DisplayLinkCore.GetDisplayLinkCore();

			// Input0 becomes SelectedIndex below and must be less than the item count, so a stored
			// 3 is valid only when the SDI item has been added.
			var input = _core.Config.GetValue("DeckLink", "Input0", 0);
			// float.MinValue marks a property that was never stored. ActivateProcAmp tests for it
			// and then takes the device's own value instead.
			UserContrast = (float)_core.Config.GetValue("DeckLink", "Contrast0", float.MinValue);
			UserBrightness = (float)_core.Config.GetValue("DeckLink", "Brightness0", float.MinValue);
			UserHue = (float)_core.Config.GetValue("DeckLink", "Hue0", float.MinValue);
			UserSaturation = (float)_core.Config.GetValue("DeckLink", "Saturation0", float.MinValue);

			// The Count test guards the index 0 read. With no active output the combo keeps only
			// the three designer items.
			if (_core.ActiveGraphicsOutputs.Count > 0 && _core.ActiveGraphicsOutputs[0].GetDecklinkSupportsSdi())
			{
				// SDI is appended last, as index 3, and only when the first output reports SDI
				// support.
				ComboBoxInput.Items.Add("SDI");
			}

			// Assigning SelectedIndex raises SelectedIndexChanged, which sends the input to the
			// first output and writes Input0 back to config.
			ComboBoxInput.SelectedIndex = input;
		}

		/// <summary>
		/// Reads the proc amp state and ranges from the first output and fits each supported
		/// trackbar to its range. It then applies either the stored user value or the device's
		/// current one. If the state cannot be read, it shows a message and changes nothing.
		/// </summary>
		private void ActivateProcAmp()
		{
			// A fresh structure is built on each activation, so values from an earlier run are
			// replaced by what the device reports now.
			_procAmpControl = new VMR9ProcAmpControl();
			// dwSize must hold the structure size before the call, and the same applies to each
			// range structure below. An hResult of 0 is S_OK.
			_procAmpControl.dwSize = Marshal.SizeOf(_procAmpControl);

			// Only the first output is queried. The form never addresses any other output.
			var hResult = _core.ActiveGraphicsOutputs[0].GetProcAmpControl(ref _procAmpControl);

			// A non-zero result from the state read skips all setup and leads straight to the
			// message at the end.
			if (hResult == 0)
			{
				// Only properties named in dwFlags are set up. The others keep their trackbar and
				// +/- labels disabled.
				if (_procAmpControl.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Brightness))
				{
					_brightnessRange.dwProperty = VMR9ProcAmpControlFlags.Brightness;
					_brightnessRange.dwSize = Marshal.SizeOf(_brightnessRange);

					// hResult is reused here. A failed range query leaves brightness disabled, but
					// the remaining properties are still tried.
					hResult = _core.ActiveGraphicsOutputs[0].GetProcAmpControlRange(ref _brightnessRange);

					if (hResult == 0)
					{
						// The range labels show device units with two decimals, while the trackbar
						// works in the remapped integer steps.
						LabelBrightnessMin.Text = _brightnessRange.MinValue.ToString("0.00");
						LabelBrightnessMax.Text = _brightnessRange.MaxValue.ToString("0.00");

						// Minimum and Maximum must be set before Value, because a TrackBar throws
						// ArgumentOutOfRangeException for a Value outside its range. The int cast
						// truncates the remapped float.
						TrackBarBrightness.Minimum = (int)ExtensionMethods.Remap(_brightnessRange.MinValue, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);
						TrackBarBrightness.Maximum = (int)ExtensionMethods.Remap(_brightnessRange.MaxValue, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);

						// float.MinValue is the config default read in the constructor, so any
						// other value means a stored user setting exists, and it wins over the
						// device's current value. The same test recurs for contrast, hue and
						// saturation.
						if (Math.Abs(UserBrightness - float.MinValue) > float.Epsilon)
						{
							// If the remapped stored value falls outside the Minimum..Maximum just
							// set, the Value assignment throws ArgumentOutOfRangeException.
							TrackBarBrightness.Value = (int)ExtensionMethods.Remap(UserBrightness, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);
							LabelBrightnessValue.Text = UserBrightness.ToString("0.00");
						}
						else
						{
							TrackBarBrightness.Value = (int)ExtensionMethods.Remap(_procAmpControl.Brightness, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);
							LabelBrightnessValue.Text = _procAmpControl.Brightness.ToString("0.00");
							// The direct handler call below overwrites this with the value rebuilt
							// from the trackbar position, and that rebuilt value is what finally
							// reaches config.
							UserBrightness = _procAmpControl.Brightness;
						}

						TrackBarBrightness.Enabled = true;
						// Called directly because assigning Value raises ValueChanged only when
						// the value actually changes. While the trackbar was still disabled, the
						// handler also skipped the config write. This call pushes the value to the
						// device and stores it.
						TrackBarBrightness_ValueChanged(TrackBarBrightness, new EventArgs());

						LabelBrightnessPlus.Enabled = true;
						LabelBrightnessMinus.Enabled = true;
					}
				}

				// Contrast follows the brightness pattern, with the same order of Minimum,
				// Maximum, Value, Enabled and direct handler call.
				if (_procAmpControl.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Contrast))
				{
					_contrastRange.dwProperty = VMR9ProcAmpControlFlags.Contrast;
					_contrastRange.dwSize = Marshal.SizeOf(_contrastRange);

					_core.ActiveGraphicsOutputs[0].GetProcAmpControlRange(ref _contrastRange);

					LabelContrastMin.Text = _contrastRange.MinValue.ToString("0.00");
					LabelContrastMax.Text = _contrastRange.MaxValue.ToString("0.00");

					TrackBarContrast.Minimum = (int)ExtensionMethods.Remap(_contrastRange.MinValue, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);
					TrackBarContrast.Maximum = (int)ExtensionMethods.Remap(_contrastRange.MaxValue, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);

					if (Math.Abs(UserContrast - float.MinValue) > float.Epsilon)
					{
						TrackBarContrast.Value = (int)ExtensionMethods.Remap(UserContrast, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);
						LabelContrastValue.Text = UserContrast.ToString("0.00");
					}
					else
					{
						TrackBarContrast.Value = (int)ExtensionMethods.Remap(_procAmpControl.Contrast, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);
						LabelContrastValue.Text = _procAmpControl.Contrast.ToString("0.00");
						UserContrast = _procAmpControl.Contrast;
					}

					TrackBarContrast.Enabled = true;
					TrackBarContrast_ValueChanged(TrackBarContrast, new EventArgs());

					LabelContrastPlus.Enabled = true;
					LabelContrastMinus.Enabled = true;
				}

				if (_procAmpControl.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Hue))
				{
					_hueRange.dwProperty = VMR9ProcAmpControlFlags.Hue;
					_hueRange.dwSize = Marshal.SizeOf(_hueRange);

					hResult = _core.ActiveGraphicsOutputs[0].GetProcAmpControlRange(ref _hueRange);

					if (hResult == 0)
					{
						LabelHueMin.Text = _hueRange.MinValue.ToString("0.00");
						LabelHueMax.Text = _hueRange.MaxValue.ToString("0.00");

						TrackBarHue.Minimum = (int)ExtensionMethods.Remap(_hueRange.MinValue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);
						TrackBarHue.Maximum = (int)ExtensionMethods.Remap(_hueRange.MaxValue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);

						if (Math.Abs(UserHue - float.MinValue) > float.Epsilon)
						{
							TrackBarHue.Value = (int)ExtensionMethods.Remap(UserHue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);
							LabelHueValue.Text = UserHue.ToString("0.00");
						}
						else
						{
							TrackBarHue.Value = (int)ExtensionMethods.Remap(_procAmpControl.Hue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);
							LabelHueValue.Text = _procAmpControl.Hue.ToString("0.00");
							UserHue = _procAmpControl.Hue;
						}

						TrackBarHue.Enabled = true;
						TrackBarHue_ValueChanged(TrackBarHue, new EventArgs());

						LabelHuePlus.Enabled = true;
						LabelHueMinus.Enabled = true;
					}
				}

				if (_procAmpControl.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Saturation))
				{
					_saturationRange.dwProperty = VMR9ProcAmpControlFlags.Saturation;
					_saturationRange.dwSize = Marshal.SizeOf(_saturationRange);

					hResult = _core.ActiveGraphicsOutputs[0].GetProcAmpControlRange(ref _saturationRange);

					if (hResult == 0)
					{
						LabelSaturationMin.Text = _saturationRange.MinValue.ToString("0.00");
						LabelSaturationMax.Text = _saturationRange.MaxValue.ToString("0.00");

						TrackBarSaturation.Minimum = (int)ExtensionMethods.Remap(_saturationRange.MinValue, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);
						TrackBarSaturation.Maximum = (int)ExtensionMethods.Remap(_saturationRange.MaxValue, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);

						if (Math.Abs(UserSaturation - float.MinValue) > float.Epsilon)
						{
							TrackBarSaturation.Value = (int)ExtensionMethods.Remap(UserSaturation, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);
							LabelSaturationValue.Text = UserSaturation.ToString("0.00");
						}
						else
						{
							TrackBarSaturation.Value = (int)ExtensionMethods.Remap(_procAmpControl.Saturation, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);
							LabelSaturationValue.Text = _procAmpControl.Saturation.ToString("0.00");
							UserSaturation = _procAmpControl.Saturation;
						}

						TrackBarSaturation.Enabled = true;
						TrackBarSaturation_ValueChanged(TrackBarSaturation, new EventArgs());

						LabelSaturationPlus.Enabled = true;
						LabelSaturationMinus.Enabled = true;
					}
				}

				// These buttons are enabled whenever the state read succeeds, even if no property
				// flag was set or every range query failed.
				ButtonRestoreDefaults.Enabled = true;
				ButtonSaveToFile.Enabled = true;
				ButtonLoadFromFile.Enabled = true;

				// Properties the device does not report keep float.MinValue here. The marker is
				// stored, and the next activation falls back to the device value again.
				_core.Config.SetValue("DeckLink", "Contrast0", UserContrast);
				_core.Config.SetValue("DeckLink", "Brightness0", UserBrightness);
				_core.Config.SetValue("DeckLink", "Hue0", UserHue);
				_core.Config.SetValue("DeckLink", "Saturation0", UserSaturation);
			}
			else
			{
				// On failure no control changes state, so the trackbars and file buttons keep the
				// enablement they already had.
				MessageBox.Show("Could not activate Proc Amp.");
			}
		}

		/// <summary>
		/// The designer hides this button and nothing in this class shows it, so activation
		/// normally arrives through OnLiveVideoStarted.
		/// </summary>
		private void ButtonActivateProcAmp_Click(object sender, EventArgs e)
		{
			ActivateProcAmp();
		}

		private void ButtonLoadFromFile_Click(object sender, EventArgs e)
		{
			// The filter limits the picker to .xml files. The file is expected to hold the
			// Settings layout that Save To File writes.
			var openFileDialog = new OpenFileDialog();
			openFileDialog.AddExtension = true;
			openFileDialog.Filter = "XML Files (*.xml)|*.xml";

			var dlResult = openFileDialog.ShowDialog(this);

			if (dlResult == DialogResult.OK)
			{
				// Descendants searches at any depth, so Settings may sit anywhere in the file. If
				// several Settings elements exist, FirstOrDefault takes the first matching child
				// across them in document order.
				var xSettings = from x in XDocument.Load(openFileDialog.FileName).Descendants("Settings") select x;

				// The element's Value is the text of the Value child written by Save To File,
				// parsed culture-invariant. If a file lacks any of the four elements,
				// FirstOrDefault returns null and the read throws NullReferenceException.
				var contrast = float.Parse(xSettings.Descendants("Contrast").FirstOrDefault().Value, CultureInfo.InvariantCulture);
				var brightness = float.Parse(xSettings.Descendants("Brightness").FirstOrDefault().Value, CultureInfo.InvariantCulture);
				var hue = float.Parse(xSettings.Descendants("Hue").FirstOrDefault().Value, CultureInfo.InvariantCulture);
				var saturation = float.Parse(xSettings.Descendants("Saturation").FirstOrDefault().Value, CultureInfo.InvariantCulture);

				// Each assignment raises ValueChanged, which applies the property to the device
				// and stores it for enabled trackbars. A file value outside the trackbar range
				// throws.
				TrackBarBrightness.Value = (int)ExtensionMethods.Remap(brightness, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);
				TrackBarContrast.Value = (int)ExtensionMethods.Remap(contrast, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);
				TrackBarHue.Value = (int)ExtensionMethods.Remap(hue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);
				TrackBarSaturation.Value = (int)ExtensionMethods.Remap(saturation, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);
			}
		}

		/// <summary>
		/// Writes a Settings root with Contrast, Brightness, Hue and Saturation children in that
		/// order, each wrapping one Value element, which is the shape Load From File reads.
		/// </summary>
		private void ButtonSaveToFile_Click(object sender, EventArgs e)
		{
			var saveFileDialog = new SaveFileDialog();
			saveFileDialog.AddExtension = true;
			saveFileDialog.Filter = "XML Files (*.xml)|*.xml";
			// ProcAmp.xml is only the suggested name, and the user may pick any path.
			saveFileDialog.FileName = "ProcAmp.xml";

			var dlResult = saveFileDialog.ShowDialog(this);

			if (dlResult == DialogResult.OK)
			{
				var xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

				var xSettings = new XElement("Settings");

				var xContrast = new XElement("Contrast");
				// XElement formats the float through XmlConvert, independent of culture, which
				// matches the InvariantCulture parse in Load From File.
				xContrast.Add(new XElement("Value", _procAmpControl.Contrast));
				xSettings.Add(xContrast);

				var xBrightness = new XElement("Brightness");
				xBrightness.Add(new XElement("Value", _procAmpControl.Brightness));
				xSettings.Add(xBrightness);

				var xHue = new XElement("Hue");
				xHue.Add(new XElement("Value", _procAmpControl.Hue));
				xSettings.Add(xHue);

				var xSaturation = new XElement("Saturation");
				xSaturation.Add(new XElement("Value", _procAmpControl.Saturation));
				xSettings.Add(xSaturation);

				xDocument.Add(xSettings);

				// Save creates the file, or replaces an existing file at that path.
				xDocument.Save(saveFileDialog.FileName);
			}
		}

		private void ButtonStartVideo_Click(object sender, EventArgs e)
		{
			if (!_core.ActiveGraphicsOutputs.Any())
			{
				return;
			}

			// A click while the first output is already in this display mode does nothing, so a
			// second Start does not restart capture.
			if (_core.ActiveGraphicsOutputs[0].DisplayMode != DisplayMode.LiveVideoDeckLink)
			{
				_core.ActiveGraphicsOutputs[0].ScheduleEnabled = false;

				// Subscribes only while no handler is attached, so repeated starts do not stack
				// this handler. Stop Video detaches it again.
				if (_core.ActiveGraphicsOutputs[0].OnLiveVideoStarted == null)
				{
					// If another handler is already attached, this one is not added, and
					// ActivateProcAmp will not run when video starts.
					_core.ActiveGraphicsOutputs[0].OnLiveVideoStarted += OnLiveVideoStarted;
				}

				// The combo index is passed as the input type, so the item order Composite,
				// Component, S-Video, SDI is what the output receives.
				_core.ActiveGraphicsOutputs[0].StartLiveVideoDeckLink(ComboBoxInput.SelectedIndex);
			}
		}

		/// <summary>
		/// Reached through the output's OnLiveVideoStarted delegate, so the proc amp state and
		/// ranges are read again for each start that raises it.
		/// </summary>
		private void OnLiveVideoStarted(object sender, EventArgs eventArgs)
		{
			ActivateProcAmp();
		}

		private void ButtonStopVideo_Click(object sender, EventArgs e)
		{
			if (!_core.ActiveGraphicsOutputs.Any())
			{
				return;
			}

			// Stop acts only in this display mode. Otherwise the controls stay as they are.
			if (_core.ActiveGraphicsOutputs[0].DisplayMode == DisplayMode.LiveVideoDeckLink)
			{
				// Detached so that the next Start Video attaches it again through the null check.
				_core.ActiveGraphicsOutputs[0].OnLiveVideoStarted -= OnLiveVideoStarted;

				_core.ActiveGraphicsOutputs[0].StopLiveVideoDeckLink();
				_core.ActiveGraphicsOutputs[0].ClearDisplay(null, null);

				// With the trackbars disabled, later value changes no longer reach config until
				// the next activation. The stored ranges stay as they were.
				TrackBarBrightness.Enabled = false;
				TrackBarContrast.Enabled = false;
				TrackBarHue.Enabled = false;
				TrackBarSaturation.Enabled = false;

				LabelBrightnessMinus.Enabled = false;
				LabelBrightnessPlus.Enabled = false;
				LabelContrastMinus.Enabled = false;
				LabelContrastPlus.Enabled = false;
				LabelHueMinus.Enabled = false;
				LabelHuePlus.Enabled = false;
				LabelSaturationMinus.Enabled = false;
				LabelSaturationPlus.Enabled = false;

				// The file and default buttons are disabled as well, so none of them can move a
				// trackbar until the next activation.
				ButtonRestoreDefaults.Enabled = false;
				ButtonLoadFromFile.Enabled = false;
				ButtonSaveToFile.Enabled = false;
			}
		}

		private void ComboBoxInput_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Without any active output there is nothing to switch, and the stored Input0 stays
			// unchanged.
			if (!_core.ActiveGraphicsOutputs.Any())
			{
				return;
			}

			// The input switches at once, whether or not live video is running, and the new index
			// is then stored as Input0.
			_core.ActiveGraphicsOutputs[0].SetLiveVideoDeckLinkInputType((sender as ComboBox).SelectedIndex);
			_core.Config.SetValue("DeckLink", "Input0", (sender as ComboBox).SelectedIndex);
		}

		private void LabelBrightnessMinus_Click(object sender, EventArgs e)
		{
			// The bound check avoids the ArgumentOutOfRangeException that setting Value past
			// Minimum would throw. The Plus handlers check Maximum the same way, and every
			// property repeats this.
			if (TrackBarBrightness.Value > TrackBarBrightness.Minimum)
			{
				TrackBarBrightness.Value -= 1;
			}
		}

		private void LabelBrightnessPlus_Click(object sender, EventArgs e)
		{
			if (TrackBarBrightness.Value < TrackBarBrightness.Maximum)
			{
				TrackBarBrightness.Value += 1;
			}
		}

		private void LabelContrastMinus_Click(object sender, EventArgs e)
		{
			if (TrackBarContrast.Value > TrackBarContrast.Minimum)
			{
				TrackBarContrast.Value -= 1;
			}
		}

		private void LabelContrastPlus_Click(object sender, EventArgs e)
		{
			if (TrackBarContrast.Value < TrackBarContrast.Maximum)
			{
				TrackBarContrast.Value += 1;
			}
		}

		private void LabelHueMinus_Click(object sender, EventArgs e)
		{
			if (TrackBarHue.Value > TrackBarHue.Minimum)
			{
				TrackBarHue.Value -= 1;
			}
		}

		private void LabelHuePlus_Click(object sender, EventArgs e)
		{
			if (TrackBarHue.Value < TrackBarHue.Maximum)
			{
				TrackBarHue.Value += 1;
			}
		}

		private void LabelSaturationMinus_Click(object sender, EventArgs e)
		{
			if (TrackBarSaturation.Value > TrackBarSaturation.Minimum)
			{
				TrackBarSaturation.Value -= 1;
			}
		}

		private void LabelSaturationPlus_Click(object sender, EventArgs e)
		{
			if (TrackBarSaturation.Value < TrackBarSaturation.Maximum)
			{
				TrackBarSaturation.Value += 1;
			}
		}

		private void TrackBarBrightness_ValueChanged(object sender, EventArgs e)
		{
			// _core is assigned only after InitializeComponent returns. This guard skips any
			// ValueChanged raised before that.
			if (_core != null)
			{
				// Only the Brightness flag is set, so SetProcAmpControl changes brightness alone
				// and leaves the other properties as they are. _procAmpControl gets the same value
				// so that Save To File writes what is applied.
				var procAmpControl = new VMR9ProcAmpControl();
				procAmpControl.dwSize = Marshal.SizeOf(procAmpControl);
				procAmpControl.dwFlags = VMR9ProcAmpControlFlags.Brightness;
				// Both lines compute the same remap from the integer position back into device
				// units, so the structure sent and the state kept for saving hold the same value.
				procAmpControl.Brightness = ExtensionMethods.Remap(TrackBarBrightness.Value, BrightnessMin, BrightnessMax, _brightnessRange.MinValue, _brightnessRange.MaxValue);
				_procAmpControl.Brightness = ExtensionMethods.Remap(TrackBarBrightness.Value, BrightnessMin, BrightnessMax, _brightnessRange.MinValue, _brightnessRange.MaxValue);

				UserBrightness = procAmpControl.Brightness;

				// Config is written only once ActivateProcAmp has enabled the trackbar. Changes
				// made while it is disabled still reach the device but leave the stored setting
				// untouched.
				if (TrackBarBrightness.Enabled)
				{
					_core.Config.SetValue("DeckLink", "Brightness0", UserBrightness);
				}

				// Index 0 is read without a count check, so this path needs at least one active
				// output.
				_core.ActiveGraphicsOutputs[0].SetProcAmpControl(ref procAmpControl);

				// The label shows the value rebuilt from the trackbar step, with two decimals, not
				// a value read back from the device.
				LabelBrightnessValue.Text = procAmpControl.Brightness.ToString("0.00");
			}
		}

		/// <summary>
		/// Same flow as brightness: only the Contrast flag is sent, _procAmpControl and
		/// UserContrast follow, and config is written only while the trackbar is enabled.
		/// </summary>
		private void TrackBarContrast_ValueChanged(object sender, EventArgs e)
		{
			if (_core != null)
			{
				var procAmpControl = new VMR9ProcAmpControl();
				procAmpControl.dwSize = Marshal.SizeOf(procAmpControl);
				procAmpControl.dwFlags = VMR9ProcAmpControlFlags.Contrast;
				procAmpControl.Contrast = ExtensionMethods.Remap(TrackBarContrast.Value, ContrastMin, ContrastMax, _contrastRange.MinValue, _contrastRange.MaxValue);
				_procAmpControl.Contrast = ExtensionMethods.Remap(TrackBarContrast.Value, ContrastMin, ContrastMax, _contrastRange.MinValue, _contrastRange.MaxValue);

				UserContrast = procAmpControl.Contrast;

				if (TrackBarContrast.Enabled)
				{
					_core.Config.SetValue("DeckLink", "Contrast0", UserContrast);
				}

				_core.ActiveGraphicsOutputs[0].SetProcAmpControl(ref procAmpControl);

				LabelContrastValue.Text = procAmpControl.Contrast.ToString("0.00");
			}
		}

		/// <summary>
		/// Same flow as brightness for hue. HueMax gives this trackbar the most steps of the four.
		/// </summary>
		private void TrackBarHue_ValueChanged(object sender, EventArgs e)
		{
			if (_core != null)
			{
				var procAmpControl = new VMR9ProcAmpControl();
				procAmpControl.dwSize = Marshal.SizeOf(procAmpControl);
				procAmpControl.dwFlags = VMR9ProcAmpControlFlags.Hue;
				procAmpControl.Hue = ExtensionMethods.Remap(TrackBarHue.Value, HueMin, HueMax, _hueRange.MinValue, _hueRange.MaxValue);
				_procAmpControl.Hue = ExtensionMethods.Remap(TrackBarHue.Value, HueMin, HueMax, _hueRange.MinValue, _hueRange.MaxValue);

				UserHue = procAmpControl.Hue;

				if (TrackBarHue.Enabled)
				{
					_core.Config.SetValue("DeckLink", "Hue0", UserHue);
				}

				_core.ActiveGraphicsOutputs[0].SetProcAmpControl(ref procAmpControl);

				LabelHueValue.Text = procAmpControl.Hue.ToString("0.00");
			}
		}

		/// <summary>
		/// Same flow as brightness for saturation, sent alone so that the other three properties
		/// are not sent again.
		/// </summary>
		private void TrackBarSaturation_ValueChanged(object sender, EventArgs e)
		{
			if (_core != null)
			{
				var procAmpControl = new VMR9ProcAmpControl();
				procAmpControl.dwSize = Marshal.SizeOf(procAmpControl);
				procAmpControl.dwFlags = VMR9ProcAmpControlFlags.Saturation;
				procAmpControl.Saturation = ExtensionMethods.Remap(TrackBarSaturation.Value, SaturationMin, SaturationMax, _saturationRange.MinValue, _saturationRange.MaxValue);
				_procAmpControl.Saturation = ExtensionMethods.Remap(TrackBarSaturation.Value, SaturationMin, SaturationMax, _saturationRange.MinValue, _saturationRange.MaxValue);

				UserSaturation = procAmpControl.Saturation;

				if (TrackBarSaturation.Enabled)
				{
					_core.Config.SetValue("DeckLink", "Saturation0", UserSaturation);
				}

				_core.ActiveGraphicsOutputs[0].SetProcAmpControl(ref procAmpControl);

				LabelSaturationValue.Text = procAmpControl.Saturation.ToString("0.00");
			}
		}

		/// <summary>
		/// Handler of Restore Defaults, wired in the designer. It takes each DefaultValue from the
		/// ranges that ActivateProcAmp read.
		/// </summary>
		private void button1_Click_1(object sender, EventArgs e)
		{
			// Each assignment raises ValueChanged, which applies the device default and stores it
			// for enabled trackbars. A trackbar already at its default raises nothing.
			TrackBarBrightness.Value = (int)ExtensionMethods.Remap(_brightnessRange.DefaultValue, _brightnessRange.MinValue, _brightnessRange.MaxValue, BrightnessMin, BrightnessMax);
			TrackBarContrast.Value = (int)ExtensionMethods.Remap(_contrastRange.DefaultValue, _contrastRange.MinValue, _contrastRange.MaxValue, ContrastMin, ContrastMax);
			TrackBarHue.Value = (int)ExtensionMethods.Remap(_hueRange.DefaultValue, _hueRange.MinValue, _hueRange.MaxValue, HueMin, HueMax);
			TrackBarSaturation.Value = (int)ExtensionMethods.Remap(_saturationRange.DefaultValue, _saturationRange.MinValue, _saturationRange.MaxValue, SaturationMin, SaturationMax);
		}

		/// <summary>
		/// The components container is released only on explicit disposal, and base.Dispose handles
		/// the child controls. HideOnClose is set in the designer, so closing the tab hides the
		/// form rather than disposing it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_LiveVideoDeckLink));
			this.ButtonStartVideo = new System.Windows.Forms.Button();
			this.ButtonStopVideo = new System.Windows.Forms.Button();
			this.GroupBoxProcAmp = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.ButtonActivateProcAmp = new System.Windows.Forms.Button();
			this.LabelSaturationPlus = new System.Windows.Forms.Label();
			this.LabelSaturationMinus = new System.Windows.Forms.Label();
			this.LabelHuePlus = new System.Windows.Forms.Label();
			this.LabelHueMinus = new System.Windows.Forms.Label();
			this.LabelBrightnessPlus = new System.Windows.Forms.Label();
			this.LabelBrightnessMinus = new System.Windows.Forms.Label();
			this.LabelContrastPlus = new System.Windows.Forms.Label();
			this.LabelContrastMinus = new System.Windows.Forms.Label();
			this.ButtonLoadFromFile = new System.Windows.Forms.Button();
			this.ButtonSaveToFile = new System.Windows.Forms.Button();
			this.ButtonRestoreDefaults = new System.Windows.Forms.Button();
			this.LabelSaturationMax = new System.Windows.Forms.Label();
			this.LabelSaturationMin = new System.Windows.Forms.Label();
			this.LabelSaturationValue = new System.Windows.Forms.Label();
			this.LabelSaturation = new System.Windows.Forms.Label();
			this.TrackBarSaturation = new System.Windows.Forms.TrackBar();
			this.LabelHueMax = new System.Windows.Forms.Label();
			this.LabelHueMin = new System.Windows.Forms.Label();
			this.LabelHueValue = new System.Windows.Forms.Label();
			this.LabelHue = new System.Windows.Forms.Label();
			this.TrackBarHue = new System.Windows.Forms.TrackBar();
			this.LabelBrightnessMax = new System.Windows.Forms.Label();
			this.LabelBrightnessMin = new System.Windows.Forms.Label();
			this.LabelBrightnessValue = new System.Windows.Forms.Label();
			this.LabelBrightness = new System.Windows.Forms.Label();
			this.TrackBarBrightness = new System.Windows.Forms.TrackBar();
			this.LabelContrastMax = new System.Windows.Forms.Label();
			this.LabelContrastMin = new System.Windows.Forms.Label();
			this.LabelContrastValue = new System.Windows.Forms.Label();
			this.LabelContrast = new System.Windows.Forms.Label();
			this.TrackBarContrast = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.ComboBoxInput = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.ComboBoxResolution = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.GroupBoxProcAmp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarSaturation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarHue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarBrightness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarContrast)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonStartVideo
			// 
			this.ButtonStartVideo.BackColor = System.Drawing.Color.LimeGreen;
			this.ButtonStartVideo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ButtonStartVideo.Location = new System.Drawing.Point(13, 13);
			this.ButtonStartVideo.Name = "ButtonStartVideo";
			this.ButtonStartVideo.Size = new System.Drawing.Size(106, 93);
			this.ButtonStartVideo.TabIndex = 0;
			this.ButtonStartVideo.Text = "Start Video";
			this.ButtonStartVideo.UseVisualStyleBackColor = false;
			this.ButtonStartVideo.Click += new System.EventHandler(this.ButtonStartVideo_Click);
			// 
			// ButtonStopVideo
			// 
			this.ButtonStopVideo.BackColor = System.Drawing.Color.IndianRed;
			this.ButtonStopVideo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ButtonStopVideo.Location = new System.Drawing.Point(125, 13);
			this.ButtonStopVideo.Name = "ButtonStopVideo";
			this.ButtonStopVideo.Size = new System.Drawing.Size(106, 93);
			this.ButtonStopVideo.TabIndex = 1;
			this.ButtonStopVideo.Text = "Stop Video";
			this.ButtonStopVideo.UseVisualStyleBackColor = false;
			this.ButtonStopVideo.Click += new System.EventHandler(this.ButtonStopVideo_Click);
			// 
			// GroupBoxProcAmp
			// 
			this.GroupBoxProcAmp.Controls.Add(this.label2);
			this.GroupBoxProcAmp.Controls.Add(this.ButtonActivateProcAmp);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturationPlus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturationMinus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHuePlus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHueMinus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightnessPlus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightnessMinus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrastPlus);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrastMinus);
			this.GroupBoxProcAmp.Controls.Add(this.ButtonLoadFromFile);
			this.GroupBoxProcAmp.Controls.Add(this.ButtonSaveToFile);
			this.GroupBoxProcAmp.Controls.Add(this.ButtonRestoreDefaults);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturationMax);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturationMin);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturationValue);
			this.GroupBoxProcAmp.Controls.Add(this.LabelSaturation);
			this.GroupBoxProcAmp.Controls.Add(this.TrackBarSaturation);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHueMax);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHueMin);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHueValue);
			this.GroupBoxProcAmp.Controls.Add(this.LabelHue);
			this.GroupBoxProcAmp.Controls.Add(this.TrackBarHue);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightnessMax);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightnessMin);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightnessValue);
			this.GroupBoxProcAmp.Controls.Add(this.LabelBrightness);
			this.GroupBoxProcAmp.Controls.Add(this.TrackBarBrightness);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrastMax);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrastMin);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrastValue);
			this.GroupBoxProcAmp.Controls.Add(this.LabelContrast);
			this.GroupBoxProcAmp.Controls.Add(this.TrackBarContrast);
			this.GroupBoxProcAmp.Location = new System.Drawing.Point(12, 122);
			this.GroupBoxProcAmp.Name = "GroupBoxProcAmp";
			this.GroupBoxProcAmp.Size = new System.Drawing.Size(459, 258);
			this.GroupBoxProcAmp.TabIndex = 2;
			this.GroupBoxProcAmp.TabStop = false;
			this.GroupBoxProcAmp.Text = "Proc Amp";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 239);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(359, 13);
			this.label2.TabIndex = 30;
			this.label2.Text = "Proc Amp Controls only affect the output video quality, not preview window";
			// 
			// ButtonActivateProcAmp
			// 
			this.ButtonActivateProcAmp.Location = new System.Drawing.Point(113, 19);
			this.ButtonActivateProcAmp.Name = "ButtonActivateProcAmp";
			this.ButtonActivateProcAmp.Size = new System.Drawing.Size(126, 23);
			this.ButtonActivateProcAmp.TabIndex = 29;
			this.ButtonActivateProcAmp.Text = "Activate ProcAmp";
			this.ButtonActivateProcAmp.UseVisualStyleBackColor = true;
			this.ButtonActivateProcAmp.Visible = false;
			this.ButtonActivateProcAmp.Click += new System.EventHandler(this.ButtonActivateProcAmp_Click);
			// 
			// LabelSaturationPlus
			// 
			this.LabelSaturationPlus.AutoSize = true;
			this.LabelSaturationPlus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelSaturationPlus.Enabled = false;
			this.LabelSaturationPlus.Location = new System.Drawing.Point(440, 147);
			this.LabelSaturationPlus.Name = "LabelSaturationPlus";
			this.LabelSaturationPlus.Size = new System.Drawing.Size(13, 13);
			this.LabelSaturationPlus.TabIndex = 28;
			this.LabelSaturationPlus.Text = "+";
			this.LabelSaturationPlus.Click += new System.EventHandler(this.LabelSaturationPlus_Click);
			// 
			// LabelSaturationMinus
			// 
			this.LabelSaturationMinus.AutoSize = true;
			this.LabelSaturationMinus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelSaturationMinus.Enabled = false;
			this.LabelSaturationMinus.Location = new System.Drawing.Point(243, 147);
			this.LabelSaturationMinus.Name = "LabelSaturationMinus";
			this.LabelSaturationMinus.Size = new System.Drawing.Size(10, 13);
			this.LabelSaturationMinus.TabIndex = 27;
			this.LabelSaturationMinus.Text = "-";
			this.LabelSaturationMinus.Click += new System.EventHandler(this.LabelSaturationMinus_Click);
			// 
			// LabelHuePlus
			// 
			this.LabelHuePlus.AutoSize = true;
			this.LabelHuePlus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelHuePlus.Enabled = false;
			this.LabelHuePlus.Location = new System.Drawing.Point(203, 147);
			this.LabelHuePlus.Name = "LabelHuePlus";
			this.LabelHuePlus.Size = new System.Drawing.Size(13, 13);
			this.LabelHuePlus.TabIndex = 26;
			this.LabelHuePlus.Text = "+";
			this.LabelHuePlus.Click += new System.EventHandler(this.LabelHuePlus_Click);
			// 
			// LabelHueMinus
			// 
			this.LabelHueMinus.AutoSize = true;
			this.LabelHueMinus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelHueMinus.Enabled = false;
			this.LabelHueMinus.Location = new System.Drawing.Point(6, 147);
			this.LabelHueMinus.Name = "LabelHueMinus";
			this.LabelHueMinus.Size = new System.Drawing.Size(10, 13);
			this.LabelHueMinus.TabIndex = 25;
			this.LabelHueMinus.Text = "-";
			this.LabelHueMinus.Click += new System.EventHandler(this.LabelHueMinus_Click);
			// 
			// LabelBrightnessPlus
			// 
			this.LabelBrightnessPlus.AutoSize = true;
			this.LabelBrightnessPlus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelBrightnessPlus.Enabled = false;
			this.LabelBrightnessPlus.Location = new System.Drawing.Point(440, 50);
			this.LabelBrightnessPlus.Name = "LabelBrightnessPlus";
			this.LabelBrightnessPlus.Size = new System.Drawing.Size(13, 13);
			this.LabelBrightnessPlus.TabIndex = 24;
			this.LabelBrightnessPlus.Text = "+";
			this.LabelBrightnessPlus.Click += new System.EventHandler(this.LabelBrightnessPlus_Click);
			// 
			// LabelBrightnessMinus
			// 
			this.LabelBrightnessMinus.AutoSize = true;
			this.LabelBrightnessMinus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelBrightnessMinus.Enabled = false;
			this.LabelBrightnessMinus.Location = new System.Drawing.Point(243, 50);
			this.LabelBrightnessMinus.Name = "LabelBrightnessMinus";
			this.LabelBrightnessMinus.Size = new System.Drawing.Size(10, 13);
			this.LabelBrightnessMinus.TabIndex = 23;
			this.LabelBrightnessMinus.Text = "-";
			this.LabelBrightnessMinus.Click += new System.EventHandler(this.LabelBrightnessMinus_Click);
			// 
			// LabelContrastPlus
			// 
			this.LabelContrastPlus.AutoSize = true;
			this.LabelContrastPlus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelContrastPlus.Enabled = false;
			this.LabelContrastPlus.Location = new System.Drawing.Point(203, 50);
			this.LabelContrastPlus.Name = "LabelContrastPlus";
			this.LabelContrastPlus.Size = new System.Drawing.Size(13, 13);
			this.LabelContrastPlus.TabIndex = 22;
			this.LabelContrastPlus.Text = "+";
			this.LabelContrastPlus.Click += new System.EventHandler(this.LabelContrastPlus_Click);
			// 
			// LabelContrastMinus
			// 
			this.LabelContrastMinus.AutoSize = true;
			this.LabelContrastMinus.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelContrastMinus.Enabled = false;
			this.LabelContrastMinus.Location = new System.Drawing.Point(6, 50);
			this.LabelContrastMinus.Name = "LabelContrastMinus";
			this.LabelContrastMinus.Size = new System.Drawing.Size(10, 13);
			this.LabelContrastMinus.TabIndex = 14;
			this.LabelContrastMinus.Text = "-";
			this.LabelContrastMinus.Click += new System.EventHandler(this.LabelContrastMinus_Click);
			// 
			// ButtonLoadFromFile
			// 
			this.ButtonLoadFromFile.Enabled = false;
			this.ButtonLoadFromFile.Location = new System.Drawing.Point(245, 19);
			this.ButtonLoadFromFile.Name = "ButtonLoadFromFile";
			this.ButtonLoadFromFile.Size = new System.Drawing.Size(101, 23);
			this.ButtonLoadFromFile.TabIndex = 21;
			this.ButtonLoadFromFile.Text = "Load From File";
			this.ButtonLoadFromFile.UseVisualStyleBackColor = true;
			this.ButtonLoadFromFile.Click += new System.EventHandler(this.ButtonLoadFromFile_Click);
			// 
			// ButtonSaveToFile
			// 
			this.ButtonSaveToFile.Enabled = false;
			this.ButtonSaveToFile.Location = new System.Drawing.Point(352, 19);
			this.ButtonSaveToFile.Name = "ButtonSaveToFile";
			this.ButtonSaveToFile.Size = new System.Drawing.Size(101, 23);
			this.ButtonSaveToFile.TabIndex = 20;
			this.ButtonSaveToFile.Text = "Save To File";
			this.ButtonSaveToFile.UseVisualStyleBackColor = true;
			this.ButtonSaveToFile.Click += new System.EventHandler(this.ButtonSaveToFile_Click);
			// 
			// ButtonRestoreDefaults
			// 
			this.ButtonRestoreDefaults.Enabled = false;
			this.ButtonRestoreDefaults.Location = new System.Drawing.Point(6, 19);
			this.ButtonRestoreDefaults.Name = "ButtonRestoreDefaults";
			this.ButtonRestoreDefaults.Size = new System.Drawing.Size(101, 23);
			this.ButtonRestoreDefaults.TabIndex = 3;
			this.ButtonRestoreDefaults.Text = "Restore Defaults";
			this.ButtonRestoreDefaults.UseVisualStyleBackColor = true;
			this.ButtonRestoreDefaults.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// LabelSaturationMax
			// 
			this.LabelSaturationMax.Location = new System.Drawing.Point(391, 211);
			this.LabelSaturationMax.Name = "LabelSaturationMax";
			this.LabelSaturationMax.Size = new System.Drawing.Size(62, 13);
			this.LabelSaturationMax.TabIndex = 19;
			this.LabelSaturationMax.Text = "2.00";
			this.LabelSaturationMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// LabelSaturationMin
			// 
			this.LabelSaturationMin.Location = new System.Drawing.Point(243, 211);
			this.LabelSaturationMin.Name = "LabelSaturationMin";
			this.LabelSaturationMin.Size = new System.Drawing.Size(51, 13);
			this.LabelSaturationMin.TabIndex = 18;
			this.LabelSaturationMin.Text = "0.00";
			// 
			// LabelSaturationValue
			// 
			this.LabelSaturationValue.AutoSize = true;
			this.LabelSaturationValue.Location = new System.Drawing.Point(350, 147);
			this.LabelSaturationValue.Name = "LabelSaturationValue";
			this.LabelSaturationValue.Size = new System.Drawing.Size(28, 13);
			this.LabelSaturationValue.TabIndex = 17;
			this.LabelSaturationValue.Text = "1.00";
			// 
			// LabelSaturation
			// 
			this.LabelSaturation.AutoSize = true;
			this.LabelSaturation.Location = new System.Drawing.Point(289, 147);
			this.LabelSaturation.Name = "LabelSaturation";
			this.LabelSaturation.Size = new System.Drawing.Size(55, 13);
			this.LabelSaturation.TabIndex = 16;
			this.LabelSaturation.Text = "Saturation";
			// 
			// TrackBarSaturation
			// 
			this.TrackBarSaturation.Enabled = false;
			this.TrackBarSaturation.LargeChange = 20;
			this.TrackBarSaturation.Location = new System.Drawing.Point(246, 163);
			this.TrackBarSaturation.Maximum = 1000;
			this.TrackBarSaturation.Name = "TrackBarSaturation";
			this.TrackBarSaturation.Size = new System.Drawing.Size(207, 45);
			this.TrackBarSaturation.TabIndex = 15;
			this.TrackBarSaturation.TickFrequency = 50;
			this.TrackBarSaturation.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.TrackBarSaturation.ValueChanged += new System.EventHandler(this.TrackBarSaturation_ValueChanged);
			// 
			// LabelHueMax
			// 
			this.LabelHueMax.Location = new System.Drawing.Point(164, 211);
			this.LabelHueMax.Name = "LabelHueMax";
			this.LabelHueMax.Size = new System.Drawing.Size(52, 13);
			this.LabelHueMax.TabIndex = 14;
			this.LabelHueMax.Text = "2.00";
			this.LabelHueMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// LabelHueMin
			// 
			this.LabelHueMin.Location = new System.Drawing.Point(6, 211);
			this.LabelHueMin.Name = "LabelHueMin";
			this.LabelHueMin.Size = new System.Drawing.Size(62, 13);
			this.LabelHueMin.TabIndex = 13;
			this.LabelHueMin.Text = "0.00";
			// 
			// LabelHueValue
			// 
			this.LabelHueValue.AutoSize = true;
			this.LabelHueValue.Location = new System.Drawing.Point(113, 147);
			this.LabelHueValue.Name = "LabelHueValue";
			this.LabelHueValue.Size = new System.Drawing.Size(28, 13);
			this.LabelHueValue.TabIndex = 12;
			this.LabelHueValue.Text = "1.00";
			// 
			// LabelHue
			// 
			this.LabelHue.AutoSize = true;
			this.LabelHue.Location = new System.Drawing.Point(80, 147);
			this.LabelHue.Name = "LabelHue";
			this.LabelHue.Size = new System.Drawing.Size(27, 13);
			this.LabelHue.TabIndex = 11;
			this.LabelHue.Text = "Hue";
			// 
			// TrackBarHue
			// 
			this.TrackBarHue.Enabled = false;
			this.TrackBarHue.LargeChange = 20;
			this.TrackBarHue.Location = new System.Drawing.Point(9, 163);
			this.TrackBarHue.Maximum = 1000;
			this.TrackBarHue.Name = "TrackBarHue";
			this.TrackBarHue.Size = new System.Drawing.Size(207, 45);
			this.TrackBarHue.TabIndex = 10;
			this.TrackBarHue.TickFrequency = 50;
			this.TrackBarHue.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.TrackBarHue.ValueChanged += new System.EventHandler(this.TrackBarHue_ValueChanged);
			// 
			// LabelBrightnessMax
			// 
			this.LabelBrightnessMax.Location = new System.Drawing.Point(388, 114);
			this.LabelBrightnessMax.Name = "LabelBrightnessMax";
			this.LabelBrightnessMax.Size = new System.Drawing.Size(65, 13);
			this.LabelBrightnessMax.TabIndex = 9;
			this.LabelBrightnessMax.Text = "2.00";
			this.LabelBrightnessMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// LabelBrightnessMin
			// 
			this.LabelBrightnessMin.Location = new System.Drawing.Point(243, 114);
			this.LabelBrightnessMin.Name = "LabelBrightnessMin";
			this.LabelBrightnessMin.Size = new System.Drawing.Size(73, 13);
			this.LabelBrightnessMin.TabIndex = 8;
			this.LabelBrightnessMin.Text = "0.00";
			// 
			// LabelBrightnessValue
			// 
			this.LabelBrightnessValue.AutoSize = true;
			this.LabelBrightnessValue.Location = new System.Drawing.Point(350, 50);
			this.LabelBrightnessValue.Name = "LabelBrightnessValue";
			this.LabelBrightnessValue.Size = new System.Drawing.Size(28, 13);
			this.LabelBrightnessValue.TabIndex = 7;
			this.LabelBrightnessValue.Text = "1.00";
			// 
			// LabelBrightness
			// 
			this.LabelBrightness.AutoSize = true;
			this.LabelBrightness.Location = new System.Drawing.Point(291, 50);
			this.LabelBrightness.Name = "LabelBrightness";
			this.LabelBrightness.Size = new System.Drawing.Size(56, 13);
			this.LabelBrightness.TabIndex = 6;
			this.LabelBrightness.Text = "Brightness";
			// 
			// TrackBarBrightness
			// 
			this.TrackBarBrightness.Enabled = false;
			this.TrackBarBrightness.LargeChange = 20;
			this.TrackBarBrightness.Location = new System.Drawing.Point(246, 66);
			this.TrackBarBrightness.Maximum = 1000;
			this.TrackBarBrightness.Name = "TrackBarBrightness";
			this.TrackBarBrightness.Size = new System.Drawing.Size(207, 45);
			this.TrackBarBrightness.TabIndex = 5;
			this.TrackBarBrightness.TickFrequency = 50;
			this.TrackBarBrightness.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.TrackBarBrightness.ValueChanged += new System.EventHandler(this.TrackBarBrightness_ValueChanged);
			// 
			// LabelContrastMax
			// 
			this.LabelContrastMax.Location = new System.Drawing.Point(142, 114);
			this.LabelContrastMax.Name = "LabelContrastMax";
			this.LabelContrastMax.Size = new System.Drawing.Size(74, 13);
			this.LabelContrastMax.TabIndex = 4;
			this.LabelContrastMax.Text = "2.00";
			this.LabelContrastMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// LabelContrastMin
			// 
			this.LabelContrastMin.Location = new System.Drawing.Point(6, 114);
			this.LabelContrastMin.Name = "LabelContrastMin";
			this.LabelContrastMin.Size = new System.Drawing.Size(62, 13);
			this.LabelContrastMin.TabIndex = 3;
			this.LabelContrastMin.Text = "0.00";
			// 
			// LabelContrastValue
			// 
			this.LabelContrastValue.AutoSize = true;
			this.LabelContrastValue.Location = new System.Drawing.Point(113, 50);
			this.LabelContrastValue.Name = "LabelContrastValue";
			this.LabelContrastValue.Size = new System.Drawing.Size(28, 13);
			this.LabelContrastValue.TabIndex = 2;
			this.LabelContrastValue.Text = "1.00";
			// 
			// LabelContrast
			// 
			this.LabelContrast.AutoSize = true;
			this.LabelContrast.Location = new System.Drawing.Point(64, 50);
			this.LabelContrast.Name = "LabelContrast";
			this.LabelContrast.Size = new System.Drawing.Size(46, 13);
			this.LabelContrast.TabIndex = 1;
			this.LabelContrast.Text = "Contrast";
			// 
			// TrackBarContrast
			// 
			this.TrackBarContrast.Enabled = false;
			this.TrackBarContrast.LargeChange = 20;
			this.TrackBarContrast.Location = new System.Drawing.Point(9, 66);
			this.TrackBarContrast.Maximum = 1000;
			this.TrackBarContrast.Name = "TrackBarContrast";
			this.TrackBarContrast.Size = new System.Drawing.Size(207, 45);
			this.TrackBarContrast.TabIndex = 0;
			this.TrackBarContrast.TickFrequency = 50;
			this.TrackBarContrast.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.TrackBarContrast.ValueChanged += new System.EventHandler(this.TrackBarContrast_ValueChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(308, 15);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(34, 13);
			this.label4.TabIndex = 11;
			this.label4.Text = "Input:";
			// 
			// ComboBoxInput
			// 
			this.ComboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxInput.FormattingEnabled = true;
			this.ComboBoxInput.Items.AddRange(new object[] {
            "Composite",
            "Component",
            "S-Video"});
			this.ComboBoxInput.Location = new System.Drawing.Point(349, 12);
			this.ComboBoxInput.Name = "ComboBoxInput";
			this.ComboBoxInput.Size = new System.Drawing.Size(122, 21);
			this.ComboBoxInput.TabIndex = 10;
			this.ComboBoxInput.SelectedIndexChanged += new System.EventHandler(this.ComboBoxInput_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(282, 42);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(60, 13);
			this.label5.TabIndex = 13;
			this.label5.Text = "Resolution:";
			this.label5.Visible = false;
			// 
			// ComboBoxResolution
			// 
			this.ComboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxResolution.FormattingEnabled = true;
			this.ComboBoxResolution.Items.AddRange(new object[] {
            "480",
            "720",
            "1080"});
			this.ComboBoxResolution.Location = new System.Drawing.Point(349, 39);
			this.ComboBoxResolution.Name = "ComboBoxResolution";
			this.ComboBoxResolution.Size = new System.Drawing.Size(122, 21);
			this.ComboBoxResolution.TabIndex = 12;
			this.ComboBoxResolution.Visible = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 391);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(272, 13);
			this.label1.TabIndex = 14;
			this.label1.Text = "Live Video is only available on the first Graphical Output.";
			// 
			// Form_LiveVideoDeckLink
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(483, 457);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.ComboBoxResolution);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.ComboBoxInput);
			this.Controls.Add(this.GroupBoxProcAmp);
			this.Controls.Add(this.ButtonStopVideo);
			this.Controls.Add(this.ButtonStartVideo);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form_LiveVideoDeckLink";
			this.Text = "Live Video";
			this.GroupBoxProcAmp.ResumeLayout(false);
			this.GroupBoxProcAmp.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarSaturation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarHue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarBrightness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TrackBarContrast)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
