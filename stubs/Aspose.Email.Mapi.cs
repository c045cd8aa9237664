// Stand-in for Aspose.Email (a paid library that no registry here serves): a message of the
// XML store (see Aspose.Email.Storage.Pst.cs) and its saves. .msg is written by MsgKit, .eml by
// MimeKit; EMLX, HTML, vCard and iCalendar are short text written here.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using MimeKit;
using MsgKit;

namespace Aspose.Email
{
	public enum MailMessageSaveType { EmlFormat, EmlxFormat, HtmlFormat }

	public class SaveOptions
	{
		internal MailMessageSaveType type;

		public static SaveOptions DefaultEml => CreateSaveOptions(MailMessageSaveType.EmlFormat);

		public static SaveOptions DefaultHtml => CreateSaveOptions(MailMessageSaveType.HtmlFormat);

		public static SaveOptions CreateSaveOptions(MailMessageSaveType type) => new SaveOptions { type = type };
	}
}

namespace Aspose.Email.Calendar
{
	public enum AppointmentSaveFormat { Ics }
}

namespace Aspose.Email.Mapi
{
	public enum ContactSaveFormat { VCard }

	public class MapiMessage
	{
		internal readonly XElement element;

		internal MapiMessage(XElement element)
		{
			this.element = element;
		}

		internal string Field(string name) => (string)element.Element(name) ?? "";

		public string MessageClass => Field("class");

		public string Subject => (string)element.Element("subject");

		public string SenderName => Field("sender");

		public string SenderEmailAddress => Field("senderAddress");

		public string DisplayTo => Field("to");

		public DateTime DeliveryTime => (DateTime?)element.Element("date") ?? DateTime.MinValue;

		public string Body => Field("body");

		public string BodyHtml => Field("html");

		public string BodyRtf => Field("rtf");

		private string[] Recipients => DisplayTo.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).ToArray();

		public MapiMessage ToMapiMessageItem()
		{
			string messageClass = MessageClass.ToLower();
			if (messageClass.Contains("contact"))
			{
				return new MapiContact(element);
			}
			return messageClass.Contains("appointment") ? new MapiCalendar(element) : this;
		}

		public void Save(string path)
		{
			using (MsgKit.Email email = new MsgKit.Email(new Sender(SenderEmailAddress, SenderName), Subject))
			{
				foreach (string recipient in Recipients)
				{
					email.Recipients.AddTo(recipient);
				}
				email.SentOn = DeliveryTime;
				email.BodyText = Body;
				email.BodyHtml = BodyHtml;
				email.BodyRtf = BodyRtf == "" ? null : BodyRtf;
				email.Save(path);
			}
		}

		public void Save(string path, SaveOptions options)
		{
			if (options.type == MailMessageSaveType.HtmlFormat)
			{
				File.WriteAllText(path, "<!doctype html><html><head><meta charset='utf-8'><title>" + WebUtility.HtmlEncode(Subject) + "</title></head><body><p>From: " + WebUtility.HtmlEncode(SenderName + " <" + SenderEmailAddress + ">") + "<br/>To: " + WebUtility.HtmlEncode(DisplayTo) + "<br/>Subject: " + WebUtility.HtmlEncode(Subject) + "<br/>Date: " + DeliveryTime + "</p><hr/>" + (HtmlBody() ?? "<pre>" + WebUtility.HtmlEncode(Body) + "</pre>") + "</body></html>", Encoding.UTF8);
				return;
			}
			MimeMessage mime = new MimeMessage();
			mime.From.Add(new MailboxAddress(SenderName, SenderEmailAddress));
			mime.To.AddRange(Recipients.Select(MailboxAddress.Parse));
			mime.Subject = Subject ?? "";
			if (DeliveryTime != DateTime.MinValue)
			{
				mime.Date = DeliveryTime;
			}
			mime.Body = new BodyBuilder { TextBody = Body == "" ? null : Body, HtmlBody = HtmlBody() }.ToMessageBody();
			if (options.type == MailMessageSaveType.EmlFormat)
			{
				mime.WriteTo(path);
				return;
			}
			// EMLX: the EML's byte count on the first line, the EML, then a property list.
			using (MemoryStream eml = new MemoryStream())
			using (FileStream file = File.Create(path))
			{
				mime.WriteTo(eml);
				byte[] head = Encoding.ASCII.GetBytes(eml.Length + "\n");
				byte[] plist = Encoding.ASCII.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict><key>flags</key><integer>0</integer></dict></plist>\n");
				file.Write(head, 0, head.Length);
				eml.WriteTo(file);
				file.Write(plist, 0, plist.Length);
			}
		}

		private string HtmlBody()
		{
			if (BodyHtml != "")
			{
				return BodyHtml;
			}
			return BodyRtf == "" ? null : RtfPipe.Rtf.ToHtml(BodyRtf);
		}

		// TEXT escaping shared by vCard and iCalendar.
		internal static string Text(string value) => (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
	}

	public class MapiContact : MapiMessage
	{
		internal MapiContact(XElement element) : base(element)
		{
		}

		/// <summary>
		/// format is not read: vCard 3.0 text is written for any value passed, whereas Aspose's
		/// MapiContact.Save writes the format asked for.
		/// </summary>
		public void Save(string path, ContactSaveFormat format)
		{
			File.WriteAllText(path, "BEGIN:VCARD\r\nVERSION:3.0\r\nN:" + Text(Subject) + ";;;;\r\nFN:" + Text(Subject) + "\r\nORG:" + Text(Field("company")) + "\r\nEMAIL;TYPE=INTERNET:" + Text(Field("email")) + "\r\nTEL:" + Text(Field("phone")) + "\r\nEND:VCARD\r\n");
		}
	}

	public class MapiCalendar : MapiMessage
	{
		internal MapiCalendar(XElement element) : base(element)
		{
		}

		/// <summary>
		/// format is not read and iCalendar text is always written, unlike Aspose's
		/// MapiCalendar.Save, which saves in the requested format.
		/// </summary>
		public void Save(string path, Calendar.AppointmentSaveFormat format)
		{
			const string utc = "yyyyMMdd'T'HHmmss'Z'";
			File.WriteAllText(path, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//LanmeLin//Mailbox Converter Tool//EN\r\nBEGIN:VEVENT\r\nUID:" + Guid.NewGuid() + "\r\nDTSTAMP:" + DateTime.UtcNow.ToString(utc) + "\r\nDTSTART:" + ((DateTime)element.Element("start")).ToUniversalTime().ToString(utc) + "\r\nDTEND:" + ((DateTime)element.Element("end")).ToUniversalTime().ToString(utc) + "\r\nSUMMARY:" + Text(Subject) + "\r\nLOCATION:" + Text(Field("location")) + "\r\nDESCRIPTION:" + Text(Body) + "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
		}
	}
}
