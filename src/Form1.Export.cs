/*
 * Exports the checked folders of a mailbox file into one of several output layouts, chosen by
 * comparing selectedFormat with string table entries. It runs as a BackgroundWorker DoWork
 * handler. One branch copies messages into an export store opened by CreateExportStore and closed
 * by CloseExportStore. The other branches write per-message files, or one combined file per
 * folder, under directories that mirror each folder's full path. Every branch walks folderList,
 * skips unchecked tree nodes, resolves folders by EntryId in the opened PersonalStorage, and
 * reports progress through alertForm1. At the end a completion page is written to the temp folder,
 * shown in previewBrowser, and the tree is re-enabled.
 */
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace LanmeLin
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Runs on the worker thread. The sender is kept in exportWorker; if the sender is not a
		/// BackgroundWorker, the `as` cast stores null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExportSelectedFolders(object sender, DoWorkEventArgs e)
		{
			exportWorker = sender as BackgroundWorker;
			// Fixed 500 ms delay before any UI or file work begins.
			Thread.Sleep(500);
			// The two arms do the same work. Invoke marshals it onto the tree's UI thread, which
			// is the usual case under DoWork; the direct arm covers a call made on the UI thread
			// itself. The same pattern repeats for every UI update below.
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke((MethodInvoker)delegate
				{
					// The trial message is shown only when licenseStatus equals this table entry
					// and is cleared otherwise. This entry differs from the one used for the
					// per-folder message cap further down.
					if (licenseStatus == StringDecoder.StringTable.Get(18260))
					{
						alertForm1.trialMessage = StringDecoder.StringTable.Get(30486);
					}
					else
					{
						alertForm1.trialMessage = "";
					}
					// The tree stays disabled for the whole export, so checkbox states read in the
					// loops cannot be changed by the user; it is re-enabled at the end.
					folderTree.Enabled = false;
				});
			}
			else
			{
				if (licenseStatus == StringDecoder.StringTable.Get(18260))
				{
					alertForm1.trialMessage = StringDecoder.StringTable.Get(30486);
				}
				else
				{
					alertForm1.trialMessage = "";
				}
				folderTree.Enabled = false;
			}
			try
			{
				// The opened storage goes into both the field, which all lookups and extractions
				// below use, and the local, which the finally block disposes.
				PersonalStorage personalStorage = (loadedPstFile = PersonalStorage.FromFile(mailboxPath));
				try
				{
					// Store branch: the export store is created once, before any folder is
					// visited, from getPSTPath(outputPath) and the includeSubfolders flag. It is
					// closed only after the source storage is disposed.
					if (selectedFormat == StringDecoder.StringTable.Get(8830))
					{
						CreateExportStore(getPSTPath(outputPath), includeSubfolders);
						// Only this branch checks cancelRequested at folder level as well as per
						// message; the other branches check it per message only.
						foreach (clsFolderList folderItem in folderList)
						{
							if (folderTree.InvokeRequired)
							{
								folderTree.Invoke((MethodInvoker)delegate
								{
									alertForm1.prStatus = StringDecoder.StringTable.Get(30674);
								});
							}
							else
							{
								alertForm1.prStatus = StringDecoder.StringTable.Get(30674);
							}
							if (cancelRequested)
							{
								break;
							}
							if (folderItem.TreeNode.Checked)
							{
								try
								{
									// The folder is re-resolved by the EntryId kept in folderList.
									// createFolderInPST and CreateFolders receive its full path
									// string, and createFolderInPST also receives its container
									// class. Messages are then added to whatever exportFolder
									// refers to after these calls, so the calls must come first.
									FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
									createFolderInPST(folderInfo.RetrieveFullPath().ToString(), folderInfo.ContainerClass);
									CreateFolders(folderInfo.RetrieveFullPath().ToString());
									try
									{
										if (folderTree.InvokeRequired)
										{
											folderTree.Invoke((MethodInvoker)delegate
											{
												alertForm1.prStatus = StringDecoder.StringTable.Get(30674);
												alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
											});
										}
										else
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(30674);
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										}
										// GetContents returns the folder's message list; a failure
										// here is swallowed by the surrounding catch and the loop
										// moves to the next folder.
										MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
										if (folderTree.InvokeRequired)
										{
											folderTree.Invoke((MethodInvoker)delegate
											{
												// The maximum is one more than the message count.
												// Example: 12 messages give a maximum of 13 while
												// ProgressValue runs 1 to 12, and an empty folder
												// still gets a maximum of 1 rather than 0.
												alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
												alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
											});
										}
										else
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										}
										// An empty folder has already had its directory and status
										// updated but writes no messages.
										if (messageInfoCollection.Count > 0)
										{
											// messageIndex is 1-based once incremented. It counts
											// every message reached, including ones whose
											// extraction or save fails, because the increment
											// comes before the try.
											int messageIndex = 0;
											int messageCount = messageInfoCollection.Count;
											foreach (MessageInfo messageInfo in messageInfoCollection)
											{
												if (cancelRequested)
												{
													break;
												}
												messageIndex++;
												// Unless licenseStatus equals this entry, the loop
												// stops when messageIndex reaches 31, so at most 30
												// messages are processed. messageIndex resets for
												// every folder, so the cap applies per folder, not
												// per export.
												if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
												{
													break;
												}
												try
												{
													// Extraction and AddMessage share one try. If either
													// throws, the message is skipped silently and the
													// next one is tried with the index already advanced.
													MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
													exportFolder.AddMessage(message);
													if (folderTree.InvokeRequired)
													{
														folderTree.Invoke((MethodInvoker)delegate
														{
															// ProgressValue is always updated, but the status
															// text only when the subject is non-null, so
															// subject-less messages leave the previous status
															// showing.
															alertForm1.ProgressValue = messageIndex;
															if (message.Subject != null)
															{
																// Status is built from table entries around the
																// index, the folder count and the subject. For
																// example, index 3 of 12 inserts "3" and "12"
																// between the entries.
																alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
															}
														});
													}
													else
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													}
												}
												catch
												{
												}
											}
										}
									}
									catch
									{
									}
								}
								catch
								{
								}
							}
						}
					}
					else if (selectedFormat == StringDecoder.StringTable.Get(10438) || selectedFormat == StringDecoder.StringTable.Get(10480) || selectedFormat == StringDecoder.StringTable.Get(10458))
					{
						// Per-message file branch shared by three formats; the exact save call is
						// chosen per message from selectedFormat.
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								// The output directory is outputPath, a table entry, and the
								// sanitized full folder path joined together.
								// Directory.CreateDirectory creates any missing parents and does
								// nothing if the directory already exists.
								string folderPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(folderPath);
								try
								{
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									if (messageInfoCollection.Count > 0)
									{
										int messageIndex = 0;
										int messageCount = messageInfoCollection.Count;
										foreach (MessageInfo messageInfo in messageInfoCollection)
										{
											if (cancelRequested)
											{
												break;
											}
											messageIndex++;
											if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
											{
												break;
											}
											try
											{
												MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
												// The file name is the subject, or an empty string
												// when it is null, with four table entries each
												// replaced by entry 1772. A null subject therefore
												// yields a name made only of the extension, which
												// still goes through UniquePath.
												string fileName = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
													.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
												// Contact format: the item is cast to MapiContact
												// and saved as vCard. A non-contact item makes the
												// cast throw InvalidCastException, which the inner
												// catch swallows, so nothing is written, but
												// progress still advances.
												if (selectedFormat == StringDecoder.StringTable.Get(10480))
												{
													try
													{
														MapiContact contact = (MapiContact)message.ToMapiMessageItem();
														contact.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30742)), ContactSaveFormat.VCard);
													}
													catch
													{
													}
												}
												else if (selectedFormat == StringDecoder.StringTable.Get(10458))
												{
													try
													{
														// Calendar format works the same way: items that are
														// not MapiCalendar fail the cast, are not written,
														// and only progress updates.
														MapiCalendar calendar = (MapiCalendar)message.ToMapiMessageItem();
														calendar.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30754)), AppointmentSaveFormat.Ics);
													}
													catch
													{
													}
												}
												else
												{
													try
													{
														// Remaining format of this branch: the MapiMessage
														// is saved with the single-argument Save overload
														// under the extension entry 30766.
														message.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30766)));
													}
													catch
													{
													}
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
													}
												}
											}
											catch
											{
											}
										}
									}
								}
								catch
								{
								}
							}
							catch
							{
							}
						}
					}
					else if (selectedFormat == StringDecoder.StringTable.Get(10448))
					{
						// EML branch: each message is saved with SaveOptions.DefaultEml into the
						// folder's mirrored directory.
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string folderPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(folderPath);
								try
								{
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									if (messageInfoCollection.Count > 0)
									{
										int messageIndex = 0;
										int messageCount = messageInfoCollection.Count;
										foreach (MessageInfo messageInfo in messageInfoCollection)
										{
											if (cancelRequested)
											{
												break;
											}
											messageIndex++;
											if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
											{
												break;
											}
											try
											{
												MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
												// MessageClass is lowercased and checked against
												// five table entries. A message matching any of them
												// is not saved, but the progress and status updates
												// below still run for it.
												if (!message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
												{
													string fileName = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30778)), SaveOptions.DefaultEml);
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
													}
												}
											}
											catch
											{
											}
										}
									}
								}
								catch
								{
								}
							}
							catch
							{
							}
						}
					}
					else if (selectedFormat == StringDecoder.StringTable.Get(10426))
					{
						// Combined-file branch: one writer per qualifying folder. Each message is
						// first saved as a temporary EML file, then copied into the folder's file
						// and deleted.
						StreamWriter streamWriter = null;
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string folderPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								// This branch also replaces entry 2710 with entry 1772 in the
								// directory path, the same substitution used on file names.
								folderPath = folderPath.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
								Directory.CreateDirectory(folderPath);
								// Folders are filtered here by ContainerClass, using the same five
								// entries that filter messages. A skipped folder still has its
								// directory, created just above, but no output file and no status
								// update.
								if (!folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
								{
									string mboxName = folderInfo.DisplayName.Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
										.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
									// The combined file name comes from the folder's display name
									// with the same substitutions. Unlike message files, it does
									// not go through UniquePath, and the StreamWriter constructor
									// overwrites any existing file.
									string path = folderPath + StringDecoder.StringTable.Get(30222) + mboxName + StringDecoder.StringTable.Get(30790);
									// The writer variable is shared across folders but reassigned
									// for each one. It is closed after the inner try, so a failure
									// inside GetContents or the message loop still closes the
									// file. A failure while opening it goes to the outer catch and
									// no writer is opened.
									streamWriter = new StreamWriter(path);
									try
									{
										if (folderTree.InvokeRequired)
										{
											folderTree.Invoke((MethodInvoker)delegate
											{
												alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
											});
										}
										else
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										}
										MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
										if (folderTree.InvokeRequired)
										{
											folderTree.Invoke((MethodInvoker)delegate
											{
												alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
												alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
											});
										}
										else
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										}
										if (messageInfoCollection.Count > 0)
										{
											int messageIndex = 0;
											int messageCount = messageInfoCollection.Count;
											foreach (MessageInfo messageInfo in messageInfoCollection)
											{
												if (cancelRequested)
												{
													break;
												}
												messageIndex++;
												if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
												{
													break;
												}
												try
												{
													MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
													if (!message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
													{
														string fileName = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
															.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
														// UniquePath picks the temporary EML path. The same
														// path is then read back and deleted, so the
														// existence check below guards against a save that
														// produced no file.
														string emlPath = UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30778));
														message.Save(emlPath, SaveOptions.DefaultEml);
														try
														{
															if (File.Exists(emlPath))
															{
																// For each message, entry 30804 is written first as
																// a leading line, then entry 2392, then the quoted
																// message text, then entry 2392 again.
																string fromLine = StringDecoder.StringTable.Get(30804);
																StreamReader streamReader = new StreamReader(emlPath);
																string emlText = streamReader.ReadToEnd();
																// The reader is closed before File.Delete; an open
																// handle on the file would make the delete fail on
																// Windows.
																streamReader.Close();
																streamWriter.Write(fromLine);
																streamWriter.Write(StringDecoder.StringTable.Get(2392));
																// The Multiline regex adds one ">" to any line
																// starting with zero or more ">" followed by "From
																// ", as in mboxrd quoting. Example: "From here"
																// becomes ">From here" and ">From x" becomes ">>From
																// x", so body lines are not read as message
																// separators.
																streamWriter.Write(Regex.Replace(emlText, "^(>*From )", ">$1", RegexOptions.Multiline));
																streamWriter.Write(StringDecoder.StringTable.Get(2392));
																// The delete runs only after every write succeeds.
																// If reading or writing throws, the catch skips it
																// and the temporary EML file stays in the directory.
																File.Delete(emlPath);
															}
														}
														catch
														{
														}
													}
													if (folderTree.InvokeRequired)
													{
														folderTree.Invoke((MethodInvoker)delegate
														{
															alertForm1.ProgressValue = messageIndex;
															if (message.Subject != null)
															{
																alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
															}
														});
													}
													else
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													}
												}
												catch
												{
												}
											}
										}
									}
									catch
									{
									}
									streamWriter.Close();
								}
							}
							catch
							{
							}
						}
					}
					else if (selectedFormat == StringDecoder.StringTable.Get(10468))
					{
						// EMLX branch: messages that pass the class filter are saved with
						// MailMessageSaveType.EmlxFormat. This branch updates only the status
						// text, not ProgressValue, so the bar keeps the value it last held.
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string folderPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(folderPath);
								try
								{
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									if (messageInfoCollection.Count > 0)
									{
										int messageIndex = 0;
										int messageCount = messageInfoCollection.Count;
										foreach (MessageInfo messageInfo in messageInfoCollection)
										{
											if (cancelRequested)
											{
												break;
											}
											messageIndex++;
											if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
											{
												break;
											}
											try
											{
												MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
												if (!message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
												{
													string fileName = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30822)), SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else if (message.Subject != null)
												{
													alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
												}
											}
											catch
											{
											}
										}
									}
								}
								catch
								{
								}
							}
							catch
							{
							}
						}
					}
					else if (selectedFormat == StringDecoder.StringTable.Get(30836))
					{
						// HTML branch: messages that pass the class filter are saved with
						// SaveOptions.DefaultHtml. It otherwise follows the same folder, filter
						// and progress steps as the EML branch.
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string folderPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(folderPath);
								try
								{
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									MessageInfoCollection messageInfoCollection = folderInfo.GetContents();
									if (folderTree.InvokeRequired)
									{
										folderTree.Invoke((MethodInvoker)delegate
										{
											alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
											alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
										});
									}
									else
									{
										alertForm1.ProgressMaximumValue = messageInfoCollection.Count + 1;
										alertForm1.prStatus = StringDecoder.StringTable.Get(24818) + folderInfo.RetrieveFullPath().ToString() + StringDecoder.StringTable.Get(24864);
									}
									if (messageInfoCollection.Count > 0)
									{
										int messageIndex = 0;
										int messageCount = messageInfoCollection.Count;
										foreach (MessageInfo messageInfo in messageInfoCollection)
										{
											if (cancelRequested)
											{
												break;
											}
											messageIndex++;
											if (licenseStatus != StringDecoder.StringTable.Get(24994) && messageIndex > 30)
											{
												break;
											}
											try
											{
												MapiMessage message = loadedPstFile.ExtractMessage(messageInfo);
												if (!message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !message.MessageClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
												{
													string fileName = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(folderPath + StringDecoder.StringTable.Get(30222) + fileName + StringDecoder.StringTable.Get(30848)), SaveOptions.DefaultHtml);
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + messageCount + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
													}
												}
											}
											catch
											{
											}
										}
									}
								}
								catch
								{
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					// The source storage is disposed whatever branch ran and whether or not an
					// exception escaped it, and this happens before the export store is closed.
					if (personalStorage != null)
					{
						personalStorage.Dispose();
					}
				}
				// CloseExportStore runs only for the store format, and only when nothing escaped
				// the try; an exception jumps straight to the catch and skips it.
				if (selectedFormat == StringDecoder.StringTable.Get(8830))
				{
					CloseExportStore();
				}
			}
			catch (Exception ex)
			{
				// Exceptions that escape, such as FromFile failing on the mailbox path, are shown
				// in a message box from the worker thread. The completion steps below still run
				// afterwards.
				MessageBox.Show(ex.Message);
			}
			// The completion page is rebuilt in the temp folder after every run, successful or
			// not. It is deleted first, then rewritten with entry 30862 in UTF-8.
			string tempbodysavepath = tempFolderPath + StringDecoder.StringTable.Get(25588);
			if (File.Exists(tempbodysavepath))
			{
				File.Delete(tempbodysavepath);
			}
			StreamWriter finishedPageWriter = new StreamWriter(tempbodysavepath, false, Encoding.UTF8);
			try
			{
				finishedPageWriter.Write(StringDecoder.StringTable.Get(30862));
				// The writer is closed explicitly and disposed again in finally; disposing an
				// already closed StreamWriter has no further effect.
				finishedPageWriter.Close();
			}
			finally
			{
				if (finishedPageWriter != null)
				{
					finishedPageWriter.Dispose();
				}
			}
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke((MethodInvoker)delegate
				{
					// The browser is pointed at the page only if the file exists. The tree is
					// re-enabled either way, undoing the disabling done at the start.
					if (tempbodysavepath != "" && File.Exists(tempbodysavepath))
					{
						previewBrowser.Url = new Uri(tempbodysavepath);
					}
					folderTree.Enabled = true;
				});
			}
			else
			{
				if (tempbodysavepath != "" && File.Exists(tempbodysavepath))
				{
					previewBrowser.Url = new Uri(tempbodysavepath);
				}
				folderTree.Enabled = true;
			}
		}
	}
}
