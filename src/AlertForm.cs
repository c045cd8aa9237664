/*
 * A fixed-size dialog with no control box, holding a red trial line, a status line, a progress bar
 * and a Cancel button whose Click the caller hooks.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanmeLin
{
	// The export's progress window.
	public class AlertForm : Form
	{
		private Label lblTrial;
		private Label lblStatus;
		private ProgressBar progressBar;
		internal Button btnCancel;

		public AlertForm()
		{
			InitializeComponent();
		}

		public string trialMessage
		{
			get { return lblTrial.Text; }
			set { lblTrial.Text = value; }
		}

		public string prStatus
		{
			get { return lblStatus.Text; }
			set { lblStatus.Text = value; }
		}

		public int ProgressMaximumValue
		{
			get { return progressBar.Maximum; }
			set { progressBar.Maximum = value; }
		}

		/// <summary>
		/// Must lie within the bar's range, up to ProgressMaximumValue, or ProgressBar throws.
		/// </summary>
		public int ProgressValue
		{
			get { return progressBar.Value; }
			set { progressBar.Value = value; }
		}

		private void InitializeComponent()
		{
			lblTrial = new Label();
			lblStatus = new Label();
			progressBar = new ProgressBar();
			btnCancel = new Button();
			SuspendLayout();
			lblTrial.ForeColor = Color.Red;
			lblTrial.Location = new Point(12, 9);
			lblTrial.Size = new Size(410, 20);
			lblStatus.Location = new Point(12, 34);
			lblStatus.Size = new Size(410, 20);
			progressBar.Location = new Point(12, 60);
			progressBar.Size = new Size(410, 20);
			btnCancel.Location = new Point(347, 90);
			btnCancel.Size = new Size(75, 23);
			btnCancel.Text = "Cancel";
			ClientSize = new Size(434, 125);
			Controls.Add(lblTrial);
			Controls.Add(lblStatus);
			Controls.Add(progressBar);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Exporting";
			ResumeLayout(false);
		}
	}
}
