/*
 * Carries out one file action of a scheduled task: delete, zip, unzip, rename, move, copy, wait
 * for a file, or test a file's existence, date, content or size. ExecuteFile resolves the action's
 * target path through ResolveFilePath and then switches on the action type, and each branch reads
 * its second path or settings from the action item's arguments, media, other and parameters.
 * Wildcard delete, move and copy list the source folder, test each entry against the source
 * pattern with Data.SqlLike, and pass each candidate through _ExecuteFileFilterIsTrue, which
 * applies an optional size or date criterion. Failures return false with errorMessage set, where
 * the texts "<EXIT>" and "<CONTINUE>" are outcome markers rather than readable errors. FileExists
 * can also write a task parameter, or hand off to ExecuteGotoAction or ExecuteTask with a cloned
 * state.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Collections;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Scheduler
{
	public partial class TaskExecute
	{
		/// <summary>
		/// Returns true when the action succeeded or had nothing to do, and false with errorMessage
		/// filled when it failed or ended in an &lt;EXIT&gt; or &lt;CONTINUE&gt; outcome.
		/// </summary>
		public bool ExecuteFile(TaskExecuteState state, out string errorMessage)
		{
			// The out parameter has to be assigned before any return, so it starts empty and stays
			// empty on most success paths.
			errorMessage = "";

			string fileSource = state.actionItem.targetCode.Trim();
			// ResolveFilePath rewrites fileSource in place through ref; when it fails, its own
			// errorMessage is passed straight up.
			if (!ResolveFilePath(state, "", ref fileSource, out errorMessage))
			{
				return false;
			}
			
			// An empty path after resolution means there is no file to act on, which counts as
			// success rather than as an error.
			if (fileSource.Length == 0)
			{
				return true;
			}
		
			// Action types with no case here reach the final return true without doing anything.
			switch (state.actionItem.TypeEnum)
			{
				case TaskActionItem.Type.FileDelete:
				{
					try
					{
						// Wildcard mode needs both the _FileWildCard parameter set to yes (the
						// default is "N") and a % or [ in the path; otherwise the path is treated
						// as a single literal file.
						if(Data.IsYes(state.actionItem.parameters.ValueSet("_FileWildCard","N")) && (fileSource.Contains("%") || fileSource.Contains("[")))
						{
							// Only the folder part of the pattern is listed, and every listed
							// entry is then tested against the whole pattern, e.g. pattern
							// C:\in\%.tmp lists C:\in and keeps the entries that Data.SqlLike
							// accepts.
							string delFolder = Path.GetDirectoryName(fileSource);
							ArrayList delFiles = Files.FolderGetFiles(delFolder, false);
							foreach (string delFile in delFiles)
							{
								if(delFile.Length == 0)
								{
									continue;
								}
								if(!Data.SqlLike(fileSource, delFile))
								{
									continue;
								}
								// File.Exists is false for folders and for entries removed since
								// the listing, so both are skipped here.
								if(File.Exists(delFile) == false)
								{
									continue;
								}

								// The optional size or date criterion is applied to each matching
								// file before anything is deleted.
								if(!_ExecuteFileFilterIsTrue(state, delFile))
								{
									continue;
								}

								// An exception here jumps to the outer catch and stops the loop,
								// so files deleted earlier in the loop stay deleted.
								File.Delete(delFile);
							}
						}
						else
						{
							if(File.Exists(fileSource))
							{
								if(_ExecuteFileFilterIsTrue(state, fileSource))
								{
									// The first delete is tried as is; if it throws, the
									// attributes are reset to Normal, which clears a read-only
									// flag, and the delete is tried once more.
									try
									{
										File.Delete(fileSource);
									}
									catch
									{
										File.SetAttributes(fileSource, FileAttributes.Normal);
										// A second failure is not caught locally and reaches the
										// outer catch below.
										File.Delete(fileSource);
									}
								}
							}
						}
					}
					catch (Exception eDel)
					{
						// In wildcard mode this message names the pattern, not the individual file
						// that failed.
						errorMessage = "Failed to delete file " + fileSource + "\r\n" + eDel.Message;
						return false;
					}
				}
				break;

				case TaskActionItem.Type.FileZip:
				{
				    // The zip target comes from arguments and may be empty, in which case a name
				    // is derived from the source below.
				    string fileZipTarget = state.actionItem.arguments.Trim();

                        // The password is read from _FileZipPwd and passed through ResolveParmComb
                        // for substitution; the errorMessage that call returns is not checked
                        // here.
                        string fileZipPwd = state.actionItem.parameters.FindValue("_FileZipPwd", "");
        			    state.ResolveParmComb(ref fileZipPwd, out errorMessage);
        			    // A value starting with "AuthRef:" is a reference, not a password;
        			    // AuthenticationParseGet looks it up for this session and service, and its
        			    // userPwd replaces the reference.
        			    if (fileZipPwd.StartsWith("AuthRef:"))
        			    {
        				    AuthenticationTypes authRef;
        				    if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, fileZipPwd, out authRef, out errorMessage))
        				    {
        					    return false;
        				    }
        				    fileZipPwd = authRef.userPwd;
        			    }
				    
                        // Without an explicit target, the name is the source path without its
                        // extension plus ".zip", reduced to a bare file name, e.g.
                        // C:\data\report.csv gives report.zip.
                        if (fileZipTarget.Length == 0)
                        {
                            string ext = Path.GetExtension(fileSource);
                            fileZipTarget = Path.GetFileName(Strings.MidZ(fileSource, 0, fileSource.Length - ext.Length) + ".zip");
                            // The source folder is put back in front only when the source has a
                            // folder and the task has no default folder; otherwise the bare name
                            // is left for ResolveFilePath.
                            if (fileSource.Contains("\\") && state.taskItem.folderDefault.Trim().Length == 0)
                            {
                                fileZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileZipTarget;
                            }
                        }
                        else if (fileSource.Contains("\\") && state.taskItem.folderDefault.Trim().Length == 0 && fileZipTarget.Contains("\\") == false)
                        {
                            // An explicit target that has no folder of its own gets the source
                            // folder under the same condition as a derived name.
                            fileZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileZipTarget;
                        }
				    
				        // The check ignores case, so "OUT.ZIP" is kept as is while "out" becomes
				        // "out.zip".
				        if (fileZipTarget.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) == false)
				        {
					        fileZipTarget += ".zip";
				        }    
					    
                        // The target is resolved only after it is named and given its extension,
                        // so any placeholders it contains are expanded in the final form.
                        if (!ResolveFilePath(state, "", ref fileZipTarget, out errorMessage))
                        {
                            return false;
                        }

                        // If the resolved target still has no backslash, it is placed in the
                        // source's folder, so the archive lands beside the file it was made from.
                        if (fileZipTarget.Contains("\\") == false)
                        {
                            fileZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileZipTarget;
                        }
                        
                        try
					    {
						    // The existence check stays inside the try, so a path error from
						    // File.Exists itself is reported through the catch below.
						    if(File.Exists(fileSource) == false)
						    {
							    errorMessage = "File ZIP failed because file " + fileSource + " does not exist or permissions prevent access to the Service Account:";
							    return false;
						    }
						    
						    // An existing archive is removed so the new one replaces it; both
						    // attempts swallow their errors, and if the file survives,
						    // CompressFile receives it as it is.
						    if(File.Exists(fileZipTarget))
						    {
							    try
							    {
							        File.Delete(fileZipTarget);
							    }
							    catch
							    {
							    }
						    }
						    try
						    {
						        if(File.Exists(fileZipTarget))
						        {
						            File.Delete(fileZipTarget);
	                            }
						    }
						    catch
						    {
						    }

						    // Compresses the single source file into the target using the resolved
						    // password; any exception becomes the error text below.
						    Zip.CompressFile(fileSource, fileZipTarget, fileZipPwd, "JalraNex", 9);
					    }
					    catch (Exception eZip)
					    {
						    errorMessage = "Failed to ZIP file " + fileSource + " to " + fileZipTarget + "\r\n" + eZip.Message;
						    return false;
					    }	
				}
				break;
				
				case TaskActionItem.Type.FileUnZip:
				{
				    // The roles swap for unzip: the path resolved from targetCode at the top
				    // becomes the extraction target, and arguments names the archive to read.
				    string fileUnZipTarget = fileSource;
				    fileSource = state.actionItem.arguments.Trim();
      			    // The archive path is resolved on its own, since it did not pass through the
      			    // resolution at the top of the method.
      			    if (!ResolveFilePath(state, "", ref fileSource, out errorMessage))
	      		    {
	      			    return false;
	      		    }

                    string fileZipPwd = state.actionItem.parameters.FindValue("_FileZipPwd", "");
    			    state.ResolveParmComb(ref fileZipPwd, out errorMessage);
    			    if (fileZipPwd.StartsWith("AuthRef:"))
    			    {
    				    AuthenticationTypes authRef;
    				    if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, fileZipPwd, out authRef, out errorMessage))
    				    {
    					    return false;
    				    }
    				    fileZipPwd = authRef.userPwd;
    			    }
    			    
    			    // _FileZipSpecify selects what to extract and defaults to "*"; any other value
    			    // is cut down to its file name, e.g. "sub\data.txt" becomes "data.txt".
    			    string fileZipSpecify = state.actionItem.parameters.FindValue("_FileZipSpecify","*");
    			    state.ResolveParmComb(ref fileZipSpecify, out errorMessage);
    			    if(fileZipSpecify.Equals("*") == false)
    			    {
    				    fileZipSpecify = Path.GetFileName(fileZipSpecify);
    			    }

                        // Without an explicit target, the name is the archive path without its
                        // extension plus ".dat", with the same folder rule as the zip case, e.g.
                        // C:\in\pack.zip gives pack.dat or C:\in\pack.dat.
                        if (fileUnZipTarget.Length == 0)
                        {
                            string ext = Path.GetExtension(fileSource);
                            fileUnZipTarget = Path.GetFileName(Strings.MidZ(fileSource, 0, fileSource.Length - ext.Length) + ".dat");
                            if (fileSource.Contains("\\") && state.taskItem.folderDefault.Trim().Length == 0)
                            {
                                fileUnZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileUnZipTarget;
                            }
                        }
                        else if (fileSource.Contains("\\") && state.taskItem.folderDefault.Trim().Length == 0 && fileUnZipTarget.Contains("\\") == false)
                        {
                            fileUnZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileUnZipTarget;
                        }
				    
                        if (!ResolveFilePath(state, "", ref fileUnZipTarget, out errorMessage))
                        {
                            return false;
                        }

                        // A target that still has no folder after resolution goes to the archive's
                        // folder.
                        if (fileUnZipTarget.Contains("\\") == false)
                        {
                            fileUnZipTarget = Path.GetDirectoryName(fileSource) + "\\" + fileUnZipTarget;
                        }
                        
                        try
					    {
						    if(File.Exists(fileSource) == false)
						    {
							    errorMessage = "File UNZIP failed because file " + fileSource + " does not exist or permissions prevent access to the Service Account:";
							    return false;
						    }
						    
						    // Any existing target file is removed first, with errors swallowed on
						    // both attempts, as in the zip case.
						    if(File.Exists(fileUnZipTarget))
						    {
							    try
							    {
							        File.Delete(fileUnZipTarget);
							    }
							    catch
							    {
							    }
						    }
						    try
						    {
						        if(File.Exists(fileUnZipTarget))
						        {
						            File.Delete(fileUnZipTarget);
	                            }
						    }
						    catch
						    {
						    }

						    // Extraction goes into the target's folder, and the target path and
						    // entry selector are passed along to DecompressFolder.
						    string fileUnZipFolder = Path.GetDirectoryName(fileUnZipTarget);
						    Zip.DecompressFolder(fileSource, fileUnZipFolder, fileZipPwd, false, true, fileZipSpecify, fileUnZipTarget);
					    }
					    catch (Exception eZip)
					    {
						    errorMessage = "Failed to UNZIP file " + fileSource + " to " + fileUnZipTarget + "\r\n" + eZip.Message;
						    return false;
					    }
				}
				break;

				case TaskActionItem.Type.FileRename:
				{
					// The new name comes from arguments; when it resolves to empty there is
					// nothing to rename and the action succeeds.
					string fileRenameTarget = state.actionItem.arguments.Trim();
					if (!ResolveFilePath(state, "", ref fileRenameTarget, out errorMessage))
					{
						return false;
					}
					if (fileRenameTarget.Length == 0)
					{
						return true;
					}
					// Only the file name part of the target is kept and joined to the source's
					// folder, so a rename never changes folders, e.g. C:\in\a.txt with D:\x\b.txt
					// becomes C:\in\b.txt.
					string folder = Path.GetDirectoryName(fileSource);
					string file = Path.GetFileName(fileRenameTarget);
					fileRenameTarget = folder + "\\" + file;
					if(File.Exists(fileSource) == false)
					{
						errorMessage = "Rename failed because source file does not exist or permissions prevent access to the Service Account:\r\nSource: " + fileSource;
						return false;
					}						
					// An existing file with the new name is never overwritten; the rename fails
					// instead. No filter criterion is applied to renames.
					if(File.Exists(fileRenameTarget))
					{
						errorMessage = "Rename failed because target filename already exists\r\nSource: " + fileSource + "\r\nNew Filename: " + file;
						return false;
					}
					try
					{
						File.Move(fileSource, fileRenameTarget);
					}
					catch (Exception eMove)
					{
						errorMessage = "Failed to rename file " + fileSource + " to " + fileRenameTarget + "\r\n" + eMove.Message;
						return false;
					}
				}
				break;

				case TaskActionItem.Type.FileMove:
				{
					// The move target comes from arguments; an empty resolved target means nothing
					// to do and returns success.
					string fileMoveTarget = state.actionItem.arguments.Trim();
					if (!ResolveFilePath(state, "", ref fileMoveTarget, out errorMessage))
					{
						return false;
					}
					if (fileMoveTarget.Length == 0)
					{
						return true;
					}					
					// Same wildcard rule as for delete: the _FileWildCard flag plus a % or [ in
					// the source path.
					if(Data.IsYes(state.actionItem.parameters.ValueSet("_FileWildCard","N")) && (fileSource.Contains("%") || fileSource.Contains("[")))
					{
						string moveFolder = Path.GetDirectoryName(fileSource);
						ArrayList moveFiles = Files.FolderGetFiles(moveFolder, false);
						foreach (string moveFile in moveFiles)
						{
							if(moveFile.Length == 0)
							{
								continue;
							}
							if(!Data.SqlLike(fileSource, moveFile))
							{
								continue;
							}
							if(File.Exists(moveFile) == false)
							{
								continue;
							}
							if(!_ExecuteFileFilterIsTrue(state, moveFile))
							{
								continue;
							}

							string moveFilename = Path.GetFileName(moveFile);
							// In wildcard mode only the folder part of the target is used and each
							// file keeps its own name; Path.GetDirectoryName drops the last
							// segment, so D:\out\ gives D:\out while D:\out gives D:\.
							string moveFileTarget = Path.GetDirectoryName(fileMoveTarget) + "\\" + moveFilename;
							// A file whose target equals its own path, compared ignoring case,
							// stops the whole loop, and files moved earlier in the loop stay
							// moved.
							if(moveFile.Equals(moveFileTarget, StringComparison.OrdinalIgnoreCase))
							{
								errorMessage = "Move failed because target and source path are the same " + moveFileTarget;
								return false;
							}
							// An existing target file stops the loop rather than being skipped or
							// overwritten.
							if(File.Exists(moveFileTarget))
							{
								errorMessage = "Move failed because target filename already exists\r\nSource: " + moveFile + "\r\nNew Filename: " + moveFileTarget;
								return false;
							}						
							if(File.Exists(moveFile) == false)
							{
								errorMessage = "Moved failed because source file does not exist or permissions prevent access to the Service Account:\r\nSource: " + moveFile;
								return false;
							}						
							File.Move(moveFile, moveFileTarget);
						}
					}
					else
					{
						// In single-file mode the source must exist before the filter is
						// consulted, so a missing file is an error even when the filter would have
						// rejected it.
						if(File.Exists(fileSource) == false)
						{
							errorMessage = "Moved failed because source file does not exist or permissions prevent access to the Service Account:\r\nSource: " + fileSource;
							return false;
						}	
						// A file the filter rejects is left in place and the action still
						// succeeds.
						if(_ExecuteFileFilterIsTrue(state, fileSource))
						{	
							// Here the whole target is used as the new full path, not as a folder,
							// and an existing file there is never overwritten.
							if(File.Exists(fileMoveTarget))
							{
								errorMessage = "Move failed because target filename already exists\r\nSource: " + fileSource + "\r\nNew Filename: " + fileMoveTarget;
								return false;
							}	
                            try
							{
							    File.Move(fileSource, fileMoveTarget);
						    }
						    catch (Exception eMove)
						    {
							    errorMessage = "Failed to move file " + fileSource + " to " + fileMoveTarget + "\r\n" + eMove.Message;
							    return false;
						    }
						}
					}
				}
				break;

				case TaskActionItem.Type.FileCopy:
				{
					// The copy target comes from arguments; an empty resolved target means nothing
					// to do.
					string fileTarget = state.actionItem.arguments.Trim();
					if (!ResolveFilePath(state, "", ref fileTarget, out errorMessage))
					{
						return false;
					}
					if (fileTarget.Length == 0)
					{
						return true;
					}
					
					try
					{
						if(Data.IsYes(state.actionItem.parameters.ValueSet("_FileWildCard","N")) && (fileSource.Contains("%") || fileSource.Contains("[")))
						{
							string copyFolder = Path.GetDirectoryName(fileSource); // source
							ArrayList copyFiles = Files.FolderGetFiles(copyFolder, false);
							// In wildcard mode the target is used as a folder if such a folder
							// exists, otherwise its folder part is used, e.g. D:\out as an
							// existing folder stays D:\out, and D:\out\x.txt becomes D:\out.
							string copyTargetFolder = fileTarget.Trim();
							if(!Files.FolderExists(copyTargetFolder))
							{
								copyTargetFolder = Path.GetDirectoryName(fileTarget);
							}
							if(!Files.FolderExists(copyTargetFolder))
							{
								errorMessage = "XCOPY failed because target folder does not exist or permissions prevent access to the Service Account:\r\nSource: " + fileSource + "\r\nTarget Folder: " + copyTargetFolder;
								return false;
							}	
							// Equal folders would make each target the same file as its source,
							// and the delete before the copy would remove the source, so this case
							// is refused.
							if(copyFolder.Equals(copyTargetFolder, StringComparison.OrdinalIgnoreCase))
							{
								errorMessage = "XCOPY failed because source and target folder are the same\r\nSource: " + fileSource + "\r\nTarget Folder: " + copyTargetFolder;
								return false;
							}	
							foreach (string copyFile in copyFiles)
							{
								if(copyFile.Length == 0)
								{
									continue;
								}
								if(!Data.SqlLike(fileSource, copyFile))
								{
									continue;
								}
								// The source path is rebuilt from the listed folder and the
								// entry's file name, and the target gets the same name inside the
								// target folder.
								string copySource = Path.GetFileName(copyFile);
								if(copySource.Length == 0)
								{
									continue;
								}
								string copyFileSource = copyFolder + "\\" + copySource;
								string copyFileTarget = copyTargetFolder + "\\" + copySource;

								if(!_ExecuteFileFilterIsTrue(state, copyFileSource))
								{
									continue;
								}
								
								// An existing target is deleted so it can be replaced; File.Copy
								// without an overwrite flag throws if the target is still there,
								// and that exception reaches the outer catch.
								if(File.Exists(copyFileTarget))
								{
									try
									{
										File.Delete(copyFileTarget); // overwrite
									}
									catch
									{
									}
								}
								try
								{
									if(File.Exists(copyFileTarget))
									{
										File.Delete(copyFileTarget); // overwrite
									}
								}
								catch
								{
								}
								File.Copy(copyFileSource, copyFileTarget);
							}
						}
						else
						{
							// In single-file mode the target is a full file path, and a source
							// that fails the filter is not copied while the action still succeeds.
							if(File.Exists(fileSource) == false)
							{
								errorMessage = "File copy failed because file " + fileSource + " does not exist or permissions prevent access to the Service Account:";
								return false;
							}
							
							if(_ExecuteFileFilterIsTrue(state, fileSource))
							{
								if(File.Exists(fileTarget))
								{
									try
									{
										File.Delete(fileTarget);
									}
									catch
									{
									}
								}
								try
								{
								    if(File.Exists(fileTarget))
								    {
									    File.Delete(fileTarget);
                                    }
								}
								catch
								{
								}
								File.Copy(fileSource, fileTarget);
							}
						}
					}
					catch (Exception eCopy)
					{
						errorMessage = "Failed to copy file " + fileSource + " to " + fileTarget + "\r\n" + eCopy.Message;
						return false;
					}
				}
				break;

				case TaskActionItem.Type.FileWait:
				try
				{
					// As the editor stores them, arguments holds the minimum size, media the
					// timeout in seconds and other the seconds the size must hold (whatever the
					// names below say). Non-numeric text becomes whatever Data.ValLong or
					// Data.ValInt returns.
					long timeOut = Data.ValLong(state.actionItem.arguments.Trim());
					int period = Data.ValInt(state.actionItem.media.Trim());
					int startupDelay = Data.ValInt(state.actionItem.other.Trim());
					// _FileWaitAction decides the outcome when the wait returns false; it defaults
					// to "ERROR".
					string timeOutAction = state.actionItem.parameters.FindValue("_FileWaitAction", "ERROR");
					// The values are passed as (arguments, other, media) into the timeOut,
					// startupDelay and period parameters, in that order.
					if(!_FileWaitUntilFinishedStreaming(fileSource, timeOut, startupDelay, period))
					{
						// An empty or ERROR action gives a readable error and EXIT gives "<EXIT>";
						// any other value gives "<CONTINUE>" only when queryCombMode is 2 and
						// "<EXIT>" otherwise, e.g. "SKIP" in mode 2 gives "<CONTINUE>".
						if (timeOutAction.Length == 0 || timeOutAction.Equals("ERROR", StringComparison.OrdinalIgnoreCase))
						{
							errorMessage = "Timeout on file wait " + fileSource;
							return false;
						}
						else if (timeOutAction.Equals("EXIT", StringComparison.OrdinalIgnoreCase))
						{
							errorMessage = "<EXIT>";
							return false;
						}
						else if (state.queryCombMode == 2)
						{
							errorMessage = "<CONTINUE>";
							return false;
						}
						else
						{
							errorMessage = "<EXIT>";
							return false;
						}
					}
				}
				catch (Exception eStream)
				{
					// An exception raised while waiting is always reported as an error, whatever
					// _FileWaitAction says.
					errorMessage = "Error during file wait " + fileSource + "\r\n" + eStream.Message;
					return false;
				}
				break;

				case TaskActionItem.Type.FileExists:
				{
					// arguments holds the value to compare against: a date, a text to search for,
					// or a size, depending on the mode chosen from media.
					string exArguments = state.actionItem.arguments;
					try
					{
				        // The flags in other choose what happens when the condition holds; only
				        // one of GotoAction, ExecuteTask and SetTaskParam is prepared, in that
				        // priority, while DeleteFile is checked first in every outcome.
				        bool exDelete = state.actionItem.other.Contains("[DeleteFile]");
						bool exAction = state.actionItem.other.Contains("[GotoAction<");
				        bool exExecute = state.actionItem.other.Contains("[ExecuteTask<");
				        bool exSaveTP = state.actionItem.other.Contains("[SetTaskParam<");
				        string tGotoActionCode = "";
				        string tExecuteTaskCode = "";
				        string tExecuteParamCode = "";
				        TaskParametersItem tTaskParamFound = null;
				        TaskParametersItem tActionParamFound = null;
                        TaskExecuteState tState = null;
				        if (exAction)
				        {
				            string eMatch, eBlock;
				            // The text between "[GotoAction<" and ">]" is the action to jump to; a
				            // cloned state gets a synthetic GotoAction item with that code and
				            // arguments "true".
				            if(Strings.FindBlock("[GotoAction<", ">]", ref state.actionItem.other, out eMatch, out eBlock))
				            {
				                tGotoActionCode = eBlock;
				                tState = state.Clone();
                                tState.actionItem = new TaskActionItem(state.actionItem.code, "Goto Action " + tGotoActionCode);
                                tState.actionItem.TypeEnum = TaskActionItem.Type.GotoAction;
                                tState.actionItem.targetCode = tGotoActionCode;
                                tState.actionItem.arguments = "true";
				            }
				        }
				        else if (exExecute)
				        {
				            string eMatch, eBlock;
				            if(Strings.FindBlock("[ExecuteTask<", ">]", ref state.actionItem.other, out eMatch, out eBlock))
				            {
				                // The block is split at the first ":|:" into the task code and the
				                // parameter text, e.g. "Nightly:|:P1=2" gives "Nightly" and
				                // "P1=2".
				                tExecuteTaskCode = Strings.MidZ(eBlock, 0, eBlock.IndexOf(":|:"));
				                tExecuteParamCode = Strings.MidZ(eBlock, eBlock.IndexOf(":|:") + 3, 100000);
				                tState = state.Clone();
                                tState.actionItem = new TaskActionItem(state.actionItem.code, "Execute Task " + tExecuteTaskCode);
                                tState.actionItem.TypeEnum = TaskActionItem.Type.Task;
                                tState.actionItem.targetCode = tExecuteTaskCode;
				            }
				        }
				        else if (exSaveTP)
				        {
				            string eMatch, eBlock;
				            if(Strings.FindBlock("[SetTaskParam<", ">]", ref state.actionItem.other, out eMatch, out eBlock))
				            {
				                // The block text is the name of the parameter to write; a blank
				                // name fails before any file is checked.
				                tExecuteParamCode = eBlock.Trim();
				            }
				            if(tExecuteParamCode.Length == 0)
				            {
				                errorMessage = "Save as Task Parameter is blank!";
				                return false;
				            }
				        
				            // The parameter is set to "false" in both the task parameters and the
				            // action parameters, and created in either list if it is missing, so
				            // every path that does not overwrite it leaves "false" behind.
				            if(state.taskParams.Find(tExecuteParamCode, out tTaskParamFound))
                            {
                                tTaskParamFound.value = "false";
                            }
                            else
                            {
                                tTaskParamFound = new TaskParametersItem(tExecuteParamCode, "false");
                                state.taskParams.Add(tTaskParamFound);
                            }
				            
                            if(state.actionItem.parameters.Find(tExecuteParamCode, out tActionParamFound))
                            {
                                tActionParamFound.value = "false";
                            }
                            else
                            {
                                tActionParamFound = new TaskParametersItem(tExecuteParamCode, "false");
                                state.actionItem.parameters.Add(tActionParamFound);
                            }
				        }
					    
						// The mode comes from media in this order: [DateCompare], [AlreadyExists],
						// [Contains], [ContainsDoesNot], [FileSizeLessOrEqualTo], and otherwise a
						// plain not-exists test; when a mode's condition does not hold, control
						// falls to the end and returns true.
						if(state.actionItem.media.Contains("[DateCompare]"))
						{
							// In date mode a missing file counts as a hit, but DeleteFile and
							// SetTaskParam then just succeed and the parameter keeps "false".
							if(File.Exists(fileSource) == false) // file does not exist
							{
							    if (exDelete)
							    {
							        errorMessage = "";
							        return true;
							    }
							    else if (exSaveTP)
						        {
    								errorMessage = "";
    								return true;
						        }
						        else if (exAction)
						        {
						            return ExecuteGotoAction(tState, out errorMessage);
						        }
						        else if (exExecute)
						        {
						            return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						        }
								else if (state.queryCombMode == 2)
								{
									errorMessage = "<CONTINUE>";
									return false;
								}
								else
								{
									errorMessage = "<EXIT>";
									return false;
								}
							}
							// file exists
							
							exArguments = exArguments.Trim();
							
							// An argument of the form _Expression(X) is replaced by the formatted
							// result of evaluating X, the text after the first "(" with the final
							// character removed.
							if (exArguments.StartsWith("_Expression("))
                            {
                                string eVar1 = Strings.MidZ(exArguments, exArguments.IndexOf("(") + 1, exArguments.Length);
                                eVar1 = Strings.MidZ(eVar1.Trim(), 0, eVar1.Trim().Length - 1);
                                exArguments = Strings.FormatObject(ExpressionEval(state, eVar1, null));
                            }

							// The last write time is read in local time, matching the DateTime.Now
							// and parsed dates it is compared with.
							DateTime tFileDt = File.GetLastWriteTime(fileSource);

							// With no argument, the condition is that Data.ValDate of the file's
							// time is before Data.ValDate of now.
							if (exArguments.Trim().Length == 0)
							{
								if (Data.ValDate(tFileDt) < Data.ValDate(DateTime.Now))
								{
		                            if (exDelete)
		                            {
		                                File.Delete(fileSource);
		                                errorMessage = "";
		                                return true;
		                            }
		                            else if(exSaveTP)
        						    {
								        tTaskParamFound.value = "true";
								        tActionParamFound.value = "true";
										errorMessage = "";
										return true;
						            }
						            else if (exAction)
						            {
						                return ExecuteGotoAction(tState, out errorMessage);
						            }
						            else if (exExecute)
						            {
						                return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						            }
									else if (state.queryCombMode == 2)
									{
										errorMessage = "<CONTINUE>";
										return false;
									}
									else
									{
										errorMessage = "<EXIT>";
										return false;
									}
								}
							}
							else if(tFileDt < Data.ValDateTime(exArguments))
							{
		                        // With an argument, the condition is that the file was last
		                        // written before the date and time parsed from it.
		                        if (exDelete)
	    	                    {
	        	                    File.Delete(fileSource);
	            	                errorMessage = "";
	                	            return true;
	                    	    }
								 else if(exSaveTP)
        						 {
								     tTaskParamFound.value = "true";
								     tActionParamFound.value = "true";
									 errorMessage = "";
									 return true;
						         }
						         else if (exAction)
						         {
						             return ExecuteGotoAction(tState, out errorMessage);
						         }
						         else if (exExecute)
						         {
						             return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						         }
								 else if (state.queryCombMode == 2)
								 {
									errorMessage = "<CONTINUE>";
									return false;
								 }
								 else
								 {
									errorMessage = "<EXIT>";
									return false;
								 }
							}
						}
						else if(state.actionItem.media.Contains("[AlreadyExists]"))
						{
							// In this mode an existing file is the hit; SetTaskParam stores the
							// whole file text instead of "true".
							if(File.Exists(fileSource)) // file exists
							{
							    if (exDelete)
	    	                    {
	        	                    File.Delete(fileSource);
	            	                errorMessage = "";
	                	            return true;
	                    	    }
	                    	    else if(exSaveTP)
        						{
        						    string eValue = File.ReadAllText(fileSource);
								    tTaskParamFound.value = eValue;
								    tActionParamFound.value = eValue;
									errorMessage = "";
									return true;
						        }
						        else if (exAction)
						        {
						            return ExecuteGotoAction(tState, out errorMessage);
						        }
						        else if (exExecute)
						        {
						            return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						        }
								else if (state.queryCombMode == 2)
								{
									errorMessage = "<CONTINUE>";
									return false;
								}
								else
								{
									errorMessage = "<EXIT>";
									return false;
								}
							}
							// file does not exist
							if (exDelete | exAction | exExecute)
							{
							    errorMessage = "";
							    return true;
							}
							else if (exSaveTP)
						    {
							    tTaskParamFound.value = "";
							    tActionParamFound.value = "";
								errorMessage = "";
								return true;
						    }
						}
						else if(state.actionItem.media.Contains("[Contains]"))
						{
							if(File.Exists(fileSource)) // file exists
							{
								// The whole file is read as text and searched with an ordinal,
								// case-sensitive string.Contains.
								string fileContent = File.ReadAllText(fileSource);
								// An empty argument with an empty file counts as a hit.
								if(exArguments.Length == 0 && fileContent.Length == 0)
								{
                            	    if (exDelete)
	    	                        {
	        	                        errorMessage = "";
	            	                    return true;
	                    	        }
	                    	        else if(exSaveTP)
        							{
								        tTaskParamFound.value = "true";
								        tActionParamFound.value = "true";
										errorMessage = "";
										return true;
						            }
						            else if (exAction)
						            {
						                return ExecuteGotoAction(tState, out errorMessage);
						            }
						            else if (exExecute)
						            {
						                return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						            }
									else if (state.queryCombMode == 2)
									{
										errorMessage = "<CONTINUE>";
										return false;
									}
									else
									{
										errorMessage = "<EXIT>";
										return false;
									}
								}
								// string.Contains("") is true, so an empty argument counts as a
								// hit for any existing file.
								if(fileContent.Contains(exArguments))
								{
                            	    if (exDelete)
	    	                        {
	        	                        File.Delete(fileSource);
	            	                    errorMessage = "";
	                	                return true;
	                    	        }
	                    	        else if(exSaveTP)
        							{
								        tTaskParamFound.value = "true";
								        tActionParamFound.value = "true";
										errorMessage = "";
										return true;
						            }
						            else if (exAction)
						            {
						                return ExecuteGotoAction(tState, out errorMessage);
						            }
						            else if (exExecute)
						            {
						                return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						            }
									else if (state.queryCombMode == 2)
									{
										errorMessage = "<CONTINUE>";
										return false;
									}
									else
									{
										errorMessage = "<EXIT>";
										return false;
									}
								}
							}
							else
							{
							    // file does not exist
							    if (exDelete | exAction | exExecute | exSaveTP)
							    {
							        errorMessage = "";
							        return true;
							    }
							}
						}
						else if(state.actionItem.media.Contains("[ContainsDoesNot]"))
						{
							if(File.Exists(fileSource)) // file exists
							{
								string fileContent = File.ReadAllText(fileSource);
								// The hit is the text being absent, except that an empty argument
								// never hits because every string contains "", and an empty file
								// does hit whenever the argument is non-empty.
								if((exArguments.Length > 0 || fileContent.Length > 0) && !fileContent.Contains(exArguments))
								{
                            	    if (exDelete)
	    	                        {
	        	                        File.Delete(fileSource);
	            	                    errorMessage = "";
	                	                return true;
	                    	        }
	                    	        else if(exSaveTP)
        							{
								        tTaskParamFound.value = "true";
								        tActionParamFound.value = "true";
										errorMessage = "";
										return true;
						            }
						            else if (exAction)
						            {
						                return ExecuteGotoAction(tState, out errorMessage);
						            }
						            else if (exExecute)
						            {
						                return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						            }
									else if (state.queryCombMode == 2)
									{
										errorMessage = "<CONTINUE>";
										return false;
									}
									else
									{
										errorMessage = "<EXIT>";
										return false;
									}
								}
							}
							else
							{
							    // file does not exists
							    if(exDelete | exAction | exExecute | exSaveTP)
							    {
							        errorMessage = "";
							        return true;
							    }
								else if (state.queryCombMode == 2)
								{
									errorMessage = "<CONTINUE>";
									return false;
								}
								else
								{
									errorMessage = "<EXIT>";
									return false;
								}
							}
						}
						else if(state.actionItem.media.Contains("[FileSizeLessOrEqualTo]"))
						{
							if(File.Exists(fileSource)) // file exists
							{
								FileInfo fileInfo = new FileInfo(fileSource);
								// A "k" multiplies by 1024 and an "m" by 1024 × 1024, so "10k"
								// leaves "10" and gives 10240 bytes; "m" is checked second, so it
								// wins when both letters appear.
								long byteCheck = Data.ValLong(exArguments);
								if(exArguments.Contains("k"))
								{
									byteCheck = Data.ValLong(exArguments.ToLower().Replace("k","").Replace("kb","")) * 1024;
								}
								if(exArguments.Contains("m"))
								{
									byteCheck = Data.ValLong(exArguments.ToLower().Replace("m","").Replace("mb","")) * 1024 * 1024;
								}
								// A file no larger than the limit is the hit; a larger file falls
								// through to success.
								if(fileInfo.Length <= byteCheck)
								{
                            	    if (exDelete)
	    	                        {
	        	                        File.Delete(fileSource);
	            	                    errorMessage = "";
	                	                return true;
	                    	        }
	                    	        else if(exSaveTP)
        							{
								        tTaskParamFound.value = "true";
								        tActionParamFound.value = "true";
										errorMessage = "";
										return true;
						            }
						            else if (exAction)
						            {
						                return ExecuteGotoAction(tState, out errorMessage);
						            }
						            else if (exExecute)
						            {
						                return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						            }
									else if (state.queryCombMode == 2)
									{
										errorMessage = "<CONTINUE>";
										return false;
									}
									else
									{
										errorMessage = "<EXIT>";
										return false;
									}
								}
							}
							else
							{
							    // file does not exists
							    if (exDelete | exAction | exExecute | exSaveTP)
							    {
							        errorMessage = "";
							        return true;
							    }
								else if (state.queryCombMode == 2)
								{
									errorMessage = "<CONTINUE>";
									return false;
								}
								else
								{
									errorMessage = "<EXIT>";
									return false;
								}
							}
						}
						else
						{
							// In the default mode the hit is the file being absent; DeleteFile
							// then just succeeds, and SetTaskParam records "true".
							if(File.Exists(fileSource) == false) // file does not exist
							{
                            	if (exDelete)
	    	                    {
	        	                    errorMessage = "";
	            	                return true;
	                    	    }
	                    	    else if(exSaveTP)
        						{
								    tTaskParamFound.value = "true";
								    tActionParamFound.value = "true";
									errorMessage = "";
									return true;
						        }
						        else if (exAction)
						        {
						            return ExecuteGotoAction(tState, out errorMessage);
						        }
						        else if (exExecute)
						        {
						            return ExecuteTask(tState, tExecuteParamCode, out errorMessage);
						        }
								else if (state.queryCombMode == 2)
								{
									errorMessage = "<CONTINUE>";
									return false;
								}
								else
								{
									errorMessage = "<EXIT>";
									return false;
								}
							}
						}
					}
					catch (Exception eRead)
					{
						// An exception in any mode, including a failed delete or read, is reported
						// as an error rather than as <EXIT> or <CONTINUE>.
						errorMessage = "Failed file exists check " + fileSource + "\r\n" + eRead.Message;
						return false;
					}
				}
				break;
			}
			// Reached by every branch that ends in break, which counts as success.
			return true;
		}
		
		/// <summary>
		/// Returns whether a file passes the criterion named in media, using the
		/// _FileFilterCriteria parameter as its value; the first criterion marker found decides, no
		/// marker lets every file pass, and any exception rejects the file.
		/// </summary>
		bool _ExecuteFileFilterIsTrue(TaskExecuteState state, string fileSource)
		{
			try
			{
    			string exArguments = state.actionItem.parameters.FindValue("_FileFilterCriteria", "").Trim();
    
                // The _Expression(...) form is evaluated here on each call, so in wildcard mode it
                // is evaluated once for every candidate file.
                if (exArguments.StartsWith("_Expression("))
                {
                    string eVar1 = Strings.MidZ(exArguments, exArguments.IndexOf("(") + 1, exArguments.Length);
                    eVar1 = Strings.MidZ(eVar1.Trim(), 0, eVar1.Trim().Length - 1);
                    exArguments = Strings.FormatObject(ExpressionEval(state, eVar1, null));
                }

				if(state.actionItem.media.Contains("[CriteriaFileSizeLessOrEqualTo]"))
				{
					if(File.Exists(fileSource)) // file exists
					{
						// With a size criterion set but a blank value, the file is rejected rather
						// than compared with a size of zero.
						if (exArguments.Length == 0 )
                        {
                            return false;
                        }

						FileInfo fileInfo = new FileInfo(fileSource);
						long byteCheck = Data.ValLong(exArguments);
						// Units follow the same rule as the size mode above, e.g. "2k" gives 2048
						// bytes, and the last checked letter wins.
						if(exArguments.Contains("k"))
						{
							byteCheck = Data.ValLong(exArguments.ToLower().Replace("k","").Replace("kb","")) * 1024;
						}
						if(exArguments.Contains("m"))
						{
							byteCheck = Data.ValLong(exArguments.ToLower().Replace("m","").Replace("mb","")) * 1024 * 1024;
						}
						return fileInfo.Length <= byteCheck;
					}
					else
					{
						return false;
					}
				}
				if(state.actionItem.media.Contains("[CriteriaFileSizeGreaterOrEqualTo]"))
				{
					if(File.Exists(fileSource)) // file exists
					{
						if (exArguments.Length == 0 )
                        {
                            return false;
                        }
						
						FileInfo fileInfo = new FileInfo(fileSource);
						long byteCheck = Data.ValLong(exArguments);
						if(exArguments.Contains("k"))
						{
							byteCheck = Data.ValLong(exArguments.ToLower().Replace("k","").Replace("kb","")) * 1024;
						}
						if(exArguments.Contains("m"))
						{
							byteCheck = Data.ValLong(exArguments.ToLower().Replace("m","").Replace("mb","")) * 1024 * 1024;
						}
						// The comparison includes equality, so a file of exactly the limit passes
						// both the less-or-equal and the greater-or-equal criteria.
						return fileInfo.Length >= byteCheck;
					}
					else
					{
						return false;
					}
				}
				if(state.actionItem.media.Contains("[CriteriaDateCompare]"))
				{
					if(File.Exists(fileSource)) // file exists
					{
						DateTime tFileDt = File.GetLastWriteTime(fileSource);
						
						// A blank value means the file must have been last written before today,
						// using the same Data.ValDate comparison as the date mode.
						if (exArguments.Trim().Length == 0)
						{
							return Data.ValDate(tFileDt) < Data.ValDate(DateTime.Now);
						}
						else
						{
							return tFileDt < Data.ValDateTime(exArguments);
						}
					}
					// A missing file fails the date criterion, as it does the size criteria.
					return false;
				}
				
				// With no criterion marker in media, every file passes.
				return true;
			}
			catch
			{
				// Any exception while checking, such as an unreadable file or a failed expression,
				// makes the file count as not passing.
				return false;
			}
		}
	}
}
