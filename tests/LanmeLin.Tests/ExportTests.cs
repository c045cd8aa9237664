/*
 * xUnit tests of exporting: Helper.Export returns a folder holding a finished export of the named
 * folders in one format. The tests read the files back with MimeKit, MsgKit or the form itself.
 * They cover PST pruning and naming, one file per item, MBOX, the EMLX layout, the 30-item trial
 * limit and Cancel.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using MimeKit;
using Xunit;

public class ExportTests
{
	[Fact]
	public void PstHoldsTheCheckedFoldersWithTheirSubfoldersAndDropsEmptyOnes()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			// With subfolders on, checking Inbox takes Inbox\Sub along.
			form.includeSubfoldersCheckBox.Checked = true;
			string output = Helper.Export(form, "PST", "Inbox", "Empty");
			// A second PST export into the same folder must become Mailbox (1).pst, not overwrite
			// the first.
			form.StartExport(output);
			Helper.WaitForExport(form);
			Assert.Equal(new[] { "Mailbox (1).pst", "Mailbox.pst" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
			string exported = Path.Combine(output, "Mailbox.pst");

			// Reopened, the export holds only Inbox and Inbox\Sub: Empty was checked but pruned.
			form.OpenMailbox(exported);
			Assert.Equal(new[] { "Inbox", "Inbox\\Sub" }, form.folderList.Select(f => f.folderInfo.RetrieveFullPath()));
			form.folderTree.SelectedNode = Helper.Node(form, "Inbox");
			Assert.Equal(new[] { "Html mail", "Rtf mail", "Plain mail" }, form.mailList.Items.Cast<ListViewItem>().Select(i => i.Text));
			form.folderTree.SelectedNode = Helper.Node(form, "Sub");
			Assert.Equal("Sub mail", form.mailList.Items.Cast<ListViewItem>().Single().Text);
		}
	}

	[Fact]
	public void MsgVcfAndIcsWriteAFilePerItem()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			string output = Helper.Export(form, "MSG", "Inbox");
			Assert.Equal(new[] { "Html mail.msg", "Plain mail.msg", "Rtf mail.msg" }, Directory.GetFiles(output + "/Inbox").Select(Path.GetFileName).OrderBy(n => n));
			string eml = output + "/back.eml";
			// Converting the .msg back to EML lets MimeKit check its subject and text body.
			MsgKit.Converter.ConvertMsgToEml(output + "/Inbox/Plain mail.msg", eml);
			MimeMessage message = MimeMessage.Load(eml);
			Assert.Equal("Plain mail", message.Subject);
			Assert.Equal("a < b", message.TextBody.Trim());

			// The vCard file is named after the contact.
			string vcf = File.ReadAllText(Helper.Export(form, "VCF", "Contacts", "Inbox") + "/Contacts/Cy Doe.vcf");
			Assert.Contains("BEGIN:VCARD\r\nVERSION:3.0\r\n", vcf);
			Assert.Contains("FN:Cy Doe\r\n", vcf);
			Assert.Contains("EMAIL;TYPE=INTERNET:cy@example.com\r\n", vcf);
			Assert.Contains("TEL:+1 555 0100\r\n", vcf);

			output = Helper.Export(form, "ICS", "Calendar", "Inbox");
			// Mail in Inbox gives no .ics; only the appointment does, with its times in UTC.
			Assert.Empty(Directory.GetFiles(output + "/Inbox"));
			string ics = File.ReadAllText(output + "/Calendar/Team meeting.ics");
			Assert.Contains("BEGIN:VEVENT\r\n", ics);
			Assert.Contains("DTSTART:20260105T090000Z\r\nDTEND:20260105T100000Z\r\nSUMMARY:Team meeting\r\nLOCATION:Room 1\r\nDESCRIPTION:Agenda\r\n", ics);
		}
	}

	[Fact]
	public void EmlWritesMailsAndLeavesContactsOut()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			string output = Helper.Export(form, "EML", "Inbox", "Contacts");
			MimeMessage message = MimeMessage.Load(output + "/Inbox/Html mail.eml");
			Assert.Equal("Html mail", message.Subject);
			Assert.Equal("\"Ann Lee\" <ann@example.com>", message.From.ToString());
			Assert.Equal("<p>Hi <b>there</b></p>", message.HtmlBody.Trim());
			Assert.Contains("<strong>bold</strong>", MimeMessage.Load(output + "/Inbox/Rtf mail.eml").HtmlBody);
			// EML export leaves the Contacts directory created but empty; GetFiles would throw if
			// it were missing.
			Assert.Empty(Directory.GetFiles(output + "/Contacts"));
		}
	}

	[Fact]
	public void MailsWithTheSameOrNoSubjectEachGetAFile()
	{
		// Without a subject element the stub's Subject is null, and every format must still turn
		// this mail into a file.
		XElement noSubject = Helper.Mail("");
		noSubject.Element("subject").Remove();
		using (LanmeLin.Form1 form = Helper.Start(Helper.WriteMailbox(Helper.Folder("Inbox", "IPF.Note", Helper.Mail("Same", "body", "first"), Helper.Mail("Same", "body", "second"), noSubject))))
		{
			// Duplicate and missing subjects must still give three files per format, none
			// overwriting another.
			foreach (string format in new[] { "MSG", "EML", "EMLX", "HTML" })
				Assert.Equal(3, Directory.GetFiles(Helper.Export(form, format, "Inbox") + "/Inbox").Length);
			string mbox = File.ReadAllText(Helper.Export(form, "MBOX", "Inbox") + "/Inbox/Inbox.mbox");
			// MBOX writes all three mails into one Inbox.mbox, with one "From - " separator line
			// each.
			Assert.Equal(3, mbox.Split('\n').Count(line => line.StartsWith("From - ")));
		}
	}

	[Fact]
	public void MboxWritesOneFilePerMailFolder()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			string output = Helper.Export(form, "EML", "Inbox", "Sub", "Contacts");
			// MBOX is exported over the EML output, so the .eml files stay beside the new .mbox.
			form.formatComboBox.SelectedItem = "MBOX";
			form.StartExport(output);
			Helper.WaitForExport(form);
			string mbox = File.ReadAllText(output + "/Inbox/Inbox.mbox");
			Assert.Equal(3, mbox.Split('\n').Count(line => line.StartsWith("From - ")));
			Assert.Contains("Subject: Plain mail", mbox);
			Assert.Equal(3, Directory.GetFiles(output + "/Inbox", "*.eml").Length);
			// Each mail folder gets its own mbox in its own directory, and Contacts gets none.
			Assert.Equal(new[] { "Sub.mbox" }, Directory.GetFiles(output + "/Inbox/Sub", "*.mbox").Select(Path.GetFileName));
			Assert.Single(File.ReadAllLines(output + "/Inbox/Sub/Sub.mbox"), line => line.StartsWith("From "));
			// A body line beginning with "From " is quoted as ">From ", so Sub.mbox keeps a single
			// separator.
			Assert.Contains(">From Sub", File.ReadAllText(output + "/Inbox/Sub/Sub.mbox"));
			Assert.Empty(Directory.GetFiles(output + "/Contacts"));
		}
	}

	[Fact]
	public void EmlxStartsWithTheByteCountOfTheMessage()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			byte[] emlx = File.ReadAllBytes(Helper.Export(form, "EMLX", "Inbox") + "/Inbox/Plain mail.emlx");
			int newline = System.Array.IndexOf(emlx, (byte)'\n');
			// The first line is the message's byte count. Exactly that many bytes after it parse
			// as the message, and the property list follows.
			int count = int.Parse(System.Text.Encoding.ASCII.GetString(emlx, 0, newline));
			MimeMessage message = MimeMessage.Load(new MemoryStream(emlx, newline + 1, count));
			Assert.Equal("Plain mail", message.Subject);
			Assert.StartsWith("<?xml", System.Text.Encoding.ASCII.GetString(emlx, newline + 1 + count, emlx.Length - newline - 1 - count));
		}
	}

	[Fact]
	public void HtmlWritesHeadersAndBodyAndTheWindowStillBrowses()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			string html = File.ReadAllText(Helper.Export(form, "HTML", "Inbox") + "/Inbox/Html mail.html");
			Assert.Contains("From: Ann Lee &lt;ann@example.com&gt;<br/>To: bob@example.com<br/>Subject: Html mail", html);
			Assert.Contains("<p>Hi <b>there</b></p>", html);

			form.folderTree.SelectedNode = Helper.Node(form, "Inbox");
			form.mailList.Items[2].Selected = true;
			// An HTML export must not disturb the preview, which still renders the plain mail.
			Assert.Contains("<pre>a &lt; b</pre>", File.ReadAllText(form.tempFolderPath + "preview.htm"));
		}
	}

	[Fact]
	public void TrialExportsTheFirst30ItemsOfAFolder()
	{
		string mailbox = Helper.WriteMailbox(Helper.Folder("Big", "IPF.Note", Enumerable.Range(1, 31).Select(i => Helper.Mail("Mail " + i))));
		using (LanmeLin.Form1 form = Helper.Start(mailbox))
		{
			// There are 31 mails but only 30 files. The trial stops before Mail 31, sets the
			// alert's trial message from the string table and writes finished.htm to the temp
			// folder.
			string[] files = Directory.GetFiles(Helper.Export(form, "EML", "Big") + "/Big");
			Assert.Equal(30, files.Length);
			Assert.DoesNotContain(files, f => f.EndsWith("Mail 31.eml"));
			Assert.Equal(StringDecoder.StringTable.Get(30486), form.alertForm1.trialMessage);
			Assert.Contains("finished", File.ReadAllText(form.tempFolderPath + "finished.htm"));
		}
	}

	[Fact]
	public void CancelStopsTheExport()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			Helper.Node(form, "Inbox").Checked = true;
			form.formatComboBox.SelectedItem = "EML";
			string output = Helper.NewDirectory();
			form.StartExport(output);
			// Cancel is clicked right after the start; the Inbox directory must exist yet hold no
			// file.
			form.alertForm1.btnCancel.PerformClick();
			Helper.WaitForExport(form);
			Assert.Empty(Directory.GetFiles(output + "/Inbox"));
		}
	}
}
