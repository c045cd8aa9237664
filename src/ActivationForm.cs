/*
 * Shows a fixed-size dialog with the product title, this machine's offline serial and the support
 * address to send it to. The Load handler reads pd, so the caller must set pd after construction
 * and before showing the form.
 */
using System.Drawing;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LanmeLin;

namespace Paravit
{
	// Request Online Activation: shows this machine's offline serial and where to send it.
	public class ActivationForm : Form
	{
		public Product pd;
		private Label lblProduct;
		private Label lblSerial;
		private Label lblSendTo;

		public ActivationForm()
		{
			InitializeComponent();
			Load += delegate
			{
				Text = "Request Online Activation";
				lblProduct.Text = pd.pd_title;
				lblSerial.Text = "Offline serial no: " + MachineSerial();
				lblSendTo.Text = "For registration please send this serial no to " + pd.pd_support;
			};
		}

		// The serial software_activation() checks a licence against: board and BIOS serial numbers, letters and digits only.
		public static string MachineSerial()
		{
			string serial = "";
			foreach (string wmiClass in new[] { "Win32_BaseBoard", "Win32_BIOS" })
			{
				foreach (ManagementBaseObject managementBaseObject in new ManagementObjectSearcher("SELECT * FROM " + wmiClass).Get())
					serial += managementBaseObject["SerialNumber"].ToString();
			}
			// The serial joins every serial number returned for the board and then for the BIOS,
			// strips everything but ASCII letters and digits, and lowercases the result. For
			// example, "AB-12" and "x 3" give "ab12x3".
			return Regex.Replace(serial, "[^a-zA-Z0-9]", "").ToLower();
		}

		private void InitializeComponent()
		{
			lblProduct = new Label { Location = new Point(12, 12), Size = new Size(460, 20), Font = new Font(Font, FontStyle.Bold) };
			lblSerial = new Label { Location = new Point(12, 40), Size = new Size(460, 20) };
			lblSendTo = new Label { Location = new Point(12, 68), Size = new Size(460, 20) };
			ClientSize = new Size(484, 100);
			Controls.AddRange(new Control[] { lblProduct, lblSerial, lblSendTo });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
		}
	}
}
