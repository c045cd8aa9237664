/*
 * Decides whether the program is licensed and loads the product details it shows, alongside
 * helpers for hashing, date checks, AES encryption, the activation dialog, mail preview selection,
 * file writing and RTF-to-HTML conversion. software_activation builds a machine identifier from
 * the baseboard and BIOS serial numbers, downloads and caches a product-details file named after
 * it when none exists, then fills the product fields from that file or from built-in defaults. It
 * next reads a machine-named license file, or failing that config.key, and parses its License
 * elements. Each Signature is compared with an uppercase MD5 of the product, serial and dates, and
 * a matching Active license whose date range excludes now is marked Deactive. Only the config.key
 * path also checks MachineID, showing an access-denied page in the preview browser when it
 * differs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Management;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Paravit;

namespace LanmeLin
{
  public partial class Form1 : Form
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool software_activation()
    {
      string str1 = "";
      string str2 = "";
      string str3 = "";
      string str4 = "";
      string path = "\\config.key";
      string str5 = "\\license.key";
      string filename = "\\pd.xml";
      // The loop keeps the SerialNumber of the last board returned; if WMI returns no objects the
      // value stays empty.
      ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
      foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
        str4 = managementBaseObject["SerialNumber"].ToString();
      ManagementObjectSearcher managementObjectSearcher1 = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
      foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher1.Get())
        str3 = managementBaseObject["SerialNumber"].ToString();
      string input = str4 + str3;
      Regex regex = new Regex("[^a-zA-Z0-9]");
      // Stripping non-alphanumerics gives the machine identifier, e.g. board "AB-12 3" plus BIOS
      // "X/9" gives "AB-12 3X/9", then "AB123X9".
      string replacement = regex.Replace(input, "");
      // Both names are relative to the working directory, e.g. "AB123X9license-pd.xml" and
      // "AB123X9license.key", so each machine gets its own files.
      filename = replacement + "license-pd.xml";
      str5 = replacement + "license.key";
      // str2 is still empty at this point, so the download runs whenever the cached
      // product-details file is absent.
      if (!File.Exists(filename) && str2 == "")
      {
        string requestUriString = "http://" + this.downloadQuery;
        byte[] numArray = (byte[]) null;
        // Any download failure leaves numArray null, so nothing is written and the defaults below
        // are used.
        try
        {
          using (WebClient webClient = new WebClient())
            numArray = webClient.DownloadData(requestUriString);
        }
        catch
        {
        }
        if (numArray != null)
        {
          // ISO-8859-1 maps each byte to exactly one character, so every downloaded byte survives
          // into the string before it is encrypted and saved as Base64 text.
          str2 = Encoding.GetEncoding("iso-8859-1").GetString(numArray);
          str2 = Form1.EncryptWithAes(str2);
          File.WriteAllText(filename, str2);
        }
      }
      if (File.Exists(filename))
      {
        str2 = File.ReadAllText(filename);
        // An empty decode result skips parsing, leaving the product fields as they were rather
        // than applying the defaults.
        string xmlString = Base64Decode(str2);
        if (xmlString != "")
        {
          // A missing child element makes Element return null and .Value throw; the exception is
          // swallowed, keeping only the fields assigned before it.
          try
          {
            XDocument xdocument = XDocument.Parse(xmlString);
            if (xdocument != null)
            {
              // Elements on the document matches only a root named productDetails; each non-empty
              // child overwrites its field and an empty one keeps the earlier value.
              foreach (XElement element in xdocument.Elements((XName) "productDetails"))
              {
                if (element.Element((XName) "productName").Value.ToString() != "")
                  this.product.pd_title = element.Element((XName) "productName").Value.ToString();
                if (element.Element((XName) "version").Value.ToString() != "")
                  this.product.pd_version = element.Element((XName) "version").Value.ToString();
                if (element.Element((XName) "buyurl").Value.ToString() != "")
                  this.product.pd_buyurl = element.Element((XName) "buyurl").Value.ToString();
                if (element.Element((XName) "salesemail").Value.ToString() != "")
                  this.product.pd_sales = element.Element((XName) "salesemail").Value.ToString();
                if (element.Element((XName) "supportemail").Value.ToString() != "")
                  this.product.pd_support = element.Element((XName) "supportemail").Value.ToString();
                if (element.Element((XName) "helpurl").Value.ToString() != "")
                  this.product.pd_helpurl = element.Element((XName) "helpurl").Value.ToString();
                if (element.Element((XName) "supporturl").Value.ToString() != "")
                  this.product.pd_support_url = element.Element((XName) "supporturl").Value.ToString();
                if (element.Element((XName) "abouturl").Value.ToString() != "")
                  this.product.pd_about_url = element.Element((XName) "abouturl").Value.ToString();
                if (element.Element((XName) "contacturl").Value.ToString() != "")
                  this.product.pd_contact_url = element.Element((XName) "contacturl").Value.ToString();
                if (element.Element((XName) "demourl").Value.ToString() != "")
                  this.product.pd_demo_url = element.Element((XName) "demourl").Value.ToString();
                if (element.Element((XName) "copyright").Value.ToString() != "")
                  this.product.copyright = element.Element((XName) "copyright").Value.ToString();
                if (element.Element((XName) "company").Value.ToString() != "")
                  this.product.company = element.Element((XName) "company").Value.ToString();
              }
            }
          }
          catch
          {
          }
        }
      }
      else
      {
        // Defaults apply only when no product-details file exists; productCode is assigned on this
        // path alone.
        this.product.pd_title = "Mailbox Converter Tool";
        this.product.pd_sales = "sales@mailtools.example";
        this.product.pd_support = "support@mailtools.example";
        this.product.pd_version = "6.4";
        this.product.pd_helpurl = "https://www.mailtools.example";
        this.product.pd_buyurl = "https://www.mailtools.example";
        this.product.pd_about_url = "https://www.mailtools.example";
        this.product.pd_support_url = "https://www.mailtools.example";
        this.product.productCode = "5000";
      }
      // The machine-named license file takes precedence: when it exists the method returns from
      // this block and config.key is never read.
      if (File.Exists(str5))
      {
        this.licenseFileText = File.ReadAllText(str5);
        try
        {
          str1 = this.licenseFileText;
          string lic = DecodeStringCustom(Base64Decode(str1));
          if (!string.IsNullOrEmpty(lic))
          {
            try
            {
              XDocument xdocument = XDocument.Parse(lic);
              string str6 = "";
              if (xdocument != null)
              {
                // Every License element overwrites the same license fields, so the last element
                // decides the outcome.
                foreach (XElement element in xdocument.Root.Elements((XName) "License"))
                {
                  this.license.Product = element.Element((XName) "Product").Value.ToString();
                  this.license.Plan = element.Element((XName) "Plan").Value.ToString();
                  this.license.email_id = element.Element((XName) "EmailID").Value.ToString();
                  this.license.machine_id = element.Element((XName) "MachineID").Value.ToString();
                  this.license.serial_no = element.Element((XName) "SerialNo").Value.ToString();
                  this.license.start_date = element.Element((XName) "StartDate").Value.ToString();
                  this.license.expire_date = element.Element((XName) "ExpireDate").Value.ToString();
                  this.license.STATUS = element.Element((XName) "Status").Value.ToString();
                  this.license.signature = element.Element((XName) "Signature").Value.ToString();
                  // E.g. Product "Pro", serial "AB12", start "s", expire "e" gives
                  // "Product=ProAB12seProduct=", lowercased before hashing; the uppercase hex must
                  // equal Signature exactly.
                  str6 = "Product=" + this.license.Product + this.license.serial_no + this.license.start_date + this.license.expire_date + "Product=";
                  string s = str6.ToLower();
                  string str7 = this.ComputeMd5Hex(s).ToUpper();
                  // DateTime.Parse uses the current culture; a parse failure jumps to the catch
                  // with STATUS still holding the value read from the file.
                  DateTime dateTime = DateTime.Parse(this.license.start_date);
                  DateTime expireDate = DateTime.Parse(this.license.expire_date);
                  DateTime now = DateTime.Now;
                  // STATUS becomes Deactive only when it is Active, the signature matches and now
                  // lies outside the range; in every other case it keeps the value read.
                  if (this.license.STATUS == "Active" && this.license.signature == str7 && !this.IsDateInRange(now, dateTime, expireDate))
                    this.license.STATUS = "Deactive";
                }
              }
            }
            catch
            {
            }
            // The result reflects whatever STATUS holds after parsing, including when parsing
            // stopped early.
            return this.license.STATUS == "Active";
          }
        }
        catch
        {
        }
        // Reached when the decoded license text is empty or decoding throws.
        return false;
      }
      // With neither license file present the copy is treated as unlicensed.
      if (!File.Exists(path))
        return false;
      this.licenseFileText = File.ReadAllText(path);
      try
      {
        str1 = this.licenseFileText;
        string lic = DecodeStringCustom(Base64Decode(str1));
        if (!string.IsNullOrEmpty(lic))
        {
          try
          {
            XDocument xdocument = XDocument.Parse(lic);
            string str8 = "";
            if (xdocument != null)
            {
              foreach (XElement element in xdocument.Root.Elements((XName) "License"))
              {
                this.license.Product = element.Element((XName) "Product").Value.ToString();
                this.license.Plan = element.Element((XName) "Plan").Value.ToString();
                this.license.email_id = element.Element((XName) "EmailID").Value.ToString();
                this.license.machine_id = element.Element((XName) "MachineID").Value.ToString();
                this.license.serial_no = element.Element((XName) "SerialNo").Value.ToString();
                this.license.start_date = element.Element((XName) "StartDate").Value.ToString();
                this.license.expire_date = element.Element((XName) "ExpireDate").Value.ToString();
                this.license.STATUS = element.Element((XName) "Status").Value.ToString();
                this.license.signature = element.Element((XName) "Signature").Value.ToString();
                str8 = "Product=" + this.license.Product + this.license.serial_no + this.license.start_date + this.license.expire_date + "Product=";
                string s = str8.ToLower();
                string str9 = this.ComputeMd5Hex(s).ToUpper();
                // The MachineID check is case-insensitive and exists only on the config.key path.
                if (this.license.machine_id.ToLower() != replacement.ToLower())
                {
                  try
                  {
                    // TempBodyWriter carries the owner and the page path so ShowTempBody can run
                    // on the UI thread through Invoke.
                    Form1.TempBodyWriter tempBodyWriter = new Form1.TempBodyWriter();
                    tempBodyWriter.owner = this;
                    tempBodyWriter.tempbodysavepath = Path.GetTempPath() + "\\body.htm";
                    if (File.Exists(tempBodyWriter.tempbodysavepath))
                      File.Delete(tempBodyWriter.tempbodysavepath);
                    // The false argument overwrites any existing file, which has already been
                    // deleted above.
                    StreamWriter streamWriter = new StreamWriter(tempBodyWriter.tempbodysavepath, false, Encoding.UTF8);
                    try
                    {
                      streamWriter.Write("<!doctype html><html lang='en'><head><title>Access Denied </title></head><body>Oops!!! You have not registered your copy of the software with offline serial no:- " + replacement.ToLower() + "<br/> You can get your Serial no from tool -> Request Online Activation  and for registration please send this serial no to " + this.product.pd_support + "</body></html>");
                      streamWriter.Close();
                    }
                    finally
                    {
                      if (streamWriter != null)
                        streamWriter.Dispose();
                    }
                    // Controls must be touched from their creating thread, so a call from a worker
                    // thread is marshalled; otherwise the browser navigates directly.
                    if (this.folderTree.InvokeRequired)
                    {
                      TreeView folderTree = this.folderTree;
                      folderTree.Invoke(new MethodInvoker(tempBodyWriter.ShowTempBody));
                    }
                    else if (tempBodyWriter.tempbodysavepath != "" && File.Exists(tempBodyWriter.tempbodysavepath))
                      this.previewBrowser.Url = new Uri(tempBodyWriter.tempbodysavepath);
                  }
                  catch
                  {
                  }
                  // A machine mismatch returns false before the dates or signature are evaluated.
                  return false;
                }
                DateTime dateTime = DateTime.Parse(this.license.start_date);
                DateTime expireDate = DateTime.Parse(this.license.expire_date);
                DateTime now = DateTime.Now;
                if (this.license.STATUS == "Active" && this.license.signature == str9 && !this.IsDateInRange(now, dateTime, expireDate))
                  this.license.STATUS = "Deactive";
              }
            }
          }
          catch
          {
          }
          return this.license.STATUS == "Active";
        }
      }
      catch
      {
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string ComputeMd5Hex(string input)
    {
      using (MD5 md5 = MD5.Create())
      {
        // Encoding.Default makes the bytes of non-ASCII characters depend on the system code page;
        // "x2" yields two lowercase hex digits per byte, 32 characters for MD5.
        byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < hash.Length; ++index)
          stringBuilder.Append(hash[index].ToString("x2"));
        return stringBuilder.ToString();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LogMessage(string message)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsDateInRange(DateTime d, DateTime sd, DateTime ed)
    {
      // Both ends are inclusive: with start equal to now the result is true.
      return sd <= d && d <= ed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string EncryptWithAes(string plainText)
    {
      // The password and salt are fixed, so the derived key and IV, and therefore the ciphertext
      // for a given input, are the same on every run.
      string s = "<encryption-password>";
      // The plaintext is encoded as UTF-16, so decryption must decode with Encoding.Unicode.
      byte[] bytes1 = Encoding.Unicode.GetBytes(plainText);
      using (Aes aes = Aes.Create())
      {
        // Key and IV come from one derivation stream: the first 32 bytes form the key and the next
        // 16 form the IV, so the order of the two GetBytes calls matters.
        Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(s, Encoding.ASCII.GetBytes("<salt-placeholder>"));
        aes.Key = rfc2898DeriveBytes.GetBytes(32);
        aes.IV = rfc2898DeriveBytes.GetBytes(16);
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
          {
            cryptoStream.Write(bytes1, 0, bytes1.Length);
            // Closing the crypto stream writes the final padded block; without it ToArray would
            // miss the last block.
            cryptoStream.Close();
          }
          plainText = Convert.ToBase64String(memoryStream.ToArray());
        }
      }
      return plainText;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowActivationForm()
    {
      // The holder keeps the dialog reference and supplies the FormClosed handler.
      Form1.ActivationFormHolder holder = new Form1.ActivationFormHolder();
      holder.actFrm = null;
      if (holder.actFrm == null)
      {
        holder.actFrm = new ActivationForm();
        holder.actFrm.Owner = this;
        holder.actFrm.pd = this.product;
        holder.actFrm.StartPosition = FormStartPosition.CenterScreen;
        holder.actFrm.FormClosed += new FormClosedEventHandler(holder.OnActivationFormClosed);
        // ShowDialog is modal, so this method returns only after the activation form has closed.
        holder.actFrm.ShowDialog();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnMailListSelectionChanged(object sender, EventArgs e)
    {
      object selectedObject = this.mailList.SelectedObject;
      // SelectedObject is null when nothing is selected, and no preview is attempted.
      if (selectedObject == null)
        return;
      // The cast throws if the list holds an object of any other type.
      ExMailHeaderClass mailHeader = (ExMailHeaderClass) selectedObject;
      this.ShowMailPreview(mailHeader);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool WriteBytesToFile(string fileName, byte[] data)
    {
      try
      {
        // FileMode.Create truncates an existing file or creates a new one.
        FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        fileStream.Write(data, 0, data.Length);
        fileStream.Close();
        return true;
      }
      catch (Exception ex)
      {
        // Failures are reported only on the console; the caller sees false.
        Console.WriteLine("Error writing file: {0}", ex.ToString());
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string RtfToHtml(string rtf)
    {
      // RtfConversion holds both input and output so the UI-thread callback can store its result
      // where this method reads it.
      Form1.RtfConversion rtfConversion = new Form1.RtfConversion();
      rtfConversion.rtfString = rtf;
      rtfConversion.output = "";
      try
      {
        Form1.HtmlConversion htmlConversion = new Form1.HtmlConversion();
        htmlConversion.conversion = rtfConversion;
        htmlConversion.markupConverter = new MarkupConverter.MarkupConverter();
        if (this.previewBrowser.InvokeRequired)
        {
          // Invoke blocks until ConvertOnUiThread finishes, so output is filled before it is
          // returned.
          this.previewBrowser.Invoke(new MethodInvoker(htmlConversion.ConvertOnUiThread));
        }
        else
          rtfConversion.output = htmlConversion.markupConverter.ConvertRtfToHtml(rtfConversion.rtfString);
      }
      catch (Exception ex)
      {
        // On error the message box shows the exception text under the product title and the method
        // returns the empty output.
        MessageBox.Show(ex.Message, this.product.pd_title);
      }
      return rtfConversion.output;
    }
  }
}
