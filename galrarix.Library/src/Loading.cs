/*
 * Shows a small modal progress dialog while a caller-supplied delegate runs on a separate thread,
 * then hands back the delegate's result. Loading.Show builds a LoadingWindow, copies in the
 * delegate and captions, and blocks in ShowDialog. The window's Shown handler starts the worker
 * thread and a timer. Each tick animates the bar and closes the window once the thread has ended.
 * Show reads status and errorMessage from the window after the dialog returns, and a close that
 * comes before the timer sees the worker end is recorded as an abort.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace galrarix.Library
{
	public class Loading
	{

		/// <summary>
		/// Work to run while the dialog is up: its return value becomes Show's result, and failure
		/// text comes back through errorMessage.
		/// </summary>
		public delegate bool RunWhileDisplaying(out string errorMessage);

        private LoadingWindow loadingWindow;

        public bool Show(string titleCaption, string bottomCaption, bool topMost, RunWhileDisplaying runWhileDisplaying, out string errorMessage)
        {
            loadingWindow = new LoadingWindow();
            loadingWindow.runWhileDisplaying = runWhileDisplaying;
            loadingWindow.TopMost = topMost;
            loadingWindow.Text = titleCaption;
            loadingWindow.lbStage.Text = bottomCaption;

            // Blocks until the window closes, either from the timer once the worker ends or from
            // the user; the reads below depend on that.
            loadingWindow.ShowDialog();

            errorMessage = loadingWindow.errorMessage;

            return loadingWindow.status;
        }

    }

    public class LoadingWindow : Form
    {
        #region Fields
        public Loading.RunWhileDisplaying runWhileDisplaying;
        public bool status = false;
        public bool finished = false;

        Thread analysisThread;
        public string errorMessage = "";

        private System.ComponentModel.IContainer components;
        public Label lbStage;
        private System.Windows.Forms.Timer timer1;
        private ProgressBar progressBar1;
        /// <summary>
        /// Counts timer ticks; the fourth tick, about 1.3 s in at 333 ms, drops TopMost.
        /// </summary>
        private int tickCount = 0; 
        #endregion

        public LoadingWindow()
        {
            InitializeComponent();
        }

        #region Public Methods
        public object Shutdown()
        {
            Dispose(false);
            return null;
        }

        /// <summary>
        /// Sets the stage.
        /// </summary>
        /// <param name="text">Name of the stage.</param>
        public object SetStage(string text)
        {
            lbStage.Text = text;
            return null;
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="text">The title caption.</param>
        public object SetTitle(string text)
        {
            this.Text = text;
            return null;
        }
        #endregion


        private void LoadingWindow_Shown(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            TopMost = true;

            // With no delegate, neither timer nor thread starts, so the window stays open until
            // closed by hand and Show returns false with the abort message.
            if (runWhileDisplaying != null)
            {
                System.Windows.Forms.Application.DoEvents();
                timer1.Interval = 333;

                timer1.Enabled = true;
                analysisThread = new Thread(this.Execute);
                analysisThread.Start();

            }
        }

        public void Execute()
        {
              status = runWhileDisplaying(out errorMessage);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            tickCount++;
            if (tickCount > 3)
            {
                TopMost = false;
            }

            try
            {
                // Wraps the bar back to 0 at Maximum, so the increment below stays in range; with
                // the default Maximum of 100 the value cycles from 1 to 100.
                if ( progressBar1.Value >= progressBar1.Maximum)
                {
                    progressBar1.Value = 0;
                }
            }
            catch { }

            progressBar1.Value = progressBar1.Value + 1;

            if (analysisThread != null)
            {
                if (!analysisThread.IsAlive)
                {
                    timer1.Enabled = false;
                    finished = true;
                    Close();
                }
            }
        }

        private void LoadingWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the timer path sets finished, so any other close counts as an abort; an error
            // message already set by the delegate is kept.
            if (!finished)
            {
                timer1.Enabled = false;
                if (errorMessage.Length == 0)
                {
                    errorMessage = "Startup was aborted";
                }
            }
        }

        private void LoadingWindow_Load(object sender, EventArgs e)
        {
            try
            {
                Icon = Icons.GetIcon("JalraNex");
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbStage = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lbStage
            // 
            this.lbStage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbStage.AutoSize = true;
            this.lbStage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStage.ForeColor = System.Drawing.Color.DimGray;
            this.lbStage.Location = new System.Drawing.Point(10, 40);
            this.lbStage.Name = "lbStage";
            this.lbStage.Size = new System.Drawing.Size(69, 12);
            this.lbStage.TabIndex = 1;
            this.lbStage.Text = "Contoso Systems";
            this.lbStage.UseWaitCursor = true;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(273, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 2;
            this.progressBar1.UseWaitCursor = true;
            // 
            // LoadingWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 56);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lbStage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "LoadingWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalraNex";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoadingWindow_FormClosing);
            this.Load += new System.EventHandler(this.LoadingWindow_Load);
            this.Shown += new System.EventHandler(this.LoadingWindow_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
