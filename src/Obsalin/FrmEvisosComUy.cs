/*
 * The working form: search input, a grid of the collected leads, the run's log and its counters.
 * It keeps one AppSession for the account it was made for.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    public class FrmEvisosComUy : Form
    {
        public AppSession Session { get; }
        public readonly TextBox TxtKeyword = new TextBox();
        public readonly TextBox TxtCategory = new TextBox();
        public readonly NumericUpDown NumLimit = new NumericUpDown { Maximum = int.MaxValue };
        public readonly Button BtnSettings = new Button { Text = "Settings" };
        public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true };
        public readonly ListBox LstLogs = new ListBox { Dock = DockStyle.Bottom };
        public readonly Label LblStatus = new Label { Dock = DockStyle.Bottom };

        public FrmEvisosComUy(Account account, dynamic frmMenu)
        {
            Session = new AppSession(account.Code, account.Name, new AppSettings());
            NumLimit.Value = Session.TargetLimit;
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] {
                new Label { Text = "Keyword", AutoSize = true }, TxtKeyword,
                new Label { Text = "Category", AutoSize = true }, TxtCategory,
                new Label { Text = "Limit", AutoSize = true }, NumLimit, BtnSettings });
            Controls.AddRange(new Control[] { Grid, LstLogs, LblStatus, top });
            BtnSettings.Click += (s, e) =>
            {
                using (var dlg = new FrmEvisosComUySetting(Session.Cfg))
                    if (dlg.ShowDialog() == DialogResult.OK)
                        Session.Cfg = dlg.Cfg;
            };
            ShowData();
        }

        public void Start()
        {
        }

        public void ResetCount()
        {
            Session.JmlInsert = Session.JmlUpdate = Session.JmlIgnored = 0;
            ShowData();
        }

        void ShowData()
        {
            Grid.DataSource = null;
            Grid.DataSource = Session.Results;
            LblStatus.Text = Session.LastProcess + "  Insert: " + Session.JmlInsert + "  Update: " + Session.JmlUpdate + "  Ignored: " + Session.JmlIgnored;
        }
    }
}
