/*
 * xUnit tests of browsing: each starts the form on the sample mailbox through Helper and checks
 * the folder tree, a failed open and the preview page.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class BrowseTests
{
	[Fact]
	public void OpeningAMailboxFillsTheTreeAndFolderList()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			Assert.Equal(new[] { "Inbox", "Contacts", "Calendar", "Empty" }, form.folderTree.Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.Equal("Sub", form.folderTree.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
			// folderList is depth-first, so Inbox\Sub comes right after Inbox and before Contacts.
			Assert.Equal(new[] { "Inbox", "Inbox\\Sub", "Contacts", "Calendar", "Empty" }, form.folderList.Select(f => f.folderInfo.RetrieveFullPath()));
			Assert.True(form.folderTree.CheckBoxes);
		}
	}

	[Fact]
	public void OpeningAFileThatIsNoMailboxSaysSoAndKeepsTheWindow()
	{
		string notMailbox = Helper.NewDirectory() + "/notes.xml";
		File.WriteAllText(notMailbox, "<notes/>");
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			// A file that is no mailbox must raise a dialog starting with the tool's name, while
			// the four nodes already shown remain.
			Assert.StartsWith("Mailbox Converter Tool", Helper.DialogText(() => form.OpenMailbox(notMailbox)));
			Assert.Equal(4, form.folderTree.Nodes.Count);
		}
	}

	[Fact]
	public void SelectingAFolderAndAMailPreviewsEachKindOfBody()
	{
		using (LanmeLin.Form1 form = Helper.Start(Helper.SampleMailbox()))
		{
			// Setting SelectedNode raises AfterSelect, which fills the mail list.
			form.folderTree.SelectedNode = Helper.Node(form, "Inbox");
			Assert.Equal(new[] { "Html mail", "Rtf mail", "Plain mail" }, form.mailList.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal("Ann Lee", form.mailList.Items[0].SubItems[1].Text);
			string page = form.tempFolderPath + "preview.htm";

			// Each selection rewrites preview.htm. The three mails cover the HTML body, the RTF
			// body converted to HTML, and the plain body in pre.
			form.mailList.Items[0].Selected = true;
			string html = File.ReadAllText(page);
			Assert.Contains("<b>From:</b> Ann Lee &lt;ann@example.com&gt;", html);
			Assert.Contains("<b>To:</b> bob@example.com", html);
			Assert.Contains("<b>Subject:</b> Html mail", html);
			Assert.Contains("<p>Hi <b>there</b></p>", html);
			Assert.Contains("<!-- saved from url=(0014)about:internet -->", html);

			form.mailList.Items[1].Selected = true;
			html = File.ReadAllText(page);
			Assert.Contains("<b>Subject:</b> Rtf mail", html);
			Assert.Contains("<strong>bold</strong>", html);
			// The raw RTF must not reach the page.
			Assert.DoesNotContain("\\rtf1", html);

			form.mailList.Items[2].Selected = true;
			Assert.Contains("<pre>a &lt; b</pre>", File.ReadAllText(page));
		}
	}
}
