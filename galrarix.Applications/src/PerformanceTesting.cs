using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace galrarix.Applications
{
    /// <summary>
    /// The performance tester window (/testperformance): runs a table query of a product a number of times
    /// through the gateway and lists the time and rows of each run and the average.
    /// </summary>
    public class PerformanceTesting : Form
    {
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private TextBox _product = new TextBox();
        private TextBox _table = new TextBox();
        private NumericUpDown _runs = new NumericUpDown();
        private ListBox _results = new ListBox();

        public PerformanceTesting(galrarix.Gateway.Main gateway, Guid userSessionID)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            Text = "Performance Testing";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(520, 360);
            FlowLayoutPanel top = new FlowLayoutPanel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            top.Controls.Add(new Label() { Text = "Product", AutoSize = true });
            top.Controls.Add(_product);
            top.Controls.Add(new Label() { Text = "Table", AutoSize = true });
            top.Controls.Add(_table);
            _runs.Minimum = 1;
            _runs.Maximum = 1000;
            _runs.Value = 5;
            _runs.Width = 60;
            top.Controls.Add(_runs);
            Button run = new Button() { Text = "Run" };
            run.Click += (s, e) => Run();
            top.Controls.Add(run);
            _results.Dock = DockStyle.Fill;
            Controls.Add(_results);
            Controls.Add(top);
        }

        private void Run()
        {
            _results.Items.Clear();
            long total = 0;
            int runs = (int)_runs.Value;
            for (int i = 1; i <= runs; i++)
            {
                galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, _product.Text.Trim(), _table.Text.Trim());
                galrarix.Query.Data.Results results;
                Stopwatch watch = Stopwatch.StartNew();
                bool ok = _gateway.query.Execute(_userSessionID, queryItem, out results);
                watch.Stop();
                total += watch.ElapsedMilliseconds;
                int rows = (ok && results != null && results.row != null) ? results.row.items.Count : 0;
                _results.Items.Add("Run " + i + ": " + watch.ElapsedMilliseconds + " ms, " + (ok ? rows + " rows" : "failed"));
                Application.DoEvents();
            }
            _results.Items.Add("Average: " + (total / runs) + " ms");
        }
    }
}
