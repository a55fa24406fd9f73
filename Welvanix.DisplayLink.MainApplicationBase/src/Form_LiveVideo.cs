/*
 * Shows up to four panels of live-video controls in a dockable document window, one panel for each
 * entry in the core's active graphics outputs. The constructor gets the shared core, titles each
 * panel with its output's name, and shows panels two to four only when that many outputs exist. A
 * panel's start button reads its checked input button and starts live video on that output. Its
 * stop button stops and clears the output, and its input buttons switch the live channel straight
 * away. Panel n always addresses ActiveGraphicsOutputs[n-1].
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.MainApplicationBase
{
  public partial class Form_LiveVideo : DockContent
  {
    /// <summary>
    /// Shared core set in the constructor; every handler reaches the outputs through it.
    /// </summary>
    Welvanix.DisplayLink.CentralCore.DisplayLinkCore core;
    /// <summary>
    /// Element i holds the input button whose Tag is "i"; the constructor fills all four arrays in
    /// that order.
    /// </summary>
    private readonly RadioButton[] _firstInputButtons=new RadioButton[4];
    private readonly RadioButton[] _secondInputButtons=new RadioButton[4];
    private readonly RadioButton[] _thirdInputButtons=new RadioButton[4];
    private readonly RadioButton[] _fourthInputButtons=new RadioButton[4];
    
    public Form_LiveVideo()
    {
		 
      InitializeComponent();
      // Runs after InitializeComponent because the panel setup below reads output names and counts
      // from the core.
      core = Welvanix.DisplayLink.CentralCore.DisplayLinkCore.GetDisplayLinkCore();
      _firstInputButtons[0] = RadioButtonFirst1;
      _firstInputButtons[1] = RadioButtonFirst2;
      _firstInputButtons[2] = RadioButtonFirst3;
      _firstInputButtons[3] = RadioButtonFirst4;

      _secondInputButtons[0] = RadioButtonSecond1;
      _secondInputButtons[1] = RadioButtonSecond2;
      _secondInputButtons[2] = RadioButtonSecond3;
      _secondInputButtons[3] = RadioButtonSecond4;

      _thirdInputButtons[0] = RadioButtonThird1;
      _thirdInputButtons[1] = RadioButtonThird2;
      _thirdInputButtons[2] = RadioButtonThird3;
      _thirdInputButtons[3] = RadioButtonThird4;

      _fourthInputButtons[0] = RadioButtonFourth1;
      _fourthInputButtons[1] = RadioButtonFourth2;
      _fourthInputButtons[2] = RadioButtonFourth3;
      _fourthInputButtons[3] = RadioButtonFourth4;

      // Index 0 is read with no count check, so at least one active output must exist; the first
      // panel is visible by default.
      GroupBoxFirstOutput.Text = core.ActiveGraphicsOutputs[0].Name;

      // Example: with three outputs Count is 3, so panels two and three are shown and the fourth
      // stays hidden.
      if (core.ActiveGraphicsOutputs.Count>1)
      {
        GroupBoxSecondOutput.Text = core.ActiveGraphicsOutputs[1].Name;
        GroupBoxSecondOutput.Visible = true;
      }

      if (core.ActiveGraphicsOutputs.Count>2)
      {
        GroupBoxThirdOutput.Text = core.ActiveGraphicsOutputs[2].Name;
        GroupBoxThirdOutput.Visible = true;
      }

      if (core.ActiveGraphicsOutputs.Count>3)
      {
        GroupBoxFourthOutput.Text = core.ActiveGraphicsOutputs[3].Name;
        GroupBoxFourthOutput.Visible = true;
      }
    }

    private void ButtonStartFirst_Click(object sender, EventArgs e)
    {
      // The first checked button found decides the input, tested in order 0, 1, 2.
      int inputNumber;

      if (RadioButtonFirst1.Checked)
      {
        inputNumber = 0;
      }
      else
      {
        if (RadioButtonFirst2.Checked)
        {
          inputNumber = 1;
        }
        else
        {
          if (RadioButtonFirst3.Checked)
          {
            inputNumber = 2;
          }
          else
          {
            // Reached when none of the first three is checked, so input 3 is the fallback.
            inputNumber = 3;
          }
        }
      }
      // Turns the output's schedule off before live video starts on the chosen input.
      core.ActiveGraphicsOutputs[0].ScheduleEnabled = false;
      core.ActiveGraphicsOutputs[0].StartLiveVideo(inputNumber);
    }

    private void ButtonStopFirst_Click(object sender, EventArgs e)
    {
      core.ActiveGraphicsOutputs[0].StopLiveVideo();
      // After stopping, the output's display is cleared; both arguments are passed as null.
      core.ActiveGraphicsOutputs[0].ClearDisplay(null, null);
    }

    /// <summary>
    /// Checked is not tested, so this runs both for the button being cleared and for the one being
    /// set, and each call passes its own sender's Tag.
    /// </summary>
    private void RadioButtonsFirst_CheckedChanged(object sender, EventArgs e)
    {
      // Tag must be a numeric string; the designer sets "0" to "3", so RadioButtonFirst3 with Tag
      // "2" selects channel 2 on output 0.
      int inputNumber = Convert.ToInt32((string)((RadioButton)sender).Tag);
      core.ActiveGraphicsOutputs[0].ChangeLiveVideoChannel(inputNumber);
    }

    private void ButtonStartSecond_Click(object sender, EventArgs e)
    {
      int inputNumber;

      if (RadioButtonSecond1.Checked)
      {
        inputNumber = 0;
      }
      else
      {
        if (RadioButtonSecond2.Checked)
        {
          inputNumber = 1;
        }
        else
        {
          if (RadioButtonSecond3.Checked)
          {
            inputNumber = 2;
          }
          else
          {
            inputNumber = 3;
          }
        }
      }
      // Same steps as the first panel, aimed at output index 1.
      core.ActiveGraphicsOutputs[1].ScheduleEnabled = false;
      core.ActiveGraphicsOutputs[1].StartLiveVideo(inputNumber);
    }

    private void ButtonStopSecond_Click(object sender, EventArgs e)
    {
      core.ActiveGraphicsOutputs[1].StopLiveVideo();
      core.ActiveGraphicsOutputs[1].ClearDisplay(null, null);
    }
	
    private void RadioButtonsSecond_CheckedChanged(object sender, EventArgs e)
    {
      int inputNumber = Convert.ToInt32((string)((RadioButton)sender).Tag);
      // Uses the sender's Tag the same way, on output index 1.
      core.ActiveGraphicsOutputs[1].ChangeLiveVideoChannel(inputNumber);	
    }

    private void ButtonStartThird_Click(object sender, EventArgs e)
    {
      int inputNumber;

      if (RadioButtonThird1.Checked)
      {
        inputNumber = 0;
      }
      else
      {
        if (RadioButtonThird2.Checked)
        {
          inputNumber = 1;
        }
        else
        {
          if (RadioButtonThird3.Checked)
          {
            inputNumber = 2;
          }
          else
          {
            inputNumber = 3;
          }
        }
      }
      core.ActiveGraphicsOutputs[2].ScheduleEnabled = false;
      // Same steps as the first panel, aimed at output index 2.
      core.ActiveGraphicsOutputs[2].StartLiveVideo(inputNumber);
    }

    private void ButtonStopThird_Click(object sender, EventArgs e)
    {
      core.ActiveGraphicsOutputs[2].StopLiveVideo();
      core.ActiveGraphicsOutputs[2].ClearDisplay(null, null);
    }
	
    private void RadioButtonThird1_CheckedChanged(object sender, EventArgs e)
    {
      int inputNumber = Convert.ToInt32((string)((RadioButton)sender).Tag);
      // Shared by all four third-panel buttons despite its name; it acts on output index 2.
      core.ActiveGraphicsOutputs[2].ChangeLiveVideoChannel(inputNumber);
    }

    private void ButtonStartFourth_Click(object sender, EventArgs e)
    {
      int inputNumber;

      if (RadioButtonFourth1.Checked)
      {
        inputNumber = 0;
      }
      else
      {
        if (RadioButtonFourth2.Checked)
        {
          inputNumber = 1;
        }
        else
        {
          if (RadioButtonFourth3.Checked)
          {
            inputNumber = 2;
          }
          else
          {
            inputNumber = 3;
          }
        }
      }
      core.ActiveGraphicsOutputs[3].ScheduleEnabled = false;
      // Same steps as the first panel, aimed at output index 3.
      core.ActiveGraphicsOutputs[3].StartLiveVideo(inputNumber);
    }

    private void ButtonStopFourth_Click(object sender, EventArgs e)
    {
      core.ActiveGraphicsOutputs[3].StopLiveVideo();
      core.ActiveGraphicsOutputs[3].ClearDisplay(null, null);
    }
	
    private void RadioButtonFourth1_CheckedChanged(object sender, EventArgs e)
    {
      int inputNumber = Convert.ToInt32((string)((RadioButton)sender).Tag);
      // Shared by all four fourth-panel buttons; it acts on output index 3.
      core.ActiveGraphicsOutputs[3].ChangeLiveVideoChannel(inputNumber);
    }
  }
}
