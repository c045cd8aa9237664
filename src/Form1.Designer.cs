using System.Drawing;
using System.Windows.Forms;

namespace LanmeLin
{
	public partial class Form1
	{
		internal TreeView folderTree;
		internal BrightIdeasSoftware.ObjectListView mailList;
		internal WebBrowser previewBrowser;
		internal ComboBox formatComboBox;
		internal CheckBox includeSubfoldersCheckBox;
		internal ToolStripMenuItem openMenuItem;
		internal ToolStripMenuItem exportMenuItem;
		internal ToolStripMenuItem activateMenuItem;
		internal ToolStripMenuItem aboutMenuItem;
		private MenuStrip menuStrip;
		private Panel optionsPanel;

		private void InitializeComponent()
		{
			folderTree = new TreeView();
			mailList = new BrightIdeasSoftware.ObjectListView();
			previewBrowser = new WebBrowser();
			formatComboBox = new ComboBox();
			includeSubfoldersCheckBox = new CheckBox();
			openMenuItem = new ToolStripMenuItem("&Open...", null, OnOpenClick);
			exportMenuItem = new ToolStripMenuItem("&Export...", null, OnExportClick);
			activateMenuItem = new ToolStripMenuItem("Request Online &Activation", null, delegate { ShowActivationForm(); });
			aboutMenuItem = new ToolStripMenuItem("&About", null, OnAboutClick);
			menuStrip = new MenuStrip();
			optionsPanel = new Panel();
			SuspendLayout();
			menuStrip.Items.Add(new ToolStripMenuItem("&File", null, openMenuItem, exportMenuItem));
			menuStrip.Items.Add(new ToolStripMenuItem("&Tools", null, activateMenuItem));
			menuStrip.Items.Add(new ToolStripMenuItem("&Help", null, aboutMenuItem));
			formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			formatComboBox.Items.AddRange(new object[] { StringDecoder.StringTable.Get(8830), StringDecoder.StringTable.Get(10438), StringDecoder.StringTable.Get(10480), StringDecoder.StringTable.Get(10458), StringDecoder.StringTable.Get(10448), StringDecoder.StringTable.Get(10426), StringDecoder.StringTable.Get(10468), StringDecoder.StringTable.Get(30836) });
			formatComboBox.SelectedIndex = 0;
			formatComboBox.Location = new Point(8, 6);
			includeSubfoldersCheckBox.Text = "Include subfolders";
			includeSubfoldersCheckBox.AutoSize = true;
			includeSubfoldersCheckBox.Location = new Point(140, 8);
			includeSubfoldersCheckBox.CheckedChanged += delegate { includeSubfolders = includeSubfoldersCheckBox.Checked; };
			optionsPanel.Dock = DockStyle.Top;
			optionsPanel.Height = 34;
			optionsPanel.Controls.Add(formatComboBox);
			optionsPanel.Controls.Add(includeSubfoldersCheckBox);
			folderTree.CheckBoxes = true;
			folderTree.HideSelection = false;
			folderTree.Dock = DockStyle.Left;
			folderTree.Width = 240;
			folderTree.AfterSelect += OnFolderSelected;
			mailList.View = View.Details;
			mailList.FullRowSelect = true;
			mailList.MultiSelect = false;
			mailList.Dock = DockStyle.Fill;
			mailList.Columns.Add(new BrightIdeasSoftware.OLVColumn { AspectName = "Subject", Text = "Subject", Width = 300 });
			mailList.Columns.Add(new BrightIdeasSoftware.OLVColumn { AspectName = "Sender", Text = "From", Width = 180 });
			mailList.Columns.Add(new BrightIdeasSoftware.OLVColumn { AspectName = "Date", Text = "Date", Width = 140 });
			mailList.SelectionChanged += OnMailListSelectionChanged;
			previewBrowser.Dock = DockStyle.Bottom;
			previewBrowser.Height = 300;
			ClientSize = new Size(900, 650);
			Controls.Add(mailList);
			Controls.Add(previewBrowser);
			Controls.Add(folderTree);
			Controls.Add(optionsPanel);
			Controls.Add(menuStrip);
			MainMenuStrip = menuStrip;
			Text = "Mailbox Converter Tool";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
