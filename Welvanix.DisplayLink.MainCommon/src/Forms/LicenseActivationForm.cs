/*
 * A dialog describes the current licence as the licensing service reports it: activation state,
 * organisation, expiry, trial days left, whether the base feature is licensed, and each licensed
 * feature's status. The state at construction is kept, and LicenseChanged compares the current
 * state with it after the dialog closes. With no service, the form says the product is not
 * licensed and disables Activate. Activate re-reads the service, logs, refreshes the text and
 * warns when the base feature is still unlicensed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanviTia.TenDukeClients.DesktopCommon.Enum;
using LanviTia.TenDukeClients.Services.Interfaces;
using Microsoft.Extensions.Logging;

namespace Welvanix.DisplayLink.MainCommon.Forms
{
	/// <summary>
	/// Shows the licence state that the licensing service reports and lets the user activate
	/// through that service. LicenseChanged tells the caller whether the state changed.
	/// </summary>
	public class LicenseActivationForm : Form
	{
		private readonly ILicensingService licensingService;
		private readonly ILogger logger;
		private readonly Label labelState = new Label { Location = new Point(12, 12), Size = new Size(396, 110) };
		private readonly ListBox listBoxFeatures = new ListBox { Location = new Point(12, 128), Size = new Size(396, 95) };
		private readonly Button buttonActivate = new Button { Text = "Activate", Location = new Point(244, 232) };
		private readonly Button buttonClose = new Button { Text = "Close", Location = new Point(328, 232), DialogResult = DialogResult.Cancel };
		/// <summary>
		/// Nullable, so a missing service records null.
		/// </summary>
		private readonly ActivationState? initialState;

		public LicenseActivationForm(ILicensingService licensingService, ILogger logger)
		{
			this.licensingService = licensingService;
			this.logger = logger;
			Text = "License Activation";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 268);
			CancelButton = buttonClose;
			buttonActivate.Click += ButtonActivate_Click;
			Controls.AddRange(new Control[] { labelState, listBoxFeatures, buttonActivate, buttonClose });
			initialState = licensingService?.ActivationState;
			ShowState();
		}

		/// <summary>True when the licence state differs from the one the form opened with.</summary>
		public bool LicenseChanged
		{
			// The lifted comparison treats null and null as equal, so with no service this is
			// always false.
			get { return licensingService?.ActivationState != initialState; }
		}

		private void ShowState()
		{
			if (licensingService == null)
			{
				labelState.Text = "No licensing service is available: the product is not licensed.";
				buttonActivate.Enabled = false;
				return;
			}
			string text = "Activation state: " + licensingService.ActivationState;
			if (!string.IsNullOrEmpty(licensingService.OrganizationName))
				text += "\r\nLicensed to: " + licensingService.OrganizationName;
			if (licensingService.BaseFeatureExpirationDate.HasValue)
				text += "\r\nExpires: " + licensingService.BaseFeatureExpirationDate.Value.ToString("d");
			if (licensingService.ActivationState == ActivationState.Trial)
				text += "\r\nTrial days remaining: " + licensingService.TrialPeriodDaysRemaining;
			text += licensingService.IsBaseFeatureLicensed() ? "\r\nThe product is licensed." : "\r\nThe product is not licensed. Choose Activate to activate it.";
			labelState.Text = text;
			listBoxFeatures.Items.Clear();
			// One line per feature, its key followed by its status type.
			listBoxFeatures.Items.AddRange(licensingService.LicensedFeatures.Select(kv => (object)(kv.Key + ": " + kv.Value.StatusType)).ToArray());
		}

		private void ButtonActivate_Click(object sender, EventArgs e)
		{
			// The base feature check is read once and used for both the log entry and the warning.
			bool licensed = licensingService.IsBaseFeatureLicensed();
			// The placeholders {0} and {1} take the activation state and the licensed flag, in
			// that order.
			logger?.LogInformation("Activation: {0}, licensed {1}", licensingService.ActivationState, licensed);
			ShowState();
			if (!licensed)
				MessageBox.Show(this, "The product could not be activated.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
