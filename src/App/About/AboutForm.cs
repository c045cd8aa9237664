using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace App.About {
    internal class AboutForm : Form {
        private IContainer components;
        private PictureBox picLogo;
        private Label label2;
        private Label label4;
        private Label label6;
        private TextBox tbxCredits;
        private Button btnOk;
        private Label lblCredits;
        private Label lblType;
        private Label lblVersion;
        private Label lblCopyright;
        private Label lblProductName;
        private Label label1;
        private Label label3;
        private Label label5;
        private Label lblPurchaseSite;
        private Label label8;
        private Button btnAbout;
        private string registrationKey;

        public AboutForm() {
            InitializeComponent();
        }

        /// <summary>
        /// The container is released only on the managed path, when disposing is true, and is
        /// skipped while it is null; the base form then releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            label2 = new Label();
            label4 = new Label();
            label6 = new Label();
            tbxCredits = new TextBox();
            btnOk = new Button();
            picLogo = new PictureBox();
            lblCredits = new Label();
            lblType = new Label();
            lblVersion = new Label();
            lblCopyright = new Label();
            lblProductName = new Label();
            label1 = new Label();
            label3 = new Label();
            label5 = new Label();
            lblPurchaseSite = new Label();
            label8 = new Label();
            btnAbout = new Button();
            ((ISupportInitialize)(picLogo)).BeginInit();
            this.SuspendLayout();
            label2.AutoSize = true;
            label2.Location = new Point(10, 20);
            label2.Margin = new Padding(6, 0, 2, 0);
            label2.MaximumSize = new Size(0, 17);
            label2.Name = "label2";
            label2.Size = new Size(84, 13);
            label2.TabIndex = 19;
            label2.Text = "Type of device:";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new Point(10, 43);
            label4.Margin = new Padding(6, 0, 2, 0);
            label4.MaximumSize = new Size(0, 17);
            label4.Name = "label4";
            label4.Size = new Size(49, 13);
            label4.TabIndex = 0;
            label4.Text = "Version:";
            label4.TextAlign = ContentAlignment.MiddleLeft;
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new Point(10, 69);
            label6.Margin = new Padding(6, 0, 2, 0);
            label6.MaximumSize = new Size(0, 17);
            label6.Name = "label6";
            label6.Size = new Size(92, 13);
            label6.TabIndex = 22;
            label6.Text = "Serial Number:";
            label6.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tbxCredits
            //
            tbxCredits.Font = new Font("Tahoma", 14.25f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            tbxCredits.Location = new Point(2, 188);
            tbxCredits.Margin = new Padding(6, 4, 2, 4);
            tbxCredits.Multiline = true;
            tbxCredits.Name = "tbxCredits";
            tbxCredits.ReadOnly = true;
            tbxCredits.ScrollBars = ScrollBars.Both;
            tbxCredits.Size = new Size(450, 120);
            tbxCredits.TabIndex = 23;
            tbxCredits.TabStop = false;
            tbxCredits.Text = resources.GetString("tbxCredits.Text");
            //
            // btnOk
            //
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.Cancel;
            btnOk.Location = new Point(378, 325);
            btnOk.Margin = new Padding(2, 4, 2, 4);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(74, 22);
            btnOk.TabIndex = 24;
            btnOk.Text = "&Ok";
            btnOk.Click += btnOk_Click;
            //
            // picLogo
            //
            picLogo.BackColor = Color.Black;
            picLogo.Image = (Image)resources.GetObject("picLogo.Image");
            picLogo.Location = new Point(335, 0);
            picLogo.Margin = new Padding(2, 4, 2, 4);
            picLogo.Name = "picLogo";
            picLogo.Size = new Size(131, 66);
            picLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            picLogo.TabIndex = 12;
            picLogo.TabStop = false;
            //
            // lblCredits
            //
            lblCredits.AutoSize = true;
            lblCredits.Font = new Font("Tahoma", 12.25f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
            lblCredits.ForeColor = Color.FromArgb(0, 192, 0);
            lblCredits.Location = new Point(4, 152);
            lblCredits.Margin = new Padding(2, 0, 2, 0);
            lblCredits.Name = "lblCredits";
            lblCredits.Size = new Size(158, 16);
            lblCredits.TabIndex = 25;
            lblCredits.Text = "Thanks to the OpenNETMail and NitroZip projects:";
            //
            // lblType
            //
            lblType.AutoSize = true;
            lblType.Location = new Point(114, 22);
            lblType.Margin = new Padding(2, 0, 2, 0);
            lblType.Name = "lblType";
            lblType.Size = new Size(19, 13);
            lblType.TabIndex = 27;
            lblType.Text = "----";
            lblType.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblVersion
            //
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(114, 43);
            lblVersion.Margin = new Padding(2, 0, 2, 0);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(27, 13);
            lblVersion.TabIndex = 28;
            lblVersion.Text = "----";
            lblVersion.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblCopyright
            //
            lblCopyright.AutoSize = true;
            lblCopyright.Location = new Point(4, 311);
            lblCopyright.Margin = new Padding(2, 0, 2, 0);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.Size = new Size(23, 13);
            lblCopyright.TabIndex = 29;
            lblCopyright.Text = "----";
            lblCopyright.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblProductName
            //
            lblProductName.AutoSize = true;
            lblProductName.Location = new Point(114, 71);
            lblProductName.Margin = new Padding(2, 0, 2, 0);
            lblProductName.Name = "lblProductName";
            lblProductName.Size = new Size(85, 13);
            lblProductName.TabIndex = 30;
            lblProductName.Text = "FULL VERSION";
            lblProductName.TextAlign = ContentAlignment.MiddleLeft;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("Tahoma", 8.25f);
            label1.ForeColor = Color.Blue;
            label1.Location = new Point(164, 155);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new Size(19, 13);
            label1.TabIndex = 31;
            label1.Text = "----";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(10, 95);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new Size(56, 13);
            label3.TabIndex = 32;
            label3.Text = "Copyright:";
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Location = new Point(114, 95);
            label5.Margin = new Padding(2, 0, 2, 0);
            label5.Name = "label5";
            label5.Size = new Size(146, 13);
            label5.TabIndex = 33;
            label5.Text = "We supports registered users";
            label5.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblPurchaseSite
            //
            lblPurchaseSite.AutoSize = true;
            lblPurchaseSite.Location = new Point(114, 121);
            lblPurchaseSite.Margin = new Padding(2, 0, 2, 0);
            lblPurchaseSite.Name = "lblPurchaseSite";
            lblPurchaseSite.Size = new Size(159, 13);
            lblPurchaseSite.TabIndex = 35;
            lblPurchaseSite.Text = "to purchase online a license for";
            lblPurchaseSite.TextAlign = ContentAlignment.MiddleLeft;
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Location = new Point(10, 121);
            label8.Margin = new Padding(2, 0, 2, 0);
            label8.Name = "label8";
            label8.Size = new Size(50, 13);
            label8.TabIndex = 34;
            label8.Text = "Go back:";
            //
            // btnAbout
            //
            btnAbout.Location = new Point(335, 73);
            btnAbout.Name = "btnAbout";
            btnAbout.Size = new Size(118, 23);
            btnAbout.TabIndex = 36;
            btnAbout.Text = "About Product";
            btnAbout.UseVisualStyleBackColor = true;
            btnAbout.Click += btnAbout_Click;
            //
            // frmAbout
            //
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 360);
            Controls.Add(btnAbout);
            Controls.Add(lblPurchaseSite);
            Controls.Add(label8);
            Controls.Add(label5);
            Controls.Add(label3);
            Controls.Add(label1);
            Controls.Add(lblProductName);
            Controls.Add(lblCopyright);
            Controls.Add(lblVersion);
            Controls.Add(lblType);
            Controls.Add(lblCredits);
            Controls.Add(btnOk);
            Controls.Add(tbxCredits);
            Controls.Add(label6);
            Controls.Add(label4);
            Controls.Add(label2);
            Controls.Add(picLogo);
            Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2, 4, 2, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAbout";
            Padding = new Padding(8, 9, 8, 9);
            StartPosition = FormStartPosition.CenterParent;
            Text = "frmAbout";
            Load += AboutForm_Load;
            ((ISupportInitialize)(picLogo)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        public string GetVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Returns the first AssemblyCopyrightAttribute declared directly on the assembly, ignoring
        /// inherited ones, or an empty string when there is none.
        /// </summary>
        public string GetCopyright() {
            // get the copyright
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes.Length == 0){
                return "";
            }
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }
        
        public string GetCompany() {
            // Get the company name from the AssemblyInfo.cs file.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes.Length == 0){
                return "";
            }
            return ((AssemblyCompanyAttribute)attributes[0]).Company;
        }

        private void AboutForm_Load(object sender, EventArgs e) {
            Text = string.Format("About {0}", GetProduct().pd_title);
            lblVersion.Text = string.Format("Version {0}", GetProduct().pd_version);
            lblType.Text = GetProduct().pd_title;
            lblCopyright.Text = "Copyright (C) " + DateTime.Now.Year.ToString() + " -- " + GetProduct().copyright;
            lblProductName.Text = GetProduct().company;
            label1.Text = string.Format("[{0}]", GetRegistrationKey());
            label5.Text = GetProduct().pd_support;
            lblPurchaseSite.Text = GetProduct().pd_buyurl;
        }

        public void SetRegistrationKey(string value) {
            registrationKey = value;
        }

        public string GetRegistrationKey() {
            return registrationKey;
        }

        LanmeLin.Product product;

        public void SetProduct(LanmeLin.Product value) {
            product = value;
        }

        public LanmeLin.Product GetProduct()
        {
            return product;
        }

        LanmeLin.Lisense license;

        public void SetLicense(LanmeLin.Lisense value)
        {
            license = value;
        }

        public LanmeLin.Lisense GetLicense()
        {
            return license;
        }

        /// <summary>
        /// btnOk also carries DialogResult.Cancel, so a caller of ShowDialog receives Cancel when
        /// this button closes the dialog.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e) {
            Close();
        }

        private void btnAbout_Click(object sender, EventArgs e) {
            // Process.Start passes the about address to the system, which opens it with whatever
            // program is registered for that kind of address.
            Process.Start(GetProduct().pd_about_url);
        }
    }
}
