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
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExportSelectedFolders(object i, DoWorkEventArgs o)
		{
			exportWorker = i as BackgroundWorker;
			Thread.Sleep(500);
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke((MethodInvoker)delegate
				{
					if (licenseStatus == StringDecoder.StringTable.Get(18260))
					{
						alertForm1.trailMessage1 = StringDecoder.StringTable.Get(30486);
					}
					else
					{
						alertForm1.trailMessage1 = "";
					}
					folderTree.Enabled = false;
				});
			}
			else
			{
				if (licenseStatus == StringDecoder.StringTable.Get(18260))
				{
					alertForm1.trailMessage1 = StringDecoder.StringTable.Get(30486);
				}
				else
				{
					alertForm1.trailMessage1 = "";
				}
				folderTree.Enabled = false;
			}
			try
			{
				PersonalStorage personalStorage = (loadedPstFile = PersonalStorage.FromFile(strpath));
				try
				{
					if (selectedFormat == StringDecoder.StringTable.Get(8830))
					{
						convert(getPSTPath(outputPath), includeSubfolders);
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
											int counter = messageInfoCollection.Count;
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
													MessageStore.AddMessage(message);
													if (folderTree.InvokeRequired)
													{
														folderTree.Invoke((MethodInvoker)delegate
														{
															alertForm1.ProgressValue = messageIndex;
															if (message.Subject != null)
															{
																alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
															}
														});
													}
													else
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string urlPath = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(urlPath);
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
										int counter = messageInfoCollection.Count;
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
												string text = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
													.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
												if (selectedFormat == StringDecoder.StringTable.Get(10480))
												{
													try
													{
														MapiContact contact = new MapiContact();
														contact = (MapiContact)message.ToMapiMessageItem();
														contact.Save(UniquePath(urlPath + StringDecoder.StringTable.Get(30222) + text + StringDecoder.StringTable.Get(30742)), ContactSaveFormat.VCard);
													}
													catch
													{
													}
												}
												else if (selectedFormat == StringDecoder.StringTable.Get(10458))
												{
													try
													{
														MapiCalendar calendar = new MapiCalendar();
														calendar = (MapiCalendar)message.ToMapiMessageItem();
														calendar.Save(UniquePath(urlPath + StringDecoder.StringTable.Get(30222) + text + StringDecoder.StringTable.Get(30754)), AppointmentSaveFormat.Ics);
													}
													catch
													{
													}
												}
												else
												{
													try
													{
														message.Save(UniquePath(urlPath + StringDecoder.StringTable.Get(30222) + text + StringDecoder.StringTable.Get(30766)));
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
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string urlPath2 = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(urlPath2);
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
										int counter = messageInfoCollection.Count;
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
													string text2 = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(urlPath2 + StringDecoder.StringTable.Get(30222) + text2 + StringDecoder.StringTable.Get(30778)), SaveOptions.DefaultEml);
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
								string text3 = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								text3 = text3.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
								Directory.CreateDirectory(text3);
								if (!folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(26084)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(17888)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(30390)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(29984)) && !folderInfo.ContainerClass.ToLower().Contains(StringDecoder.StringTable.Get(30330)))
								{
									string text4 = folderInfo.DisplayName.Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
										.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
									string path = text3 + StringDecoder.StringTable.Get(30222) + text4 + StringDecoder.StringTable.Get(30790);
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
											int counter = messageInfoCollection.Count;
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
														string text5 = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
															.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
														string text6 = UniquePath(text3 + StringDecoder.StringTable.Get(30222) + text5 + StringDecoder.StringTable.Get(30778));
														message.Save(text6, SaveOptions.DefaultEml);
														try
														{
															if (File.Exists(text6))
															{
																string item = StringDecoder.StringTable.Get(30804);
																StreamReader streamReader = new StreamReader(text6);
																string text7 = streamReader.ReadToEnd();
																streamReader.Close();
																streamWriter.Write(item);
																streamWriter.Write(StringDecoder.StringTable.Get(2392));
																streamWriter.Write(Regex.Replace(text7, "^(>*From )", ">$1", RegexOptions.Multiline));
																streamWriter.Write(StringDecoder.StringTable.Get(2392));
																File.Delete(text6);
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
																alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
															}
														});
													}
													else
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string urlPath3 = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(urlPath3);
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
										int counter = messageInfoCollection.Count;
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
													string text12 = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(urlPath3 + StringDecoder.StringTable.Get(30222) + text12 + StringDecoder.StringTable.Get(30822)), SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else if (message.Subject != null)
												{
													alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
						foreach (clsFolderList folderItem in folderList)
						{
							if (!folderItem.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								FolderInfo folderInfo = loadedPstFile.GetFolderById(folderItem.folderInfo.EntryId);
								string urlPath4 = outputPath + StringDecoder.StringTable.Get(30222) + SanitizeFolderPath(folderInfo.RetrieveFullPath().ToString());
								Directory.CreateDirectory(urlPath4);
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
										int counter = messageInfoCollection.Count;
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
													string text11 = (message.Subject ?? "").Replace(StringDecoder.StringTable.Get(8160), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30222), StringDecoder.StringTable.Get(1772)).Replace(StringDecoder.StringTable.Get(30240), StringDecoder.StringTable.Get(1772))
														.Replace(StringDecoder.StringTable.Get(2710), StringDecoder.StringTable.Get(1772));
													message.Save(UniquePath(urlPath4 + StringDecoder.StringTable.Get(30222) + text11 + StringDecoder.StringTable.Get(30848)), SaveOptions.DefaultHtml);
												}
												if (folderTree.InvokeRequired)
												{
													folderTree.Invoke((MethodInvoker)delegate
													{
														alertForm1.ProgressValue = messageIndex;
														if (message.Subject != null)
														{
															alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
														}
													});
												}
												else
												{
													alertForm1.ProgressValue = messageIndex;
													if (message.Subject != null)
													{
														alertForm1.prStatus = StringDecoder.StringTable.Get(30708) + messageIndex + StringDecoder.StringTable.Get(2710) + counter + StringDecoder.StringTable.Get(24932) + message.Subject.ToString() + StringDecoder.StringTable.Get(24864);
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
					if (personalStorage != null)
					{
						((IDisposable)personalStorage).Dispose();
					}
				}
				if (selectedFormat == StringDecoder.StringTable.Get(8830))
				{
					EmptyFolderDeleted();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			string tempbodysavepath = tempFolderPath + StringDecoder.StringTable.Get(25588);
			if (File.Exists(tempbodysavepath))
			{
				File.Delete(tempbodysavepath);
			}
			StreamWriter streamWriter2 = new StreamWriter(tempbodysavepath, false, Encoding.UTF8);
			try
			{
				streamWriter2.Write(StringDecoder.StringTable.Get(30862));
				streamWriter2.Close();
			}
			finally
			{
				if (streamWriter2 != null)
				{
					((IDisposable)streamWriter2).Dispose();
				}
			}
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke((MethodInvoker)delegate
				{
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
