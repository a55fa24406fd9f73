/*
 * Shows the static TeamScores lists in a docked window, one tab per list, in the fixed order
 * combined, men, women. The constructor builds the three tabs with a list view each and fills them
 * once. SetTeamScores reloads all three, moving itself onto the UI thread when it is called from
 * another thread.
 */
namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System.Globalization;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    /// <summary>
    /// The last team scores the console sent: combined, men's and women's, one tab each.
    /// </summary>
    internal class Form_TeamScores : DockContent {
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };

        public Form_TeamScores() {
            Text = "Team Scores";
            foreach (var name in new[] { "Combined", "Men", "Women" }) {
                var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
                foreach (var column in new[] { "Rank", "Team", "Abbreviation", "Score" }) {
                    list.Columns.Add(column, column == "Team" ? 200 : 80);
                }

                var page = new TabPage(name);
                page.Controls.Add(list);
                _tabs.TabPages.Add(page);
            }

            Controls.Add(_tabs);
            SetTeamScores();
        }

        /// <summary>
        /// Shows the lists again; called from the decoder's thread when a list is complete.
        /// </summary>
        public void SetTeamScores() {
            // BeginInvoke queues the call and returns at once, so the calling thread does not
            // wait. The lists are read when the UI thread runs it, so they show the scores current
            // at that moment.
            if (InvokeRequired) {
                BeginInvoke((MethodInvoker)SetTeamScores);
                return;
            }

            var scores = new[] { TeamScores.CombinedScores, TeamScores.MensScores, TeamScores.WomensScores };
            for (int i = 0; i < scores.Length; i++) {
                // Tab i matches scores[i] because the constructor adds the tabs in the same order.
                // The list view is the only control on each page, hence Controls[0].
                var page = _tabs.TabPages[i];
                var list = (ListView)page.Controls[0];
                // The tab title carries the event the list is scored through, such as "Men (thru
                // 12)".
                page.Text = $"{(i == 0 ? "Combined" : i == 1 ? "Men" : "Women")} (thru {scores[i].ScoreThru})";
                list.BeginUpdate();
                list.Items.Clear();
                foreach (var team in scores[i]) {
                    // The score is formatted in the current culture, so its decimal separator
                    // follows the user's settings.
                    list.Items.Add(new ListViewItem(new[] { team.Rank, team.Name, team.Abbreviation, team.Score.ToString(CultureInfo.CurrentCulture) }));
                }

                list.EndUpdate();
            }
        }
    }
}
