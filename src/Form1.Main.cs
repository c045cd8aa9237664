/*
 * Opens a PST mailbox and mirrors its folders in folderTree, with folderList pairing each node
 * with its FolderInfo. It then lists the selected folder's messages and previews one as an HTML
 * page in tempFolderPath. StartExport shows an AlertForm and runs ExportSelectedFolders on a
 * BackgroundWorker. The PST helpers share exportStore: CreateExportStore comes first, FolderInPST
 * or CreateFolders next, and CloseExportStore last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Paravit;

namespace LanmeLin
{
	public partial class Form1
	{
		internal string mailboxPath;
		internal PersonalStorage loadedPstFile;
		/// <summary>
		/// Filled depth-first, a parent before its subfolders (Inbox, Inbox\Sub, Contacts), and
		/// rebuilt on each successful open.
		/// </summary>
		internal List<clsFolderList> folderList = new List<clsFolderList>();
		internal string selectedFormat;
		internal string outputPath;
		internal bool includeSubfolders;
		/// <summary>
		/// Set by the Cancel button on the UI thread and read by the export worker; volatile makes
		/// the write visible there.
		/// </summary>
		internal volatile bool cancelRequested;
		internal BackgroundWorker exportWorker;
		internal AlertForm alertForm1;
		internal string licenseStatus;
		/// <summary>
		/// Ends with a separator, so file names are appended by plain concatenation.
		/// </summary>
		internal string tempFolderPath = Path.Combine(Path.GetTempPath(), "LanmeLin") + Path.DirectorySeparatorChar;
		internal Product product = new Product();
		internal Lisense license = new Lisense();
		private string licenseFileText;
		private string downloadQuery = ConfigurationManager.AppSettings["downloadQuery"];
		private FolderInfo exportFolder;
		private PersonalStorage exportStore;

		public Form1()
		{
			InitializeComponent();
			Directory.CreateDirectory(tempFolderPath);
			licenseStatus = software_activation() ? StringDecoder.StringTable.Get(24994) : StringDecoder.StringTable.Get(18260);
			Text = product.pd_title;
		}

		private void OnOpenClick(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenMailbox(dialog.FileName);
			}
		}

		/// <summary>
		/// loadedPstFile is assigned only if FromFile succeeds. A failure returns before anything
		/// is cleared, so the mailbox already open and its tree stay as they were.
		/// </summary>
		internal void OpenMailbox(string path)
		{
			try
			{
				loadedPstFile = PersonalStorage.FromFile(path);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, product.pd_title);
				return;
			}
			mailboxPath = path;
			folderTree.Nodes.Clear();
			folderList.Clear();
			mailList.SetObjects(new object[0]);
			AddFolderNodes(loadedPstFile.RootFolder, folderTree.Nodes);
			folderTree.ExpandAll();
		}

		/// <summary>
		/// The root itself gets no node; recursing into node.Nodes makes the tree mirror the folder
		/// hierarchy.
		/// </summary>
		private void AddFolderNodes(FolderInfo parent, TreeNodeCollection nodes)
		{
			foreach (FolderInfo folder in parent.GetSubFolders())
			{
				TreeNode node = nodes.Add(folder.DisplayName);
				folderList.Add(new clsFolderList { TreeNode = node, folderInfo = folder });
				AddFolderNodes(folder, node.Nodes);
			}
		}

		private void OnFolderSelected(object sender, TreeViewEventArgs e)
		{
			// AddFolderNodes recorded every node, so First finds this one by reference. Each
			// message is extracted in full for its subject, sender and date, and its MessageInfo
			// is kept for the preview.
			mailList.SetObjects(folderList.First(f => f.TreeNode == e.Node).folderInfo.GetContents().Select(info => new ExMailHeaderClass(loadedPstFile.ExtractMessage(info), info)).ToList());
		}

		private void ShowMailPreview(ExMailHeaderClass mailHeader)
		{
			MapiMessage message = loadedPstFile.ExtractMessage(mailHeader.messageInfo);
			string body;
			// The HTML body is used as is, else the RTF body through RtfToHtml, else the plain
			// text HTML-encoded in pre, so "a < b" becomes <pre>a &lt; b</pre>.
			if (!string.IsNullOrEmpty(message.BodyHtml))
				body = message.BodyHtml;
			else if (!string.IsNullOrEmpty(message.BodyRtf))
				body = RtfToHtml(message.BodyRtf);
			else
				body = "<pre>" + WebUtility.HtmlEncode(message.Body) + "</pre>";
			string page = tempFolderPath + "preview.htm";
			// Headers are HTML-encoded but the body goes in raw. The saved-from-url comment makes
			// the WebBrowser treat the local page as Internet zone, and the fixed file name means
			// each preview overwrites the last.
			File.WriteAllText(page, "<!doctype html><!-- saved from url=(0014)about:internet -->\r\n<html><head><meta charset='utf-8'></head><body><p><b>From:</b> " + WebUtility.HtmlEncode(message.SenderName + " <" + message.SenderEmailAddress + ">") + "<br/><b>To:</b> " + WebUtility.HtmlEncode(message.DisplayTo) + "<br/><b>Subject:</b> " + WebUtility.HtmlEncode(message.Subject) + "<br/><b>Date:</b> " + message.DeliveryTime + "</p><hr/>" + body + "</body></html>", Encoding.UTF8);
			previewBrowser.Url = new Uri(page);
		}

		private void OnExportClick(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					StartExport(dialog.SelectedPath);
			}
		}

		internal void StartExport(string path)
		{
			outputPath = path;
			// Read on the UI thread; the worker uses the captured outputPath and selectedFormat.
			selectedFormat = formatComboBox.Text;
			cancelRequested = false;
			alertForm1 = new AlertForm();
			alertForm1.btnCancel.Click += delegate { cancelRequested = true; };
			alertForm1.Show(this);
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += ExportSelectedFolders;
			// RunWorkerCompleted runs on the UI thread that started the worker, where closing the
			// form is allowed.
			worker.RunWorkerCompleted += delegate { alertForm1.Close(); };
			worker.RunWorkerAsync();
		}

		private void OnAboutClick(object sender, EventArgs e)
		{
			using (App.About.AboutForm about = new App.About.AboutForm())
			{
				about.SetProduct(product);
				about.SetLicense(license);
				about.SetRegistrationKey(license.serial_no);
				about.ShowDialog(this);
			}
		}

		// A new .pst in the output folder, not overwriting one there.
		private string getPSTPath(string folder)
		{
			// If Mailbox.pst exists the result is Mailbox (1).pst, then Mailbox (2).pst.
			return UniquePath(Path.Combine(folder, "Mailbox.pst"));
		}

		// The path, or while a file is there, the path with " (n)" before its extension.
		private static string UniquePath(string path)
		{
			string first = path;
			// Each candidate is built from the first path, so suffixes don't stack: a (2).pst
			// follows a (1).pst. A free path returns unchanged.
			for (int i = 1; File.Exists(path); i++)
				path = Path.Combine(Path.GetDirectoryName(first), Path.GetFileNameWithoutExtension(first) + " (" + i + ")" + Path.GetExtension(first));
			return path;
		}

		// Creates the export's store; with subfolders, also checks each folder under a checked one.
		private void CreateExportStore(string path, bool subfolders)
		{
			exportStore = PersonalStorage.Create(path, FileFormatVersion.Unicode);
			if (subfolders)
			{
				// Tree nodes belong to the UI thread, so the walk runs there through Invoke, which
				// blocks until it ends. A node becomes checked if any ancestor is; |= never
				// unchecks, so a checked Inbox also checks Inbox\Sub.
				folderTree.Invoke((MethodInvoker)delegate
				{
					foreach (clsFolderList folderItem in folderList)
					{
						for (TreeNode node = folderItem.TreeNode.Parent; node != null; node = node.Parent)
							folderItem.TreeNode.Checked |= node.Checked;
					}
				});
			}
		}

		private void createFolderInPST(string fullPath, string containerClass)
		{
			FolderInPST(fullPath, containerClass);
		}

		private void CreateFolders(string fullPath)
		{
			// Missing folders get no container class; the folder found is kept in exportFolder.
			exportFolder = FolderInPST(fullPath, null);
		}

		// The folder of the export's store at fullPath; the missing ones on the way are made with containerClass.
		private FolderInfo FolderInPST(string fullPath, string containerClass)
		{
			FolderInfo folder = exportStore.RootFolder;
			// Existing folders are reused, so repeating a path adds nothing: "Inbox\Sub" finds or
			// makes Inbox under the root, then Sub under it.
			foreach (string name in fullPath.Split('\\'))
				folder = folder.GetSubFolder(name) ?? folder.AddSubFolder(name, containerClass);
			return folder;
		}

		// Drops the empty folders from the export's store and closes it.
		private void CloseExportStore()
		{
			DeleteEmptyFolders(exportStore.RootFolder);
			exportStore.Dispose();
		}

		private static void DeleteEmptyFolders(FolderInfo parent)
		{
			// last first, so that the entry ids of the ones before stay as they are
			foreach (FolderInfo folder in Enumerable.Reverse(parent.GetSubFolders()))
			{
				// Children are pruned first, so a folder whose subfolders were all empty loses
				// them and then goes too.
				DeleteEmptyFolders(folder);
				if (folder.ContentCount == 0 && !folder.HasSubFolders)
					parent.DeleteChildItem(folder.EntryId);
			}
		}

		// The folder's path as a relative path, each name a valid file name.
		private string SanitizeFolderPath(string fullPath)
		{
			// These are the platform's invalid file name characters plus those of three
			// string-table entries. One of those entries is the separator used below, so a name
			// containing it turns to '_' and can't add a level.
			char[] invalid = Path.GetInvalidFileNameChars().Concat(StringDecoder.StringTable.Get(8160) + StringDecoder.StringTable.Get(30240) + StringDecoder.StringTable.Get(30222)).ToArray();
			return string.Join(StringDecoder.StringTable.Get(30222), fullPath.Split('\\').Select(name => string.Concat(name.Select(c => invalid.Contains(c) ? '_' : c))));
		}

		// Reads what EncryptWithAes wrote; "" when it can't.
		private static string Base64Decode(string cipherText)
		{
			// Key (32 bytes) and then IV (16 bytes) are read in that order from one PBKDF2 stream
			// over a fixed password and salt. Any failure, bad Base64 or bad padding, gives "",
			// and the plaintext is read as UTF-16.
			try
			{
				byte[] bytes = Convert.FromBase64String(cipherText);
				using (Aes aes = Aes.Create())
				{
					Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes("<encryption-password>", Encoding.ASCII.GetBytes("<salt-placeholder>"));
					aes.Key = rfc2898DeriveBytes.GetBytes(32);
					aes.IV = rfc2898DeriveBytes.GetBytes(16);
					using (ICryptoTransform decryptor = aes.CreateDecryptor())
						return Encoding.Unicode.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
				}
			}
			catch
			{
				return "";
			}
		}

		// The licence text carries no encoding of its own beyond Base64Decode's.
		private static string DecodeStringCustom(string text)
		{
			return text;
		}

		private sealed class TempBodyWriter
		{
			public Form1 owner;
			public string tempbodysavepath;

			public void ShowTempBody()
			{
				if (tempbodysavepath != "" && File.Exists(tempbodysavepath))
					owner.previewBrowser.Url = new Uri(tempbodysavepath);
			}
		}

		private sealed class RtfConversion
		{
			public string rtfString;
			public string output;
		}

		private sealed class HtmlConversion
		{
			public RtfConversion conversion;
			public MarkupConverter.MarkupConverter markupConverter;

			public void ConvertOnUiThread()
			{
				conversion.output = markupConverter.ConvertRtfToHtml(conversion.rtfString);
			}
		}

		private sealed class ActivationFormHolder
		{
			public ActivationForm actFrm;

			public void OnActivationFormClosed(object sender, FormClosedEventArgs e)
			{
				actFrm = null;
			}
		}
	}

	// A folder of the open mailbox and its node in the folder tree.
	public class clsFolderList
	{
		public TreeNode TreeNode;
		public FolderInfo folderInfo;
	}

	// A row of the mail list.
	public class ExMailHeaderClass
	{
		/// <summary>
		/// Fields are copied at construction; messageInfo lets ShowMailPreview extract the message
		/// again. The mailList columns' AspectNames name these properties, so rename both together.
		/// </summary>
		public ExMailHeaderClass(MapiMessage message, MessageInfo messageInfo)
		{
			Subject = message.Subject;
			Sender = message.SenderName;
			Date = message.DeliveryTime;
			this.messageInfo = messageInfo;
		}

		public string Subject { get; }
		public string Sender { get; }
		public DateTime Date { get; }
		public MessageInfo messageInfo { get; }
	}
}
