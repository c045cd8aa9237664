/*
 * Builds XML sample mailboxes in fresh temporary folders, starts the main form on them, and drives
 * exports and modal dialogs by pumping the Windows Forms message loop from the test thread. Tests
 * compose folders with Folder and Mail, save them through WriteMailbox, and open them with Start.
 * Export then ticks folders by tree-node text and waits for the progress form alertForm1 to be
 * disposed. Parallel runs are turned off because DialogText takes any open modal form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using LanmeLin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Helper
{
	/// <summary>
	/// content holds child message and folder elements, so folders can nest, as Sub does inside
	/// Inbox.
	/// </summary>
	internal static XElement Folder(string name, string containerClass, params object[] content) => new XElement("folder", new XAttribute("name", name), new XAttribute("class", containerClass), content);

	/// <summary>
	/// bodyKind names the body element (body, html or rtf); extra fields such as email, start or
	/// location follow the fixed sender, recipient and date elements.
	/// </summary>
	internal static XElement Mail(string subject, string bodyKind = "body", string body = "Hello", string messageClass = "IPM.Note", params object[] fields) =>
		new XElement("message", new XElement("class", messageClass), new XElement("subject", subject), new XElement("sender", "Ann Lee"), new XElement("senderAddress", "ann@example.com"),
			new XElement("to", "bob@example.com"), new XElement("date", "2026-01-02T10:00:00Z"), new XElement(bodyKind, body), fields);

	// Inbox (three mails, a subfolder Sub with one whose body has a line starting "From "), Contacts (a contact), Calendar (an appointment), Empty.
	internal static string SampleMailbox() => WriteMailbox(
		Folder("Inbox", "IPF.Note", Mail("Html mail", "html", "<p>Hi <b>there</b></p>"), Mail("Rtf mail", "rtf", @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Rtf \b bold\b0  text}"), Mail("Plain mail", "body", "a < b"),
			Folder("Sub", "IPF.Note", Mail("Sub mail", "body", "Hello\nFrom Sub"))),
		Folder("Contacts", "IPF.Contact", Mail("Cy Doe", "body", "", "IPM.Contact", new XElement("email", "cy@example.com"), new XElement("phone", "+1 555 0100"))),
		Folder("Calendar", "IPF.Appointment", Mail("Team meeting", "body", "Agenda", "IPM.Appointment", new XElement("start", "2026-01-05T09:00:00Z"), new XElement("end", "2026-01-05T10:00:00Z"), new XElement("location", "Room 1"))),
		Folder("Empty", "IPF.Note"));

	internal static string WriteMailbox(params XElement[] folders)
	{
		// Each mailbox gets its own directory; despite the .pst extension the file holds the XML
		// saved below.
		string path = NewDirectory() + "/mailbox.pst";
		new XDocument(new XElement("mailbox", folders)).Save(path);
		return path;
	}

	/// <summary>
	/// The GUID in N format, 32 hex digits without hyphens, keeps names unique; directories are
	/// left in place afterwards.
	/// </summary>
	internal static string NewDirectory() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "LanmeLin.Tests", Guid.NewGuid().ToString("N"))).FullName;

	internal static Form1 Start(string mailbox = null)
	{
		Form1 form = new Form1();
		form.Show();
		if (mailbox != null)
			form.OpenMailbox(mailbox);
		return form;
	}

	/// <summary>
	/// First throws InvalidOperationException when no folder has that text; with duplicate names
	/// the first match is used.
	/// </summary>
	internal static TreeNode Node(Form1 form, string name) => form.folderList.First(f => f.TreeNode.Text == name).TreeNode;

	// Checks the folders, exports them to the format as the Export menu item does, and waits for the end.
	internal static string Export(Form1 form, string format, params string[] folders)
	{
		foreach (string name in folders)
			Node(form, name).Checked = true;
		form.formatComboBox.SelectedItem = format;
		string output = NewDirectory();
		form.StartExport(output);
		WaitForExport(form);
		return output;
	}

	internal static void WaitForExport(Form1 form)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Pumping messages every 10 ms lets the UI thread run the export and close the alert form;
		// the loop gives up after one minute.
		while (!form.alertForm1.IsDisposed && watch.Elapsed < TimeSpan.FromMinutes(1))
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Assert.True(form.alertForm1.IsDisposed, "the export did not end");
	}

	// Runs the action, which opens a modal dialog; returns the dialog's texts and closes it.
	internal static string DialogText(Action open)
	{
		string text = null;
		// A Windows Forms timer ticks on the UI thread, and the modal loop that open() enters
		// keeps dispatching those ticks, so the handler can find and close the dialog.
		using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
		{
			timer.Tick += delegate
			{
				// Until the dialog appears, each 200 ms tick returns and the timer keeps running.
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (dialog == null)
					return;
				timer.Stop();
				// A dialog titled About with two labels yields the title followed by each label's
				// text on its own line.
				text = dialog.Text + "\n" + string.Join("\n", dialog.Controls.Cast<Control>().Select(c => c.Text));
				dialog.Close();
			};
			timer.Start();
			open();
		}
		// Still null if open() returned without any modal form showing.
		return text;
	}
}
