// Stand-in for Aspose.Email (a paid library that no registry here serves): the mailbox store.
// Outlook's PST format is not read or written: a store is a plain XML file instead,
// <mailbox> holding nested <folder name="..." class="..."> elements, each holding <message> elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
	public enum FileFormatVersion { Unicode }

	public class PersonalStorage : IDisposable
	{
		private readonly string path;
		private readonly XDocument document;
		internal bool modified;

		private PersonalStorage(string path, XDocument document)
		{
			this.path = path;
			this.document = document;
		}

		public static PersonalStorage FromFile(string path)
		{
			XDocument document = XDocument.Load(path);
			if (document.Root.Name != "mailbox")
			{
				throw new InvalidDataException(Path.GetFileName(path) + " is not a mailbox file.");
			}
			return new PersonalStorage(path, document);
		}

		public static PersonalStorage Create(string path, FileFormatVersion version)
		{
			// The version argument is ignored here, unlike Aspose.Email, which creates a PST in
			// the requested format. This stub only builds an empty XML store in memory and writes
			// it to the path on Dispose.
			return new PersonalStorage(path, new XDocument(new XElement("mailbox"))) { modified = true };
		}

		public FolderInfo RootFolder => new FolderInfo(this, document.Root);

		// An entry id is the folder's position in the tree ("0/1"), so it finds the folder again in a later open of the file.
		public FolderInfo GetFolderById(string entryId)
		{
			XElement element = document.Root;
			foreach (string index in entryId.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				element = element.Elements("folder").ElementAt(int.Parse(index));
			}
			return new FolderInfo(this, element);
		}

		public MapiMessage ExtractMessage(MessageInfo messageInfo) => new MapiMessage(new XElement(messageInfo.element));

		public void Dispose()
		{
			if (modified)
			{
				document.Save(path);
				modified = false;
			}
		}
	}

	public class FolderInfo
	{
		private readonly PersonalStorage store;
		private readonly XElement element;

		internal FolderInfo(PersonalStorage store, XElement element)
		{
			this.store = store;
			this.element = element;
		}

		public string DisplayName => (string)element.Attribute("name") ?? "";

		public string ContainerClass => (string)element.Attribute("class") ?? "IPF.Note";

		/// <summary>
		/// Because this id is a position, deleting an earlier sibling shifts the ids after it: once
		/// folder "0" is removed, the old "1" becomes "0". Aspose.Email entry ids do not depend on
		/// position.
		/// </summary>
		public string EntryId => string.Join("/", element.AncestorsAndSelf("folder").Reverse().Select(f => f.ElementsBeforeSelf("folder").Count()));

		public int ContentCount => element.Elements("message").Count();

		public bool HasSubFolders => element.Elements("folder").Any();

		public string RetrieveFullPath() => string.Join("\\", element.AncestorsAndSelf("folder").Reverse().Select(f => (string)f.Attribute("name")));

		public MessageInfoCollection GetContents()
		{
			MessageInfoCollection contents = new MessageInfoCollection();
			contents.AddRange(element.Elements("message").Select(m => new MessageInfo { element = m }));
			return contents;
		}

		public List<FolderInfo> GetSubFolders() => element.Elements("folder").Select(f => new FolderInfo(store, f)).ToList();

		public FolderInfo GetSubFolder(string name) => GetSubFolders().FirstOrDefault(f => f.DisplayName == name);

		public FolderInfo AddSubFolder(string name, string containerClass)
		{
			XElement folder = new XElement("folder", new XAttribute("name", name), new XAttribute("class", containerClass));
			element.Add(folder);
			store.modified = true;
			return new FolderInfo(store, folder);
		}

		public void AddMessage(MapiMessage message)
		{
			element.Add(new XElement(message.element));
			store.modified = true;
		}

		public void DeleteChildItem(string entryId)
		{
			element.Elements("folder").First(f => new FolderInfo(store, f).EntryId == entryId).Remove();
			store.modified = true;
		}
	}

	public class MessageInfo
	{
		internal XElement element;
	}

	public class MessageInfoCollection : List<MessageInfo>
	{
	}
}
