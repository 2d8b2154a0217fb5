/*
 * A modal dialog for typing a password twice with masked characters. Display prefills both boxes
 * with the current buffer, shows the dialog and, after OK, writes the first box back into buffer.
 * OK closes the dialog only when the two texts are equal. Cancel, Escape or closing the window
 * leaves buffer as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Grid
{
	/// <summary>
	/// Password entry of a property: the value is typed twice, masked; OK only when both agree.
	/// </summary>
	public class Password : Form
	{
		private TextBox txPassword;
		private TextBox txConfirm;
		private Button btOK;
		private Button btCancel;

		public Password()
		{
			this.txPassword = new TextBox();
			this.txConfirm = new TextBox();
			this.btOK = new Button();
			this.btCancel = new Button();
			Label lbPassword = new Label { Text = "Password", Location = new Point(8, 12), AutoSize = true };
			Label lbConfirm = new Label { Text = "Confirm", Location = new Point(8, 42), AutoSize = true };
			this.txPassword.UseSystemPasswordChar = true;
			this.txPassword.Location = new Point(96, 8);
			this.txPassword.Width = 220;
			this.txConfirm.UseSystemPasswordChar = true;
			this.txConfirm.Location = new Point(96, 38);
			this.txConfirm.Width = 220;
			this.btOK.Text = "OK";
			this.btOK.Location = new Point(160, 72);
			this.btOK.Click += new EventHandler(this.btOK_Click);
			this.btCancel.Text = "Cancel";
			this.btCancel.Location = new Point(240, 72);
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbPassword, this.txPassword, lbConfirm, this.txConfirm, this.btOK, this.btCancel });
			// Enter also runs btOK_Click, so the match check applies to it as well.
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(328, 106);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Returns false and leaves buffer untouched for any result other than OK.
		/// </summary>
		public bool Display(string title, ref string buffer)
		{
			this.Text = title;
			txPassword.Text = buffer;
			// With both boxes prefilled alike, pressing OK without typing passes the check and
			// keeps the current value.
			txConfirm.Text = buffer;
			if (ShowDialog() != DialogResult.OK) return false;
			buffer = txPassword.Text;
			return true;
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			// The comparison is exact and case-sensitive. On a mismatch the dialog stays open for
			// correction.
			if (txPassword.Text != txConfirm.Text)
			{
				MessageBox.Show("The passwords do not match.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// btOK has no DialogResult of its own, so OK is set only here, after the check passes;
			// Display tests for it.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
