namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    /// <summary>
    /// The last results list the console sent: its title and one row per result.
    /// </summary>
    internal class Form_Results : DockContent {
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly ListView _results = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public Form_Results() {
            Text = "Results";
            foreach (var column in new[] { "Rank", "Name", "Age", "Team", "Time" }) {
                _results.Columns.Add(column, column == "Name" ? 200 : 70);
            }

            Controls.Add(_results);
            Controls.Add(_title);
            SetResults();
        }

        /// <summary>
        /// Shows the list again; called from the decoder's thread when a list is complete.
        /// </summary>
        public void SetResults() {
            if (InvokeRequired) {
                BeginInvoke((MethodInvoker)SetResults);
                return;
            }

            var results = SwimmingResults.Results;
            _title.Text = results.Title;
            _results.BeginUpdate();
            _results.Items.Clear();
            for (int i = 0; i < results.Count; i++) {
                var result = results[i];
                _results.Items.Add(new ListViewItem(new[] { result.Rank, results.GetName(i), result.Age, result.Team, result.Time }));
            }

            _results.EndUpdate();
        }
    }
}
