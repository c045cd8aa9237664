/*
 * Checks what the main form decides at start-up about licence status and product details: with no
 * server or key, with details served over HTTP, and with a key bound to another machine. Both the
 * constructor and Dispose delete cached product-detail files and the key file, so every test
 * starts and ends in the same state.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using LanmeLin;
using Xunit;

public class StartTests : IDisposable
{
	public StartTests()
	{
		Dispose();
	}

	// No cached product details, no key.
	public void Dispose()
	{
		foreach (string file in Directory.GetFiles(Environment.CurrentDirectory, "*license-pd.xml"))
			File.Delete(file);
		// The path is the root of the current drive; File.Delete raises no error when the file is
		// missing.
		File.Delete("\\config.key");
	}

	[Fact]
	public void WithoutServerOrKeyItIsATrialWithTheBuiltInDetails()
	{
		using (Form1 form = Helper.Start())
		{
			Assert.Equal("Trial", form.licenseStatus);
			string about = Helper.DialogText(() => form.aboutMenuItem.PerformClick());
			// The trailing newline shows this text is the dialog's title, not a label.
			Assert.Contains("About Mailbox Converter Tool\n", about);
			Assert.Contains("Version 6.4", about);
			Assert.Contains("support@mailtools.example", about);
		}
	}

	[Fact]
	public void ServedProductDetailsAreReadAndCachedAtStart()
	{
		using (HttpListener server = new HttpListener())
		{
			server.Prefixes.Add("http://" + ConfigurationManager.AppSettings["downloadQuery"].Split('/')[0] + "/");
			server.Start();
			// Answers one request with the productDetails file from the working directory;
			// GetContext blocks until the form asks.
			new Thread(() =>
			{
				HttpListenerContext context = server.GetContext();
				byte[] details = File.ReadAllBytes("productDetails");
				context.Response.OutputStream.Write(details, 0, details.Length);
				context.Response.Close();
			}).Start();
			using (Form1 form = Helper.Start())
			{
				Assert.Equal("Trial", form.licenseStatus);
				Assert.Equal("Mailbox Converter Tool Served", form.product.pd_title);
				Assert.Equal("Mail Tools Ltd.", form.product.company);
			}
		}
		// The listener is disposed by now, so this value can only come from the cache the first
		// start wrote.
		using (Form1 form = Helper.Start())
			Assert.Equal("help@mailtools.example", form.product.pd_support);
		Assert.DoesNotContain("<productDetails>", File.ReadAllText(Directory.GetFiles(Environment.CurrentDirectory, "*license-pd.xml")[0]));
	}

	[Fact]
	public void AKeyForAnotherMachineIsRefusedAndActivateShowsThisMachinesSerial()
	{
		string key = "<Licenses><License><Product>Mailbox Converter Tool</Product><Plan>Full</Plan><EmailID>a@example.com</EmailID><MachineID>anothermachine</MachineID><SerialNo>1</SerialNo>"
			+ "<StartDate>2026-01-01</StartDate><ExpireDate>2099-01-01</ExpireDate><Status>Active</Status><Signature>0</Signature></License></Licenses>";
		// EncryptWithAes is private, so it is invoked through reflection to produce the key text
		// the form reads.
		File.WriteAllText("\\config.key", (string)typeof(Form1).GetMethod("EncryptWithAes", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { key }));
		using (Form1 form = Helper.Start())
		{
			Assert.Equal("Trial", form.licenseStatus);
			string page = File.ReadAllText(Path.GetTempPath() + "\\body.htm");
			// The serial is the page text after the marker, up to the next tag.
			string serial = page.Split(new[] { "offline serial no:- " }, StringSplitOptions.None)[1].Split('<')[0];
			Assert.Contains("Access Denied", page);
			Assert.NotEqual("", serial);
			Assert.Contains("Offline serial no: " + serial + "\n", Helper.DialogText(() => form.activateMenuItem.PerformClick()));
		}
	}
}
