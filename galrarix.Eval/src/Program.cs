/*
 * Automates Excel through COM late binding to open a workbook, fill in cells, recalculate, run
 * add-in macros, show, hide or delete worksheets, and then write the result to one or more output
 * files. ExcelExport does all of this in one pass. It starts an Excel instance and identifies its
 * EXCEL process, configures the application, and can reload the add-in and log on. It then opens
 * the source, applies edits and sheet rules, writes each output, and can finally save over the
 * source. Every exit after Excel has started goes through ExcelClose with the same process,
 * application, workbook and add-in objects. The returned string is empty on success; otherwise it
 * holds export errors, macro write-back results or an error message, in that order of precedence.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;

namespace galrarix.Eval
{
	public partial class Library
	{
		/// <summary>
		/// Several parameters carry small formats. outFileNameP lists output paths separated by a
		/// tab or "&gt;&gt;&gt;". sheetName is a "|" separated list of worksheets, or
		/// "activesheet"/"default", and may contain the "[_DELETE]" marker. Each setValues entry is
		/// "address=value" or "Sheet!address=value". slMacros is "&lt;ALL&gt;" or a "," or "|"
		/// separated list of "Sheet:Name" items. An output path equal to inFileName causes a
		/// save-over of the source.
		/// </summary>
		public string ExcelExport(string inFileName, string inFileNamePwd, string outFileNameP, string sheetName, string sheetNameActiveSet, string[] setValues, string userName, string password,
																   bool doCalculate, bool detachSLFormulas, bool loadAddIn, bool visible, bool isWindowsService, bool saveFile, string instanceId, string slMacros)
		{
			// Holds the application's Calculation mode once it is read after setup. Until then it
			// stays 0, and that is the value ExcelClose receives when the add-in check fails or
			// when an exception occurs before the mode is read.
			int calcMethod = 0;
			bool activeSheetNotExist = true;
			string ret;
			object oTemp = null;
			object oWbk = null;
			object oAdi = null;
			// Step trail: each stage appends its label before it runs, for example
			// "DisplayAlerts,UserControl,Interactive,". The outer catch appends this trail to the
			// error text, so the last label shows the step that failed.
			string excelInfo = "";
			// The EXCEL process that this call started, or null if it could not be told apart from
			// processes that were already running. It is handed to ExcelClose on every exit.
			Process eProc = null;
			if (!File.Exists(inFileName))
			{
				ret = "Error Source file not exist: " + inFileName;
				return ret;
			}
			int b;
			int a;
			string slMacrosRes = "";
			string exportErr = "";
			// ">>>" is an alternative separator for outputs. It is turned into a tab so that a
			// single Split handles both forms. For example "C:\r\a.pdf>>>C:\r\a.xlsx" becomes two
			// entries.
			if (outFileNameP.Contains(">>>"))
			{
				outFileNameP = outFileNameP.Replace(">>>", "\t");
			}
			char[] tc = new char[1];
			char chC = '\u0009';
			tc[0] = chC;
			// Entries are only trimmed later, in the open check and the export loop. An empty
			// entry (for example from a trailing separator) matches no extension and has zero
			// length, so the export loop writes nothing for it.
			string[] outFilesTempA = outFileNameP.Split(tc);
			try
			{
				// Takes a snapshot of the EXCEL processes before and after CreateObject. The
				// process that appears only in the second list is taken to be the instance created
				// here.
				Process[] pArr1 = Process.GetProcessesByName("EXCEL");
				oTemp = Microsoft.VisualBasic.Interaction.CreateObject("Excel.Application", "");
				Process[] pArr2 = Process.GetProcessesByName("EXCEL");

				try
				{
					// With several processes afterwards, the first one whose Id is absent from the
					// earlier snapshot is chosen. If every Id was already present, eProc stays
					// null. With exactly one process, that one is taken even if it existed before.
					// With none, indexing throws, the inner catch swallows the exception, and
					// eProc stays null.
					if (pArr2.Length > 1)
					{

						for (a = 0; a <= pArr2.Length - 1; a++)
						{
							bool alreadyOpen = false;

							for (b = 0; b <= pArr1.Length - 1; b++)
							{
								if (pArr1[b].Id == pArr2[a].Id)
								{
									alreadyOpen = true;
									break;
								}
								else if (b == pArr1.Length)
								{
									break;
								}
							}

							if (!alreadyOpen)
							{
								eProc = pArr2[a];
								break;
							}
						}
					}
					else
					{
						eProc = pArr2[0];
					}
				}
				catch (Exception ex)
				{
				}
			}
			catch (Exception ex)
			{
				// Only CreateObject or GetProcessesByName failures reach this catch, because
				// process selection has its own catch. Nothing has been opened at this point, so
				// the method returns without calling ExcelClose.
				ret = "Error Excel may not be installed or there is a setup issue " + "\r\n" + ex.Message;
				return ret;
			}
			try
			{
				excelInfo = excelInfo + "DisplayAlerts,";
				// The same flag drives alerts, user control, interactivity and visibility. A
				// hidden run (visible false) therefore also suppresses dialogs that could block
				// the automation.
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "DisplayAlerts", new object[] { visible }, null, null);
				excelInfo = excelInfo + "UserControl,";
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "UserControl", new object[] { visible }, null, null);
				excelInfo = excelInfo + "Interactive,";
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "Interactive", new object[] { visible }, null, null);
				excelInfo = excelInfo + "Visible,";
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "Visible", new object[] { visible }, null, null);
				excelInfo = excelInfo + "Workbooks.Add,";
				// Adds a blank workbook before the add-in, logon and open steps. The workbook used
				// later is read from ActiveWorkbook after the source is opened, so it is the
				// source and not this blank one.
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null), null, "Add", new object[] { Type.Missing }, null, null, null, true);
				try
				{
					// Failures of these two setters are ignored. No later step reads these
					// properties.
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "PrintCommunication", new object[] { visible }, null, null);
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "AlertBeforeOverwriting", new object[] { visible }, null, null);
				}
				catch (Exception ex)
				{
				}
				if (loadAddIn == true)
				{
					// At present only one Add-In has an impact - the logon process. The others run methods within the worksheet.
					bool isLoaded = false;

					try
					{
						excelInfo = excelInfo + "AddIns.Count,";
						int aICnt;
						// First pass: looks for an add-in whose Name contains "galrarix.xladdin",
						// compared case-insensitively, and that is already Installed. A match is
						// switched off and back on, stored in oAdi, and ends the search. The index
						// runs 1-based, up to Count, as the AddIns collection expects.
						int maxAddIn = Convert.ToInt32(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", new object[0], null, null, null), null, "Count", new object[0], null, null, null));
						for (aICnt = 1; aICnt <= maxAddIn; aICnt++)
						{
							object[] LateIndexSetGetArgsADG;
							bool[] LateIndexSetGetCopyBackADG;
							object AddInADG;
							LateIndexSetGetArgsADG = new object[] { aICnt };
							LateIndexSetGetCopyBackADG = new bool[] { true };
							AddInADG = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsADG, null, null, LateIndexSetGetCopyBackADG);

							// The index argument is passed with a true copy-back flag, so
							// NewLateBinding may write it back after the call; this block then
							// reloads aICnt from the argument array. Every indexed call below uses
							// the same pattern: a one-element argument array, a copy-back flag,
							// then reassignment.
							if (LateIndexSetGetCopyBackADG[0])
							{
								aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsADG[0], typeof(int));
							}

							if (Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(AddInADG, null, "Name", new object[0], null, null, null).ToString().ToLower().Contains("galrarix.XLAddin".ToLower()))
							{
								object[] LateIndexSetGetArgsCKH;
								bool[] LateIndexSetGetCopyBackCKH;
								object AdiCKH;
								LateIndexSetGetArgsCKH = new object[] { aICnt };
								LateIndexSetGetCopyBackCKH = new bool[] { true };
								AdiCKH = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsCKH, null, null, LateIndexSetGetCopyBackCKH);

								if (LateIndexSetGetCopyBackCKH[0])
								{
									aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsCKH[0], typeof(int));
								}

								if (Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(AdiCKH, null, "Installed", new object[0], null, null, null)))
								{
									isLoaded = true;
									object[] LateIndexSetGetArgsGCT;
									bool[] LateIndexSetGetCopyBackGCT;
									object LateIndexSetGetAutoCP;
									LateIndexSetGetArgsGCT = new object[] { aICnt };
									LateIndexSetGetCopyBackGCT = new bool[] { true };
									LateIndexSetGetAutoCP = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsGCT, null, null, LateIndexSetGetCopyBackGCT);

									if (LateIndexSetGetCopyBackGCT[0])
									{
										aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsGCT[0], typeof(int));
									}

									oAdi = LateIndexSetGetAutoCP;
									// Setting Installed to false and then to true on the same
									// add-in reloads it inside this Excel instance. The logon
									// macro run below relies on the add-in being active.
									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsGCT, null, null, LateIndexSetGetCopyBackGCT), null, "Installed", new object[] { false }, null, null, false, true);
									object[] LateIndexSetGetArgsWUF;
									bool[] LateIndexSetGetCopyBackWUF;
									object LateIndexSetGetAutoCP2;
									LateIndexSetGetArgsWUF = new object[] { aICnt };
									LateIndexSetGetCopyBackWUF  = new bool[] { true };
									LateIndexSetGetAutoCP2 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns",  LateIndexSetGetArgsWUF, null, null, LateIndexSetGetCopyBackWUF );

									if (LateIndexSetGetCopyBackWUF [0])
									{
										aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsWUF[0], typeof(int));
									}

									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP2, null, "Installed", new object[] { true }, null, null, false, true);
									break;
								}
							}
						}

						// Second pass, reached only when no matching add-in was Installed. It
						// takes the first add-in whose name matches, whatever its Installed state,
						// and performs the same false-then-true toggle, which leaves it Installed.
						if (!isLoaded)
						{
							maxAddIn = Convert.ToInt32(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", new object[0], null, null, null), null, "Count", new object[0], null, null, null));
							for (aICnt = 1; aICnt <= maxAddIn; aICnt++)
							{
								object[] LateIndexSetGetArgsZWR;
								bool[] LateIndexSetGetCopyBackZWR;
								object AddInZWR;
								LateIndexSetGetArgsZWR = new object[] { aICnt };
								LateIndexSetGetCopyBackZWR = new bool[] { true };
								AddInZWR = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsZWR, null, null, LateIndexSetGetCopyBackZWR);

								if (LateIndexSetGetCopyBackZWR[0])
								{
									aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZWR[0], typeof(int));
								}

								if (Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(AddInZWR, null, "Name", new object[0], null, null, null).ToString().ToLower().Contains("galrarix.XLAddin".ToLower()))
								{
									isLoaded = true;
									object[] LateIndexSetGetArgsZCY;
									bool[] LateIndexSetGetCopyBackZCY;
									object LateIndexSetGetAutoCP3;
									LateIndexSetGetArgsZCY = new object[] { aICnt };
									LateIndexSetGetCopyBackZCY = new bool[] { true };
									LateIndexSetGetAutoCP3 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsZCY, null, null, LateIndexSetGetCopyBackZCY);

									if (LateIndexSetGetCopyBackZCY[0])
									{
										aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZCY[0], typeof(int));
									}

									oAdi = LateIndexSetGetAutoCP3;
									object[] LateIndexSetGetArgsODE;
									bool[] LateIndexSetGetCopyBackODE;
									object LateIndexSetGetAutoCP4;
									LateIndexSetGetArgsODE = new object[] { aICnt };
									LateIndexSetGetCopyBackODE = new bool[] { true };
									LateIndexSetGetAutoCP4 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsODE, null, null, LateIndexSetGetCopyBackODE);

									if (LateIndexSetGetCopyBackODE[0])
									{
										aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsODE[0], typeof(int));
									}

									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP4, null, "Installed", new object[] { false }, null, null, false, true);
									object[] LateIndexSetGetArgsSIG;
									bool[] LateIndexSetGetCopyBackSIG;
									object LateIndexSetGetAutoCP5;
									LateIndexSetGetArgsSIG = new object[] { aICnt };
									LateIndexSetGetCopyBackSIG = new bool[] { true };
									LateIndexSetGetAutoCP5 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "AddIns", LateIndexSetGetArgsSIG, null, null, LateIndexSetGetCopyBackSIG);

									if (LateIndexSetGetCopyBackSIG[0])
									{
										aICnt = (int)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsSIG[0], typeof(int));
									}

									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP5, null, "Installed", new object[] { true }, null, null, false, true);
									break;
								}
							}
						}
					}
					catch (Exception ex)
					{
					}

					// Any exception during the two passes is swallowed and leaves isLoaded false.
					// A missing or failing add-in therefore ends the method here with an error,
					// after closing Excel.
					if (!isLoaded)
					{
						ret = "Error Excel Jalranex addin not found. Sign in with the correct automation user account and re-install the addin";
						ExcelClose(ref eProc, ref oTemp, ref oWbk, ref oAdi, loadAddIn, isWindowsService, calcMethod);
						return ret;
					}
				}
				excelInfo = excelInfo + "ScreenUpdating,";
				// The trail label says ScreenUpdating, but Interactive is also set again here.
				// Both follow the visible flag.
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "Interactive", new object[] { visible }, null, null);
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "ScreenUpdating", new object[] { visible }, null, null);
				try
				{
					// Optional setting. A failure is ignored and the run continues.
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "IgnoreRemoteRequests", new object[] { true }, null, null);
				}
				catch (Exception ex)
				{
				}
				// Saves the current Calculation mode so that it can be restored after the edits.
				// If doCalculate is set, the mode is then switched to -4135 while cells are
				// written and macros run.
				calcMethod = Convert.ToInt32(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Calculation", new object[0], null, null, null));
				if (doCalculate == true)
				{
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "Calculation", new object[] { -4135 }, null, null);
				}

				try
				{
					// Runs the add-in macro mdSetLogonDetails with the user name and password, but
					// only when a user name is given. Any exception in this block is returned as a
					// logon error and closes Excel. A null userName throws on Length and takes the
					// same path.
					if (userName.Length > 0)
					{
						excelInfo = excelInfo + "Logon,";
						object[] LateCallArgsHZK;
						bool[] LateCallCopyBackHZK;
						LateCallArgsHZK = new object[] { "mdSetLogonDetails", userName, password };
						LateCallCopyBackHZK = new bool[] { false, true, true };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Run", LateCallArgsHZK, null, null, LateCallCopyBackHZK, true);

						if (LateCallCopyBackHZK[1])
						{
							userName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsHZK[1], typeof(string));
						}

						if (LateCallCopyBackHZK[2])
						{
							password = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsHZK[2], typeof(string));
						}
					}
				}
				catch (Exception ex)
				{
					ret = "Error Excel addin logon failed. Check the addin is installed correctly for the desired automation user account " + "\r\n" + ex.Message;
					ExcelClose(ref eProc, ref oTemp, ref oWbk, ref oAdi, loadAddIn, isWindowsService, calcMethod);
					return ret;
				}

				try
				{
					// Runs mdSetInstance only for a non-empty instanceId. Errors here are ignored,
					// including a null instanceId, and the run continues without an instance.
					if (instanceId.Length > 0)
					{
						object[] LateCallArgsEDI;
						bool[] LateCallCopyBackEDI;
						LateCallArgsEDI = new object[] { "mdSetInstance", instanceId, userName, password };
						LateCallCopyBackEDI = new bool[] { false, true, true, true };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Run", LateCallArgsEDI, null, null, LateCallCopyBackEDI, true);

						if (LateCallCopyBackEDI[1])
						{
							instanceId = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsEDI[1], typeof(string));
						}

						if (LateCallCopyBackEDI[2])
						{
							userName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsEDI[2], typeof(string));
						}

						if (LateCallCopyBackEDI[3])
						{
							password = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsEDI[3], typeof(string));
						}
					}
				}
				catch (Exception ex)
				{
				}
				excelInfo = excelInfo + "Workbooks.Open,";
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "DisplayAlerts", new object[] { visible }, null, null);
				bool isOpen = false;


				// The substring check is only a quick filter. isOpen becomes true only when a
				// trimmed output entry equals inFileName exactly, ignoring case. The source is
				// then opened with ReadOnly false, so a later save-over can replace it.
				if (outFileNameP.ToLower().Contains(inFileName.ToLower()))   // inFileName must exist in outFileNameP for isOpen logic to work.
				{
					b = outFilesTempA.Length - 1;
					for (a = 0; a <= b; a++)
					{
						if (outFilesTempA[a].Trim().Equals(inFileName, StringComparison.OrdinalIgnoreCase))
						{
							isOpen = true;
							// Opened read-write so the original file can be overwritten.
							if (inFileNamePwd.Length > 0)
							{
								// Opens with the password as the fifth Workbooks.Open argument. On
								// failure, the open is retried without a password, and an
								// exception from the retry propagates to the outer catch. Both
								// branches break out of the output loop, so the plain open below
								// runs only when inFileNamePwd is empty.
								try
								{
									object LateIndexSetWGD;
									LateIndexSetWGD = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
									object[] LateIndexSetGetArgsTXB;
									bool[] LateIndexSetGetCopyBackTXB;
									LateIndexSetGetArgsTXB = new object[] { inFileName, Type.Missing, false, Type.Missing, inFileNamePwd };
									LateIndexSetGetCopyBackTXB = new bool[] { true, false, false, false, true };
									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetWGD, null, "Open", LateIndexSetGetArgsTXB, null, null, LateIndexSetGetCopyBackTXB, true);

									if (LateIndexSetGetCopyBackTXB[0])
									{
										inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsTXB[0], typeof(string));
									}

									if (LateIndexSetGetCopyBackTXB[4])
									{
										inFileNamePwd = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsTXB[4], typeof(string));
									}

									break;
								}
								catch (Exception ex)
								{
									object LateIndexSetVPI;
									LateIndexSetVPI = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
									object[] LateIndexSetGetArgsYPZ;
									bool[] LateIndexSetGetCopyBackYPZ;
									LateIndexSetGetArgsYPZ = new object[] { inFileName, Type.Missing, false };
									LateIndexSetGetCopyBackYPZ = new bool[] { true, false, false };
									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetVPI, null, "Open", LateIndexSetGetArgsYPZ, null, null, LateIndexSetGetCopyBackYPZ, true);

									if (LateIndexSetGetCopyBackYPZ[0])
									{
										inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsYPZ[0], typeof(string));
									}

									break;
								}
							}
							// Same read-write open without a password, used when none was
							// supplied.
							object LateIndexSetWAR;
							LateIndexSetWAR = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
							object[] LateIndexSetGetArgsGJI;
							bool[] LateIndexSetGetCopyBackGJI;
							LateIndexSetGetArgsGJI = new object[] { inFileName, Type.Missing, false };
							LateIndexSetGetCopyBackGJI = new bool[] { true, false, false };
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetWAR, null, "Open", LateIndexSetGetArgsGJI, null, null, LateIndexSetGetCopyBackGJI, true);
							if (LateIndexSetGetCopyBackGJI[0])
							{
								inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsGJI[0], typeof(string));
							}

							break;
						}
					}
				}



				// Any source that does not appear among the outputs is opened with ReadOnly true.
				// The password fallback works as in the read-write case. These opens have no catch
				// of their own apart from the password retry, so a failure returns the general
				// error message.
				if (!isOpen)
				{
					if (inFileNamePwd.Length > 0)
					{
						try
						{
							object LateIndexSetZZM;
							LateIndexSetZZM = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
							object[] LateIndexSetGetArgsUZM;
							bool[] LateIndexSetGetCopyBackUZM;
							LateIndexSetGetArgsUZM = new object[] { inFileName, Type.Missing, true, Type.Missing, inFileNamePwd };
							LateIndexSetGetCopyBackUZM = new bool[] { true, false, false, false, true };
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetZZM, null, "Open", LateIndexSetGetArgsUZM, null, null, LateIndexSetGetCopyBackUZM, true);

							if (LateIndexSetGetCopyBackUZM[0])
							{
								inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsUZM[0], typeof(string));
							}

							if (LateIndexSetGetCopyBackUZM[4])
							{
								inFileNamePwd = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsUZM[4], typeof(string));
							}
						}
						catch (Exception ex)
						{
							object LateIndexSetVOB;
							LateIndexSetVOB = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
							object[] LateIndexSetGetArgsDFC;
							bool[] LateIndexSetGetCopyBackDFC;
							LateIndexSetGetArgsDFC = new object[] { inFileName, Type.Missing, true };
							LateIndexSetGetCopyBackDFC = new bool[] { true, false, false };
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetVOB, null, "Open", LateIndexSetGetArgsDFC, null, null, LateIndexSetGetCopyBackDFC, true);

							if (LateIndexSetGetCopyBackDFC[0])
							{
								inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsDFC[0], typeof(string));
							}
						}
					}
					else
					{
						object LateIndexSetHME;
						LateIndexSetHME = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Workbooks", new object[0], null, null, null);
						object[] LateIndexSetGetArgsXFG;
						bool[] LateIndexSetGetCopyBackXFG;
						LateIndexSetGetArgsXFG = new object[] { inFileName, Type.Missing, true };
						LateIndexSetGetCopyBackXFG = new bool[] { true, false, false };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetHME, null, "Open", LateIndexSetGetArgsXFG, null, null, LateIndexSetGetCopyBackXFG, true);
						if (LateIndexSetGetCopyBackXFG[0])
						{
							inFileName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsXFG[0], typeof(string));
						}
					}

				}
				Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "DisplayAlerts", new object[] { visible }, null, null);
				// Workbooks.Open makes the opened file the active workbook, so oWbk is the source.
				// Every later sheet lookup, macro target and save uses this object.
				oWbk = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "ActiveWorkbook", new object[0], null, null, null);
				bool activeSheetDelete = false;
				// "[_DELETE]" is stripped from the name list and switches the sheet step from
				// hiding unlisted sheets to deleting them. For example "Summary|Detail[_DELETE]"
				// keeps Summary and Detail and deletes the other worksheets.
				if (sheetName.Contains("[_DELETE]"))
				{
					sheetName = sheetName.Replace("[_DELETE]", "");
					activeSheetDelete = true;
				}
				string activeSheetNameOrg = "";
				try
				{
					excelInfo = excelInfo + "ActiveSheet.Name,";
					activeSheetNameOrg = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "ActiveSheet", new object[0], null, null, null), null, "Name", new object[0], null, null, null));
					// Records the sheet that was active on open. The names "activesheet" and
					// "default" are replaced by it. It is also used as the fallback for sheetName
					// after the sheet step.
					if (sheetName.Trim().ToLower().Equals("activesheet") | sheetName.Trim().ToLower().Equals("default"))
					{
						sheetName = activeSheetNameOrg;
					}
				}
				catch (Exception ex)
				{
				}
				// A null setValues array, or null and empty entries, are skipped. Each entry runs
				// in its own try, so one bad address or value does not stop the remaining entries.
				if (setValues is null == false)
				{
					foreach (string perSetV in setValues)
					{
						try
						{
							if (perSetV is null)
							{
								continue;
							}
							if (perSetV.Length == 0)
							{
								continue;
							}
							int equalPos;
							equalPos = perSetV.IndexOf("=");
							// An entry is skipped when it has no "=" or when "=" is its first
							// character, because there would be no address. Only the first "="
							// splits the entry, so the value itself may contain further "="
							// characters.
							if (equalPos <= 0)
							{
								continue;
							}
							string addr;
							addr = (perSetV.Substring(0, equalPos)).Trim();
							string val;
							// Mid is 1-based, so equalPos + 2 is the character right after "=".
							// For "B2=42", equalPos is 1 and Mid(s, 3, 10000) gives "42". Values
							// are cut at 10000 characters.
							val = Microsoft.VisualBasic.Strings.Mid(perSetV, equalPos + 2, 10000);
							// "Data!B2=42" is split at the first "!" into sheet "Data" and address
							// "B2". The sheet is activated through Application.Sheets, so the
							// Range calls below resolve against it.
							if (addr.Contains("!"))
							{
								equalPos = addr.IndexOf("!");
								string addrSheet;
								addrSheet = (addr.Substring(0, equalPos)).Trim();
								addr = (addr.Substring(equalPos + 1)).Trim();
								if (addrSheet.Length > 0)
								{
									excelInfo = excelInfo + "SetV=" + addrSheet + ",";
									object[] LateAddressSetArgsEYZ;
									bool[] LateAddressSetCopyBackEYZ;
									object AutoActivateEYZ;
									LateAddressSetArgsEYZ = new object[] { addrSheet };
									LateAddressSetCopyBackEYZ = new bool[] { true };
									AutoActivateEYZ = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Sheets", LateAddressSetArgsEYZ, null, null, LateAddressSetCopyBackEYZ);

									if (LateAddressSetCopyBackEYZ[0])
									{
										addrSheet = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateAddressSetArgsEYZ[0], typeof(string));
									}

									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(AutoActivateEYZ, null, "Activate", new object[0], null, null, null, true);
								}
							}
							excelInfo = excelInfo + "SetV=" + addr + "=" + val + ",";
							try
							{
								object[] LateAddressSetGetArgsKVV;
								bool[] LateAddressSetCopyBackKVV;
								LateAddressSetGetArgsKVV = new object[] { addr };
								LateAddressSetCopyBackKVV = new bool[] { true };
								// Goto is attempted first and its errors are ignored. The
								// following Range lookup and Activate are not guarded, so an
								// invalid address ends this entry through the per-entry catch.
								Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Goto", LateAddressSetGetArgsKVV, null, null, LateAddressSetCopyBackKVV, true);

								if (LateAddressSetCopyBackKVV[0])
								{
									addr = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateAddressSetGetArgsKVV[0], typeof(string));
								}
							}
							catch (Exception ex)
							{
							}
							object[] LateAddressSetGetArgsMGA;
							bool[] LateAddressSetGetCopyBackMGA;
							object rangeActivate;
							LateAddressSetGetArgsMGA = new object[] { addr };
							LateAddressSetGetCopyBackMGA = new bool[] { true };
							rangeActivate = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Range", LateAddressSetGetArgsMGA, null, null, LateAddressSetGetCopyBackMGA);

							if (LateAddressSetGetCopyBackMGA[0])
							{
								addr = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateAddressSetGetArgsMGA[0], typeof(string));
							}
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(rangeActivate, null, "Activate", new object[0], null, null, null, true);
							object[] LateAddressSetGetArgsZCT;
							bool[] LateAddressSetGetCopyBackZCT;
							object rangeValue;
							LateAddressSetGetArgsZCT = new object[] { addr };
							LateAddressSetGetCopyBackZCT = new bool[] { true };
							rangeValue = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Range", LateAddressSetGetArgsZCT, null, null, LateAddressSetGetCopyBackZCT);
							if (LateAddressSetGetCopyBackZCT[0])
							{
								addr = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateAddressSetGetArgsZCT[0], typeof(string));
							}
							// The Range is looked up once more and its Value is set from the
							// string. Each "</br>" becomes CRLF, which allows multi-line cell text
							// to be passed in a single entry.
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(rangeValue, null, "Value", new object[] { val.Replace("</br>", "\r\n") }, null, null, false, true);
						}
						catch (Exception ex)
						{
						}


					}
				}
				// First tries the add-in macro mdRecalcActiveWorkbook; if it fails, waits 500 ms
				// and tries Application.Calculate. The loop ends at the first success of either
				// call. At worst this takes 100 ms plus five rounds of 500 + 500 ms, about 5.1 s,
				// before the fallback.
				if (doCalculate == true)
				{
					excelInfo = excelInfo + "Calculate,";
					bool calcFailed;
					calcFailed = true;
					System.Threading.Thread.Sleep(100);
					for (b = 1; b <= 5; b++)
					{
						try
						{
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Run", new object[] { "mdRecalcActiveWorkbook" }, null, null, null, true);
							calcFailed = false;
							break;
						}
						catch (Exception ex)
						{
							System.Threading.Thread.Sleep(500);
							try
							{
								Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Calculate", new object[0], null, null, null, true);
								calcFailed = false;
								break;
							}
							catch (Exception ex1)
							{
								System.Threading.Thread.Sleep(500);

							}
						}
					}

					// Fallback when both calls failed in all five rounds. Calculate alone gets
					// five more tries 500 ms apart, then one last call outside any try, so a
					// failure there returns the general error.
					if (calcFailed == true)
					{
						System.Threading.Thread.Sleep(100);
						for (b = 1; b <= 5; b++)
						{
							try
							{
								Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Calculate", new object[0], null, null, null, true);
								calcFailed = false;
								break;
							}
							catch (Exception ex)
							{
								System.Threading.Thread.Sleep(500);
							}
						}
						if (calcFailed == true)
						{
							System.Threading.Thread.Sleep(500);
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Calculate", new object[0], null, null, null, true);
						}
					}


				}

				try
				{
					// The whole macro stage sits in one try. An exception stops the remaining
					// items and is swallowed, and any results collected so far are kept in
					// slMacrosRes.
					if (slMacros != null & slMacros.Trim().Length > 0)
					{
						string wRes;
						wRes = "";
						// "<ALL>", in any case, runs mdWorkbookWriteback over the whole workbook.
						// That call's return value is not captured, so this mode adds nothing to
						// slMacrosRes.
						if (slMacros.Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
						{
							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Run", new object[] { "mdWorkbookWriteback" }, null, null, null, true);
						}
						else
						{
							string wTerm;
							wTerm = ",";
							// "|" is used as the separator if it appears anywhere in the string,
							// otherwise ",". For example "A|B,C" gives the items "A" and "B,C".
							if (slMacros.Contains("|"))
							{
								wTerm = "|";
							}
							var slMacroWBList = slMacros.Split(Convert.ToChar(wTerm));
							for (int i = 0, loopTo = slMacroWBList.Length - 1; i <= loopTo; i++)
							{
								string slMacroWB;
								slMacroWB = slMacroWBList[i].Trim();
								if (slMacroWB.Length != 0)
								{
									string macroName;
									macroName = slMacroWB.Trim();
									string macroSheet;
									macroSheet = "";
									// "Sales:Q1" gives sheet "Sales" and name "Q1". The name part
									// is taken from the colon onward, and every colon is then
									// removed. An item without a colon keeps macroSheet empty.
									if (macroName.Contains(":"))
									{
										macroSheet = macroName.Substring(0, macroName.IndexOf(":")).Replace(":", "").Trim();
										macroName = macroName.Substring(macroName.IndexOf(":")).Replace(":", "").Trim();
									}

									if (macroName.Length != 0)
									{
										if (macroSheet.Length > 0)
										{

											// The target sheet of the workbook is activated twice,
											// each time followed by a 100 ms pause. Failures, such
											// as a missing sheet, are ignored, and the macro still
											// runs.
											try
											{
												object[] LateIndexSetGetArgsZMD;
												bool[] LateIndexSetGetCopyBackZMD;
												object LateIndexSetGetAutoCP7;
												LateIndexSetGetArgsZMD = new object[] { macroSheet };
												LateIndexSetGetCopyBackZMD = new bool[] { true };
												LateIndexSetGetAutoCP7 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Sheets", LateIndexSetGetArgsZMD, null, null, LateIndexSetGetCopyBackZMD);

												if (LateIndexSetGetCopyBackZMD[0])
												{
													macroSheet = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZMD[0], typeof(string));
												}

												Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetGetAutoCP7, null, "Activate", new object[0], null, null, null, true);
												System.Threading.Thread.Sleep(100);
												object[] LateIndexSetGetArgsKUN;
												bool[] LateIndexSetGetCopyBackKUN;
												object activateSheet;
												LateIndexSetGetArgsKUN = new object[] { macroSheet };
												LateIndexSetGetCopyBackKUN = new bool[] { true };
												activateSheet = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Sheets", LateIndexSetGetArgsKUN, null, null, LateIndexSetGetCopyBackKUN);

												if (LateIndexSetGetCopyBackKUN[0])
												{
													macroSheet = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsKUN[0], typeof(string));
												}

												Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(activateSheet, null, "Activate", new object[0], null, null, null, true);
												System.Threading.Thread.Sleep(100);
											}
											catch (Exception ex)
											{
											}
										}
										object LateCallFHU;
										object[] LateCallGetArgsQGL;
										bool[] LateCallGetCopyBackQGL;
										LateCallGetArgsQGL = new object[] { "mdWriteBackNamedWithStatus", macroName, macroSheet };
										LateCallGetCopyBackQGL = new bool[] { false, true, true };
										// LateGet is used instead of LateCall so that the value
										// returned by mdWriteBackNamedWithStatus can be read. The
										// macro receives the name and the sheet; macroSheet is
										// empty when the item gave none.
										LateCallFHU = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Run", LateCallGetArgsQGL, null, null, LateCallGetCopyBackQGL);

										if (LateCallGetCopyBackQGL[1])
										{
											macroName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallGetArgsQGL[1], typeof(string));
										}

										if (LateCallGetCopyBackQGL[2])
										{
											macroSheet = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallGetArgsQGL[2], typeof(string));
										}

										wRes = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(LateCallFHU);

										if (wRes.Length > 0)
										{
											if (slMacrosRes.Length > 0)
											{
												slMacrosRes = slMacrosRes + ",\r\n";
											}
											// A non-empty response is inserted into the text
											// without quotes, so the output is valid JSON only if
											// the macro returns a JSON value. Items are separated
											// by ",\r\n".
											slMacrosRes = slMacrosRes + "{ \"Writeback\":\"" + macroName + "\", \"Worksheet\":\"" + macroSheet + "\", \"Response\":" + wRes + "\r\n" + "}";
										}
									}
								}
							}

							if (slMacrosRes.Length > 0)
							{
								// Wraps the items, giving for example { "Items":[ {
								// "Writeback":"Q1", "Worksheet":"Sales", "Response":{...} } ] }.
								// The method returns this when no export error occurred.
								slMacrosRes = "{ \"Items\":[\r\n" + slMacrosRes + "\r\n" + "]\r\n" + "}" + "\r\n";
							}
						}
					}
				}
				catch (Exception ex)
				{
				}

				try
				{
					if (sheetName.Length > 0)
					{
						// activeSheetNotExist keeps its initial true value, so this branch runs
						// for any non-empty sheetName, whether it is a single name or a list.
						if (sheetName.Contains("|") | activeSheetNotExist == true)
						{
							var sheetArr = sheetName.Split('|');
							// sheetName is reset to the sheet that was active on open. The HTML
							// export later decides between SaveAs and publishing a single sheet by
							// whether this name is empty.
							sheetName = activeSheetNameOrg;
							string[] sheetErrArr;
							// Only sheets that could be activated are recorded here. A listed name
							// that does not exist, or fails to activate, is treated as unlisted in
							// the pass below.
							sheetErrArr = new string[1001]; // Tracks the worksheets that were found and activated.
							short sCnt = 0;
							short wsIdx;
							for (a = 0; a <= sheetArr.Length - 1; a++)
							{

								string workSheetName;
								workSheetName = sheetArr[a].Trim();
								if (workSheetName.Length != 0)
								{
									try
									{
										object[] LateIndexSetGetArgsCTP;
										bool[] LateIndexSetGetCopyBackCTP;
										object AutoActivateCTP;
										LateIndexSetGetArgsCTP = new object[] { workSheetName };
										LateIndexSetGetCopyBackCTP = new bool[] { true };
										AutoActivateCTP = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Sheets", LateIndexSetGetArgsCTP, null, null, LateIndexSetGetCopyBackCTP);

										if (LateIndexSetGetCopyBackCTP[0])
										{
											workSheetName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsCTP[0], typeof(string));
										}

										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(AutoActivateCTP, null, "Activate", new object[0], null, null, null, true);
										sCnt = (short)(sCnt + 1);
										sheetErrArr[sCnt - 1] = workSheetName;
									}
									catch (Exception ex)
									{
									}
								}
							}

							// Walks the worksheets from Count down to 1. A deletion then shifts
							// only the indices that have already been visited, so each remaining
							// index still refers to the intended sheet.
							for (wsIdx = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", new object[0], null, null, null), null, "Count", new object[0], null, null, null)); wsIdx >= 1; wsIdx = (short)(wsIdx + -1))
							{
								object[] LateIndexSetGetArgsZPS;
								bool[] LateIndexSetGetCopyBackZPS;
								object LateIndexSetGetAutoCP8;
								LateIndexSetGetArgsZPS = new object[] { wsIdx };
								LateIndexSetGetCopyBackZPS = new bool[] { true };
								LateIndexSetGetAutoCP8 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsZPS, null, null, LateIndexSetGetCopyBackZPS);

								if (LateIndexSetGetCopyBackZPS[0])
								{
									wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZPS[0], typeof(short));
								}

								string wsName;
								wsName = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(LateIndexSetGetAutoCP8, null, "Name", new object[0], null, null, null));
								bool isInList;
								isInList = false;
								// The lookup is a case-insensitive, trimmed comparison over the
								// recorded names. Unused slots of the 1001-entry array are null
								// and are skipped.
								for (b = 0; b <= sheetErrArr.Length - 1; b++)
								{
									if (sheetErrArr[b] != null)
									{
										sheetErrArr[b] = sheetErrArr[b].Trim();
										if (sheetErrArr[b].ToLower().Equals(wsName.ToLower().Trim()))
										{
											isInList = true;
											break;
										}
									}
								}
								// Hide the sheet...
								if (isInList == false)
								{
									// In delete mode, each unlisted sheet gets visible set to -1,
									// the same value used for kept sheets, and is then deleted. If
									// anything fails, the sheet gets the value 2 instead, as in
									// hide mode.
									if (activeSheetDelete)
									{
										try
										{
											// mdStorage is exempt from deletion when formulas are
											// not being detached. In that case it is left as it
											// is, neither deleted nor hidden.
											if (!(detachSLFormulas == false && Operators.CompareString(wsName.ToLower(), "mdStorage".ToLower(), false) == 0))
											{
												object[] LateIndexSetGetArgsBCA;
												bool[] LateIndexSetGetCopyBackBCA;
												object LateIndexSetGetAutoCP9;
												LateIndexSetGetArgsBCA = new object[] { wsIdx };
												LateIndexSetGetCopyBackBCA = new bool[] { true };
												LateIndexSetGetAutoCP9 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsBCA, null, null, LateIndexSetGetCopyBackBCA);

												if (LateIndexSetGetCopyBackBCA[0])
												{
													wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsBCA[0], typeof(short));
												}

												Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP9, null, "visible", new object[] { -1 }, null, null, false, true);
												object[] LateIndexSetGetArgsZDV;
												bool[] LateIndexSetGetCopyBackZDV;
												object AutoDeleteZDV;
												LateIndexSetGetArgsZDV = new object[] { wsIdx };
												LateIndexSetGetCopyBackZDV = new bool[] { true };
												AutoDeleteZDV = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsZDV, null, null, LateIndexSetGetCopyBackZDV);

												if (LateIndexSetGetCopyBackZDV[0])
												{
													wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZDV[0], typeof(short));
												}

												Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(AutoDeleteZDV, null, "Delete", new object[0], null, null, null, true);
											}
										}
										catch (Exception ex)
										{
											object[] LateIndexSetGetArgsMWC;
											bool[] LateIndexSetGetCopyBackMWC;
											object LateIndexSetGetAutoCP10;
											LateIndexSetGetArgsMWC = new object[] { wsIdx };
											LateIndexSetGetCopyBackMWC = new bool[] { true };
											LateIndexSetGetAutoCP10 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsMWC, null, null, LateIndexSetGetCopyBackMWC);

											if (LateIndexSetGetCopyBackMWC[0])
											{
												wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsMWC[0], typeof(short));
											}

											Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP10, null, "visible", new object[] { 2 }, null, null, false, true);
										}
									}
									else
									{
										// Hide mode: unlisted sheets get visible 2. This call has
										// no inner try, so an exception leaves the whole sheet
										// loop for the catch further down.
										object[] LateIndexSetGetArgsZQT;
										bool[] LateIndexSetGetCopyBackZQT;
										object LateIndexSetGetAutoCP11;
										LateIndexSetGetArgsZQT = new object[] { wsIdx };
										LateIndexSetGetCopyBackZQT = new bool[] { true };
										LateIndexSetGetAutoCP11 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsZQT, null, null, LateIndexSetGetCopyBackZQT);

										if (LateIndexSetGetCopyBackZQT[0])
										{
											wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsZQT[0], typeof(short));
										}

										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP11, null, "visible", new object[] { 2 }, null, null, false, true);
									}
								}
								else
								{
									// Sheets that were listed and activated get visible -1. This
									// also shows them again if they were hidden in the source.
									object[] LateIndexSetGetArgsYLR;
									bool[] LateIndexSetGetCopyBackYLR;
									object LateIndexSetGetAutoCP12;
									LateIndexSetGetArgsYLR = new object[] { wsIdx };
									LateIndexSetGetCopyBackYLR = new bool[] { true };
									LateIndexSetGetAutoCP12 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsYLR, null, null, LateIndexSetGetCopyBackYLR);

									if (LateIndexSetGetCopyBackYLR[0])
									{
										wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsYLR[0], typeof(short));
									}

									Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP12, null, "visible", new object[] { -1 }, null, null, false, true);
								}
							}
						}
						else
						{
							object[] LateIndexSetGetArgsCHK;
							bool[] LateIndexSetGetCopyBackCHK;
							object LateIndexSetGetAutoCP13;
							LateIndexSetGetArgsCHK = new object[] { sheetName };
							LateIndexSetGetCopyBackCHK = new bool[] { true };
							LateIndexSetGetAutoCP13 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oTemp, null, "Sheets", LateIndexSetGetArgsCHK, null, null, LateIndexSetGetCopyBackCHK);

							if (LateIndexSetGetCopyBackCHK[0])
							{
								sheetName = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsCHK[0], typeof(string));
							}

							Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(LateIndexSetGetAutoCP13, null, "Activate", new object[0], null, null, null, true);
						}
					}
					else if (activeSheetDelete)
					{
						// Reached with an empty sheet list in delete mode. Only sheets whose
						// visible is already 2 or 0 in the source are deleted, walking backwards
						// for the same index reason as above.
						try
						{
							short wsIdx;
							for (wsIdx = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", new object[0], null, null, null), null, "Count", new object[0], null, null, null)); wsIdx >= 1; wsIdx = (short)(wsIdx + -1))
							{
								object[] LateIndexSetGetArgsXJM;
								bool[] LateIndexSetGetCopyBackXJM;
								object LateIndexSetGetAutoCP14;
								LateIndexSetGetArgsXJM = new object[] { wsIdx };
								LateIndexSetGetCopyBackXJM = new bool[] { true };
								LateIndexSetGetAutoCP14 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsXJM, null, null, LateIndexSetGetCopyBackXJM);

								if (LateIndexSetGetCopyBackXJM[0])
								{
									wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsXJM[0], typeof(short));
								}

								if (Conversions.ToBoolean(Operators.OrObject(Operators.CompareObjectEqual(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(LateIndexSetGetAutoCP14, null, "visible", new object[0], null, null, null), 2, false), Operators.CompareObjectEqual(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsXJM, null, null, LateIndexSetGetCopyBackXJM), null, "visible", new object[0], null, null, null), 0, false))))
								{
									try
									{
										object AutoDeleteYPG;
										AutoDeleteYPG = !detachSLFormulas;
										object[] LateIndexSetGetArgsEWA;
										bool[] LateIndexSetGetCopyBackEWA;
										object LateIndexSetGetAutoCP15;
										LateIndexSetGetArgsEWA = new object[] { wsIdx };
										LateIndexSetGetCopyBackEWA = new bool[] { true };
										LateIndexSetGetAutoCP15 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsEWA, null, null, LateIndexSetGetCopyBackEWA);

										if (LateIndexSetGetCopyBackEWA[0])
										{
											wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsEWA[0], typeof(short));
										}

										// The same mdStorage exemption, written with late-bound
										// operators. The sheet is kept only when detachSLFormulas
										// is false and its lower-cased name equals "mdstorage".
										if (!Conversions.ToBoolean(Operators.AndObject(AutoDeleteYPG, Operators.CompareObjectEqual(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(LateIndexSetGetAutoCP15, null, "Name", new object[0], null, null, null), null, "ToLower", new object[0], null, null, null), "mdStorage".ToLower(), false))))
										{
											object[] LateIndexSetGetArgsSZD;
											bool[] LateIndexSetGetCopyBackSZD;
											object LateIndexSetGetAutoCP16;
											LateIndexSetGetArgsSZD = new object[] { wsIdx };
											LateIndexSetGetCopyBackSZD = new bool[] { true };
											LateIndexSetGetAutoCP16 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsSZD, null, null, LateIndexSetGetCopyBackSZD);

											if (LateIndexSetGetCopyBackSZD[0])
											{
												wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsSZD[0], typeof(short));
											}

											Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP16, null, "visible", new object[] { -1 }, null, null, false, true);
											object[] LateIndexSetGetArgsONK;
											bool[] LateIndexSetGetCopyBackONK;
											object AutoDeleteONK;
											LateIndexSetGetArgsONK = new object[] { wsIdx };
											LateIndexSetGetCopyBackONK = new bool[] { true };
											AutoDeleteONK = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsONK, null, null, LateIndexSetGetCopyBackONK);

											if (LateIndexSetGetCopyBackONK[0])
											{
												wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsONK[0], typeof(short));
											}

											Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(AutoDeleteONK, null, "Delete", new object[0], null, null, null, true);
										}
									}
									catch (Exception ex)
									{
										object[] LateIndexSetGetArgsAIH;
										bool[] LateIndexSetGetCopyBackAIH;
										object LateIndexSetGetAutoCP17;
										LateIndexSetGetArgsAIH = new object[] { wsIdx };
										LateIndexSetGetCopyBackAIH = new bool[] { true };
										LateIndexSetGetAutoCP17 = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Worksheets", LateIndexSetGetArgsAIH, null, null, LateIndexSetGetCopyBackAIH);

										if (LateIndexSetGetCopyBackAIH[0])
										{
											wsIdx = (short)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsAIH[0], typeof(short));
										}

										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSetComplex(LateIndexSetGetAutoCP17, null, "visible", new object[] { 2 }, null, null, false, true);
									}
								}
							}
						}
						catch (Exception ex)
						{
						}
					}
				}
				catch (Exception ex)
				{
					string sMess;
					sMess = ex.Message;
					// Any failure in the sheet step leaves the sheets as far as they were
					// processed. sheetName falls back to the sheet that was active on open.
					sheetName = activeSheetNameOrg;
				}
				try
				{
					// Converts the add-in formulas to values by running mdConvertmdFormulaToValue.
					// This happens after the sheet step, so it works on the sheets that remain.
					// Failures are ignored.
					if (detachSLFormulas == true)
					{
						excelInfo = excelInfo + "DetachFormula,";
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oTemp, null, "Run", new object[] { "mdConvertmdFormulaToValue" }, null, null, null, true);
					}
				}
				catch (Exception ex)
				{
				}

				try
				{
					// The named sheet is activated last, after all edits and macros, so it is the
					// active sheet during saving and export. An unknown name is ignored.
					if (sheetNameActiveSet.Trim().Length > 0)
					{
						object[] LateIndexSetGetArgsTZN;
						bool[] LateIndexSetGetCopyBackTZN;
						object AutoActivateTZN;
						LateIndexSetGetArgsTZN = new object[] { sheetNameActiveSet };
						LateIndexSetGetCopyBackTZN = new bool[] { true };
						AutoActivateTZN = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "Sheets", LateIndexSetGetArgsTZN, null, null, LateIndexSetGetCopyBackTZN);

						if (LateIndexSetGetCopyBackTZN[0])
						{
							sheetNameActiveSet = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateIndexSetGetArgsTZN[0], typeof(string));
						}

						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(AutoActivateTZN, null, "Activate", new object[0], null, null, null, true);
					}
				}
				catch (Exception ex)
				{
				}
				try
				{
					// Puts back the Calculation mode read before the edits, so the saved files do
					// not carry the temporary mode. calcMethod is still passed to ExcelClose.
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateSet(oTemp, null, "Calculation", new object[] { calcMethod }, null, null);
				}
				catch (Exception ex)
				{
				}
				for (a = 0; a <= outFilesTempA.Length - 1; a++)
				{
					string outFileNameA = outFilesTempA[a].Trim();
					// Doubled backslashes are collapsed except at the start of a UNC path. For
					// example "C:\\out\\a.pdf" becomes "C:\out\a.pdf", while "\\server\share" is
					// left alone. inFileName is normalised again on each pass, which does not
					// change it further.
					if (outFileNameA.StartsWith(@"\\") == false) // prevents issues with UNC paths.
					{
						outFileNameA = outFileNameA.Replace(@"\\", @"\");
					}
					if (inFileName.StartsWith(@"\\") == false) // prevents issues with UNC paths.
					{
						inFileName = inFileName.Replace(@"\\", @"\");
					}

					// An output equal to the source is not exported here. It sets saveFile, and
					// the save-over step after this loop handles it.
					if (outFileNameA.Equals(inFileName, StringComparison.OrdinalIgnoreCase))
					{
						saveFile = true;
					}
					else
					{
						if (!inFileName.Equals(outFileNameA, StringComparison.OrdinalIgnoreCase))
						{
							// Removes an existing output before writing, trying a second time
							// after 1 s. Delete failures are ignored; if the file is still locked,
							// the export attempts below fail and report it.
							if (File.Exists(outFileNameA))
							{
								try
								{
									File.Delete(outFileNameA);
								}
								catch (Exception ex)
								{

								}
							}
							if (File.Exists(outFileNameA))
							{
								try
								{
									System.Threading.Thread.Sleep(1000);
									File.Delete(outFileNameA);
								}
								catch (Exception ex)
								{

								}
							}
						}
						string doneSaveAs = "";
						// Each output gets up to 20 attempts, with a 0.5 s wait before every
						// attempt plus 1 s after a failure, or 2 s after a failure once past
						// attempt 15. In the worst case that is about 20 × 0.5 + 15 × 1 + 5 × 2 =
						// 35 s. If all attempts fail, "Failed," entries go to excelInfo and the
						// output is reported as an error.
						for (b = 1; b <= 20; b++)
						{
							System.Threading.Thread.Sleep(500);
							excelInfo = excelInfo + "ExportAs-Try" + b.ToString() + ",";
							try
							{
								// The format is chosen by the extension of the output path. Every
								// format except HTML has its own branch; any other non-empty path
								// falls through to HTML export. doneSaveAs is declared per output,
								// so its tags mark a format as written for that output only.
								if (outFileNameA.ToLower().EndsWith(".pdf"))
								{
									if (!doneSaveAs.Contains("[PDF]"))
									{
										object[] LateCallArgsITN;
										bool[] LateCallCopyBackITN;
										// ExportAsFixedFormat receives the type (0 in the .pdf
										// branch, 1 in the .xps branch), the path, the default
										// quality, IncludeDocProperties true and IgnorePrintAreas
										// false, so print areas are respected.
										LateCallArgsITN = new object[] { 0, outFileNameA, Type.Missing, true, false };
										LateCallCopyBackITN = new bool[] { false, true, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "ExportAsFixedFormat", LateCallArgsITN, null, null, LateCallCopyBackITN, true);

										if (LateCallCopyBackITN[1])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsITN[1], typeof(string));
										}
										
										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[PDF]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".xps"))
								{
									if (!doneSaveAs.Contains("[XPS]"))
									{
										object[] LateCallArgsDOC;
										bool[] LateCallCopyBackDOC;

										LateCallArgsDOC = new object[] { 1, outFileNameA, Type.Missing, true, false };
										LateCallCopyBackDOC = new bool[] { false, true, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "ExportAsFixedFormat", LateCallArgsDOC, null, null, LateCallCopyBackDOC, true);

										if (LateCallCopyBackDOC[1])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsDOC[1], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[XPS]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".xlsx"))
								{
									if (!doneSaveAs.Contains("[XLSX]"))
									{
										object[] LateCallArgsENP;
										bool[] LateCallCopyBackENP;
										// SaveAs arguments in order: path, FileFormat code for
										// this branch, and inFileNamePwd as Password. The Excel
										// formats therefore carry the source's open password, or
										// none if it was empty. After SaveAs, the workbook in
										// Excel refers to this new file.
										LateCallArgsENP = new object[] { outFileNameA, 51, inFileNamePwd, Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackENP= new bool[] { true, false, true, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsENP, null, null, LateCallCopyBackENP, true);
										
										if (LateCallCopyBackENP[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsENP[0], typeof(string));
										}

										if (LateCallCopyBackENP[2])
										{
											inFileNamePwd = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsENP[2], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[XLSX]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".xlsm"))
								{
									if (!doneSaveAs.Contains("[XLSM]"))
									{
										object[] LateCallArgsQIA;
										bool[] LateCallCopyBackQIA;
										LateCallArgsQIA = new object[] { outFileNameA, 52, inFileNamePwd, Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackQIA = new bool[] { true, false, true, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsQIA, null, null, LateCallCopyBackQIA, true);
										
										if (LateCallCopyBackQIA[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsQIA[0], typeof(string));
										}

										if (LateCallCopyBackQIA[2])
										{
											inFileNamePwd = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsQIA[2], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[XLSM]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".xls"))
								{
									if (!doneSaveAs.Contains("[XLS]"))
									{
										object[] LateCallArgsAJC;
										bool[] LateCallCopyBackAJC;
										LateCallArgsAJC = new object[] { outFileNameA, 56, inFileNamePwd, Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackAJC = new bool[] { true, false, true, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsAJC, null, null, LateCallCopyBackAJC, true);
										
										if (LateCallCopyBackAJC[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsAJC[0], typeof(string));
										}

										if (LateCallCopyBackAJC[2])
										{
											inFileNamePwd = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsAJC[2], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[XLS]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".csv"))
								{
									if (!doneSaveAs.Contains("[CSV]"))
									{
										object[] LateCallArgsMVM;
										bool[] LateCallCopyBackMVM;
										// Text formats pass an empty password and use their own
										// FileFormat code. All other arguments are the same as in
										// the workbook branches.
										LateCallArgsMVM = new object[] { outFileNameA, 6, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackMVM = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsMVM, null, null, LateCallCopyBackMVM, true);

										if (LateCallCopyBackMVM[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsMVM[0], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[CSV]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".txt"))
								{
									if (!doneSaveAs.Contains("[TXT]"))
									{
										object[] LateCallArgsNVN;
										bool[] LateCallCopyBackNVM;
										LateCallArgsNVN = new object[] { outFileNameA, 42, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackNVM = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsNVN, null, null, LateCallCopyBackNVM, true);

										if (LateCallCopyBackNVM[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsNVN[0], typeof(string));
										}
										
										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[TXT]";
									}
								}
								else if (outFileNameA.ToLower().EndsWith(".xml"))
								{
									if (!doneSaveAs.Contains("[XML]"))
									{
										object[] LateCallArgsNBA;
										bool[] LateCallCopyBackNBA;
										LateCallArgsNBA = new object[] { outFileNameA, 46, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackNBA = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsNBA, null, null, LateCallCopyBackNBA, true);
										
										if (LateCallCopyBackNBA[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsNBA[0], typeof(string));
										}

										System.Threading.Thread.Sleep(500);
										doneSaveAs = doneSaveAs + "[XML]";
									}
								}
								else if (!doneSaveAs.Contains("[HTML]") && outFileNameA.Length != 0)
								{
									// With no sheet name, the whole workbook is saved as HTML
									// through SaveAs. Otherwise a single sheet is published
									// through PublishObjects.
									if (sheetName.Trim().Length == 0) // use SaveAs to html
									{
										object[] LateCallArgsLBA;
										bool[] LateCallCopyBackLBA;
										LateCallArgsLBA = new object[] { outFileNameA, 44, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
										LateCallCopyBackLBA = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
										Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsLBA, null, null, LateCallCopyBackLBA, true);

										if (LateCallCopyBackLBA[0])
										{
											outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsLBA[0], typeof(string));
										}

										doneSaveAs = doneSaveAs + "[HTML]";
									}
									else
									{
										// Using Publish to HTML to get a better footprint
										try
										{
											object publishObjects;
											object[] LateCallGetArgsXDH;
											bool[] LateCallGetCopyBackXDH;
											publishObjects = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "PublishObjects", new object[0], null, null, null);
											// PublishObjects.Add receives a source type, the path,
											// the sheet and an empty source. It is tried first
											// with source type 2 and, on failure, again with 1. A
											// failure of the second try goes to the retry loop's
											// catch.
											LateCallGetArgsXDH = new object[] { 2, outFileNameA, sheetName.Trim(), "", 0 };
											LateCallGetCopyBackXDH = new bool[] { false, true, false, false, false };
											object publishObject;
											publishObject = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(publishObjects, null, "Add", LateCallGetArgsXDH, null, null, LateCallGetCopyBackXDH);

											if (LateCallGetCopyBackXDH[1])
											{
												outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallGetArgsXDH[1], typeof(string));
											}

											Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(publishObject, null, "Publish", new object[] { true }, null, null, null, true);
											doneSaveAs = doneSaveAs + "[HTML]";
										}
										catch (Exception ex)
										{
											object publishObjects;
											object[] LateCallGetArgsOAB;
											bool[] LateCallGetCopyBackOAB;
											publishObjects = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(oWbk, null, "PublishObjects", new object[0], null, null, null);
											LateCallGetArgsOAB = new object[] { 1, outFileNameA, sheetName.Trim(), "", 0 };
											LateCallGetCopyBackOAB = new bool[] { false, true, false, false, false };
											object publishObject;
											publishObject = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(publishObjects, null, "Add", LateCallGetArgsOAB, null, null, LateCallGetCopyBackOAB);

											if (LateCallGetCopyBackOAB[1])
											{
												outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallGetArgsOAB[1], typeof(string));
											}

											Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(publishObject, null, "Publish", new object[] { true }, null, null, null, true);
											doneSaveAs = doneSaveAs + "[HTML]";
										}
									}
									System.Threading.Thread.Sleep(500);
								}
								// Any success, or an output with no matching branch, leaves the
								// retry loop with b at most 20.
								break;
							}
							catch (Exception ex)
							{
								string exMessage = ex.Message;
								// After a failed attempt the wait is 1 s for attempts 1 to 15 and
								// 2 s after that, on top of the 0.5 s wait before the next
								// attempt.
								if (b > 15)
								{
									System.Threading.Thread.Sleep(2000);
								}
								else
								{
									System.Threading.Thread.Sleep(1000);
								}
								excelInfo = excelInfo + "Failed,";
							}
						}
						// The loop variable ends at 21 only when all 20 attempts threw. Each
						// failed output adds its own line to exportErr, and the remaining outputs
						// are still tried.
						if (b > 20)
						{
							exportErr = exportErr + "Error Export failed: " + outFileNameA + "\r\n";
						}
					}
				}
				// Save-over runs when the caller asked for it or when an output path equals the
				// source. Errors here are not caught locally and lead to the general error
				// message.
				if (saveFile == true)
				{
					string outFileNameA;
					// Builds a sibling path, for example "C:\r\Book.xlsx" gives
					// "C:\r\Book-saveOver.xlsx". Any leftover file at that path is deleted first.
					outFileNameA = inFileName.Replace(Path.GetExtension(inFileName), "") + "-saveOver" + Path.GetExtension(inFileName);
					if (File.Exists(outFileNameA))
					{
						File.Delete(outFileNameA);
					}
					if (Path.GetExtension(inFileName).Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
					{
						object[] LateCallArgsBHE;
						bool[] LateCallCopyBackBHE;
						// The FileFormat follows the source's extension: .xlsx and .xlsm each have
						// their own code, and everything else uses the .xls code. Unlike the
						// export branches, an empty password is passed here.
						LateCallArgsBHE = new object[] { outFileNameA, 51, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
						LateCallCopyBackBHE = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsBHE, null, null, LateCallCopyBackBHE, true);

						if (LateCallCopyBackBHE[0])
						{
							outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsBHE[0], typeof(string));
						}
					}
					else if (Path.GetExtension(inFileName).Equals(".xlsm", StringComparison.OrdinalIgnoreCase))
					{
						object[] LateCallArgsWLS;
						bool[] LateCallCopyBackWLS;
						LateCallArgsWLS = new object[] { outFileNameA, 52, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
						LateCallCopyBackWLS = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsWLS, null, null, LateCallCopyBackWLS, true);

						if (LateCallCopyBackWLS[0])
						{
							outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsWLS[0], typeof(string));
						}

					}
					else
					{
						object[] LateCallArgsMKF;
						bool[] LateCallCopyBackMKF;
						LateCallArgsMKF = new object[] { outFileNameA, 56, "", Type.Missing, Type.Missing, Type.Missing, 1, 2, Type.Missing, Type.Missing, Type.Missing, false };
						LateCallCopyBackMKF = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
						Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "SaveAs", LateCallArgsMKF, null, null, LateCallCopyBackMKF, true);

						if (LateCallCopyBackMKF[0])
						{
							outFileNameA = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(LateCallArgsMKF[0], typeof(string));
						}
					}
					System.Threading.Thread.Sleep(500);
					// Closes the workbook without saving again, with pauses before and after. This
					// releases the temporary file before it is copied.
					Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateCall(oWbk, null, "Close", new object[] { false }, null, null, null, true);
					System.Threading.Thread.Sleep(500);
					// File.Copy does not overwrite, so the source is deleted first. It is deleted
					// only when the temporary copy exists; if it does not, Copy throws and the
					// source stays in place.
					if (File.Exists(inFileName) & File.Exists(outFileNameA))
					{
						File.Delete(inFileName);
					}
					File.Copy(outFileNameA, inFileName);
					if (File.Exists(outFileNameA))
					{
						File.Delete(outFileNameA);
					}
				}
				excelInfo = excelInfo + "Close,";
				// Normal exit. Excel is closed before the result is chosen, so a result is
				// returned only after Excel has been handed to ExcelClose.
				ExcelClose(ref eProc, ref oTemp, ref oWbk, ref oAdi, loadAddIn, isWindowsService, calcMethod);

				// Export errors take precedence over macro write-back results. An empty string
				// means that every requested output was written.
				if (exportErr.Length > 0)
				{
					ret = exportErr;
					return ret;
				}

				if (slMacrosRes.Length > 0)
				{
					ret = slMacrosRes;
					return ret;
				}

				ret = "";
				return ret;
			}
			catch (Exception ex)
			{
				ExcelClose(ref eProc, ref oTemp, ref oWbk, ref oAdi, loadAddIn, isWindowsService, calcMethod);
				// Unexpected failures close Excel, then return the exception message, setup
				// guidance for service runs, and the excelInfo trail showing the last step that
				// started.
				ret = ex.Message + "\r\n" + "When using Scheduler ensure that Excel has been setup correctly and permissions are correct." + "\r\n" + "For example use the Service User Account at least once to sign-in, start Excel and add the Folder and Sub-Folders to the Trusted Locations under Options/Trust Center." + "\r\n" + "In Scheduler set up the 'Run Office as a Service' using the same Service Account." + "\r\n" + "If these is still permissions issues with accessing the folder try switch from a Service Timer to a Daily Timer Trigger or visa versa." + "\r\n" + excelInfo;
				return ret;
			}
		}
	}
}
