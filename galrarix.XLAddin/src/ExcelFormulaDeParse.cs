using System;
using ExcelDna.Integration;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Text;
using galrarix.Query.Command;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
	internal class ExcelFormulaDeParse
	{
		internal static string StripWhiteSpacesFromFormula(string formula)
		{
			// Whitespace runs are matched without a capture group, so Split drops them, while
			// double- or single-quoted text is captured and kept with its spaces. For example,
			// SUM( A1, 'My Sheet'!B2 ) becomes SUM(A1,'My Sheet'!B2).
			Regex str = new Regex(@"(?:\s+)|((?:""(?:.+?)"")|(?:'(?:.+?)'))");
			MatchCollection matches = str.Matches(formula);
			string[] splitString = str.Split(formula);
			StringBuilder strNew = new StringBuilder();

			foreach(string part in splitString)
			{
				strNew.Append(part);
			}

			return strNew.ToString();
		}

		internal static List<string> GetParameters(string formula, galrarix.XLAddin.Worksheet Parent)
		{
			List<string> refParameters = new List<string>();
			string[] refParameterStrings;
			refParameterStrings = BreakupFormulaIntoParts(formula);
			galrarix.XLAddin.Names Work_Names = Parent.Parent.Names;
			foreach(string str in refParameterStrings)
			{
				if (!str.Trim().Equals(string.Empty))
				{
					try
					{
						//Check if the reference is a range reference.
						Range r = Parent.Range(str.Trim());
						if (r == null)
						{
							//The reference might be a Name and not a range.
							r = (Work_Names.Item(str.Trim())).RefersToRange;
							if (r._Address != null)
							{
								refParameters.Add(str.Trim());
							}
						}
						else
						{
							if (r._Address != null)
							{
								refParameters.Add(str.Trim());
							}
						}
					}
					catch//The property/method Range could have thrown an exception because of an invalid reference.
					{
						//Skip this string and continue with the loop.
					}
				}
			}
			return refParameters;
		}

		public static string[] BreakupFormulaIntoParts(string formula)
		{
			Regex str = new Regex(@"(?:\s+)|((?:""(?:.+?)"")|(?:'(?:.+?)'))");
			MatchCollection matches = str.Matches(formula);
			string[] splitString = str.Split(formula);
			StringBuilder strNew = new StringBuilder();

			char[] c = new char[4] { '(', ',', '!', ')' };
			foreach (string part in splitString)
			{
				strNew.Append(part);
			}
			// Splitting on parentheses, commas and the sheet separator leaves function names,
			// references and sheet names as separate tokens. Empty tokens are possible and are
			// skipped by GetParameters.
			return strNew.ToString().Split(c);
		}

		/// <summary>
		/// Evaluate the Command with a list of parameters
		/// </summary>
		/// <param name="command"></param>
		/// <param name="parameterValues"></param>
		/// <param name="parameterOffset"></param>
		/// <param name="QueryParameters"></param>
		/// <returns></returns>
		public static bool SubstituteValues(galrarix.Query.Command.Item command, List<object> parameterValues, int parameterOffset, ref Dictionary<string, QueryParameter> QueryParameters)
		{
			if (parameterValues == null) { return false; }

			//uses a new dictionary to parse the caption and header
			Dictionary<string, QueryParameter> _TemplateParameters = new Dictionary<string, QueryParameter>();

			try
			{
				//caters for a {=} reference on FilterItem value, so doing the GetReferenceMatch on a column filtered using a reference
				//causes an exception
				int position = 0;
				foreach (galrarix.Query.Command.FilterItem filter in command.filter.items)
				{
					for (int i = 0; i < filter.items.Count; ++i)
					{
						galrarix.Query.Command.FilterValue filterValue = filter.items[i];
						// Values starting with "=" are cell references passed whole and are used
						// as dictionary keys directly. Running the brace-reference matcher on them
						// would throw.
						if (filterValue.value.StartsWith("="))
						{
							if (!QueryParameters.ContainsKey(filterValue.value))
							{
								QueryParameters.Add(filterValue.value, new QueryParameter(filterValue.value, position, i));
							}
						}
						else
						{
							foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(filterValue.value))
							{
								string refere = match.Value.Replace("{", "").Replace("}", "");
								if (!QueryParameters.ContainsKey(refere))
								{
									QueryParameters.Add(refere, new QueryParameter(refere, position, i));
								}
							}
						}
					}
					++position;
				}

				position = 0;
				foreach(galrarix.Query.Command.OutputItem outputItem in command.output.items)
				{
					List<string> strList = new List<string>{ outputItem.attributes.caption, outputItem.attributes.header };
					if (outputItem.function == galrarix.Query.Command.OutputFunction.Expression)
					{
						strList.Add(outputItem.expression.buffer);
					}
					else
					{
						strList.Add("");
					}
					foreach (String str in strList)
					{
						foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(str))
						{
							string refere = match.Value.Replace("{", "").Replace("}", "");
							if (!_TemplateParameters.ContainsKey(refere))
							{
								_TemplateParameters.Add(refere, new QueryParameter(refere, position, 0));
							}
						}
					}
					++position;
				}
			}
			catch (Exception)
			{
				return false;
			}

			// Only filter parameters are counted in this check. Too few template values will throw
			// ArgumentOutOfRange in the loop below instead.
			if (parameterOffset + QueryParameters.Count > parameterValues.Count)
			{
				throw new InvalidOperationException("Query was expecting " + QueryParameters.Count + " parameters.");
			}


			//Set the parameter values for the <value> strings
			int _pidx = parameterOffset;
			// Values are assigned in dictionary enumeration order, which must match the order of
			// the formula arguments. This relies on insertion order, since entries are never
			// removed.
			foreach (QueryParameter queryParameter in QueryParameters.Values)
			{
				queryParameter.Value = parameterValues[_pidx];
				++_pidx;
			}

			//set the parameter values for the <caption> and <header> strings
			foreach (QueryParameter queryParameter in _TemplateParameters.Values)
			{
				queryParameter.Value = parameterValues[_pidx];
				++_pidx;
			}

			//replace placeholders with actual parameter values

			//WHERE clause reference replacement
			foreach (galrarix.Query.Command.FilterItem filter in command.filter.items)
			{
				bool string2text = filter.codePath == "/DataSet_Text";
				foreach (galrarix.Query.Command.FilterValue filterValue in filter.items)
				{
					if (filterValue.value.StartsWith("="))
					{
						//new excel cell references - if it is one of them - just return the actual value of the cell rather than the address
						object _curval = QueryParameters[filterValue.value].Value;
						if (_curval is ExcelEmpty)
						{
							filterValue.value = "";
						}
						else
						{
							filterValue.value = ExcelReferenceResolver.PrepareValue(_curval, filterValue.value, string2text);
							filterValue.value = ConvertSysFldFromOADate(filter.codePath, filterValue.value);
						}
					}
					else
					{
						foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(filterValue.value))
						{
							// The key is the match with its surrounding braces removed, e.g. {A1}
							// becomes A1, matching how it was registered above.
							object _curval = QueryParameters[match.Value.Substring(1, match.Value.Length - 2)].Value;
							if (_curval is ExcelEmpty)
							{
								_curval = "";
							}
							string _val = "";
							//if the the _curval is a string and starts with '=' it means the cell has a formula - resulting in a new sub call.
							//here is where to setup the call
							if (_curval is string && _curval.ToString().StartsWith("="))
							{
								_val = ExcelReferenceResolver.PrepareValue("{" + _curval + "}", match.Value, string2text);
							}
							else
							{
								_val = ExcelReferenceResolver.PrepareValue(_curval, match.Value, string2text);
							}
							filterValue.value = filterValue.value.Replace(match.Value, _val);
							// Date conversion runs after each replacement, so a value that is
							// wholly numeric becomes a formatted date only for the system date
							// code paths.
							filterValue.value = ConvertSysFldFromOADate(filter.codePath, filterValue.value);
						}
					}
				}
			}
			//CAPTION AND HEADER SUBSTITUTION
			foreach (galrarix.Query.Command.OutputItem outputItem in command.output.items)
			{
				//caption
				foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(outputItem.attributes.caption))
				{
					object _curval = _TemplateParameters[match.Value.Substring(1, match.Value.Length - 2)].Value;
					if (_curval is ExcelEmpty)
					{
						_curval = "";
					}
					string _val = "";
					//if the the _curval is a string and starts with '=' it means the cell has a formula - resulting in a new sub call.
					//here is where to setup the call
					if (_curval is string && _curval.ToString().StartsWith("="))
					{
						_val = ExcelReferenceResolver.PrepareValue("{" + _curval + "}", match.Value);
					}
					else
					{
						_val = ExcelReferenceResolver.PrepareValue(_curval, match.Value);
					}
					outputItem.attributes.caption = outputItem.attributes.caption.Replace(match.Value, _val);
				}

				//header
				foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(outputItem.attributes.header))
				{
					object _curval = _TemplateParameters[match.Value.Substring(1, match.Value.Length - 2)].Value;
					if (_curval is ExcelEmpty)
					{
						_curval = "";
					}
					string _val = "";
					//if the the _curval is a string and starts with '=' it means the cell has a formula - resulting in a new sub call.
					//here is where to setup the call
					if (_curval is string && _curval.ToString().StartsWith("="))
					{
						_val = ExcelReferenceResolver.PrepareValue("{" + _curval + "}", match.Value);
					}
					else
					{
						_val = ExcelReferenceResolver.PrepareValue(_curval, match.Value);
					}
					outputItem.attributes.header = outputItem.attributes.header.Replace(match.Value, _val);
				}
				if (outputItem.function == galrarix.Query.Command.OutputFunction.Expression)
				{
					//buffer
					foreach (Match match in ExcelReferenceResolver.GetReferenceMatches(outputItem.expression.buffer))
					{
						object _curval = _TemplateParameters[match.Value.Substring(1, match.Value.Length - 2)].Value;
						if (_curval is ExcelEmpty)
						{
							_curval = "";
						}
						string _val = "";
						//if the the _curval is a string and starts with '=' it means the cell has a formula - resulting in a new sub call.
						//here is where to setup the call
						if (_curval is string && _curval.ToString().StartsWith("="))
						{
							_val = ExcelReferenceResolver.PrepareValue("{" + _curval + "}", match.Value);
						}
						else
						{
							_val = ExcelReferenceResolver.PrepareValue(_curval, match.Value);
						}
						outputItem.expression.buffer = outputItem.expression.buffer.Replace(match.Value, _val);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Converts an OLE Automation date number into text for the system date fields. For
		/// example, 45000 becomes 2023-03-15 under /__sysFldDate. Unresolved references and
		/// non-numeric text are returned unchanged.
		/// </summary>
		static string ConvertSysFldFromOADate(string codePath, string value)
		{
			if (value.StartsWith("="))
			{
				return value;
			}
			if (value.StartsWith("{="))
			{
				return value;
			}
			if (codePath.StartsWith("/__sysFldDate") == false)
			{
				return value;
			}
			double dblValue = 0;
			if (Double.TryParse(value, out dblValue))
			{
				if (codePath == "/__sysFldDate")
				{
					return DateTime.FromOADate(dblValue).ToString("yyyy-MM-dd");
				}
				if (codePath == "/__sysFldDateTime")
				{
					return DateTime.FromOADate(dblValue).ToString("yyyy-MM-dd HH:mm:ss");
				}
				if (codePath == "/__sysFldDateTimeUTC")
				{
					// FromOADate yields an unspecified-kind DateTime, so zzz prints the local
					// machine offset.
					return DateTime.FromOADate(dblValue).ToString("yyyy-MM-dd HH:mm:ss zzz");
				}
			}
			return value;
		}

		/// <summary>
		/// Parse the excel parameter and the xml buffer
		/// </summary>
		/// <param name="formulaType">type of workbook formula called</param>
		/// <param name="ForUI"></param>
		/// <param name="XMLBuffer"></param>
		/// <param name="errorMessage"></param>
		/// <param name="_parameterValues"></param>
		/// <param name="ObjectNames"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public static bool TryParse(FormulaBuilder.FormulaType formulaType, bool ForUI, ref string XMLBuffer, ref object errorMessage, ref List<object> _parameterValues, ref List<string> ObjectNames,  params object[] args)
		{
			try
			{
				XMLBuffer = "";
				// start marks the argument that opens the XML buffer (~W', ~Q', or the open tag when
				// Qmode leads its attributes), and end marks
				// the one closing it (~q). Arguments in between are concatenated into XMLBuffer.
				int start = -1, end = args.Length;
				string currentSheetID = null, currentWorkbookKey = null, currentRange = null;
				string ParamString = (ForUI == true ? QueryDialogueStatic.OriginalFormula : "");

				int ContainerIndex = 0;
				List<string> arrParameters = null;
				if (ForUI == true)
				{
					arrParameters = ExcelFormulaDeParse.GetParameters(ParamString, StaticCore.Excel.ActiveCell.Parent);
					string temp = StaticCore.Excel.ActiveCell.Address(true, true, true);
					if (temp.IndexOf("'") == 0)
					{
						// A quoted address begins with an apostrophe, so it is skipped here. The
						// key runs through the closing bracket, the same length as in the unquoted
						// branch.
						currentWorkbookKey = temp.Substring(1, temp.IndexOf("]"));
					}
					else
					{
						currentWorkbookKey = temp.Substring(0, temp.IndexOf("]") + 1);
					}
					currentSheetID = temp.Substring(0, temp.IndexOf("!") + 1);
				}
				if (_parameterValues == null)
				{
					_parameterValues = new List<object>();
				}
				else
				{
					_parameterValues.Clear();
				}
				//Build the XMLBufferParameter
				for (int i = 0; i < args.Length; i++)
				{
					if (args[i] == Missing.Value || args[i] == ExcelMissing.Value)
					{
						continue;
					}
					if (args[i] is ExcelError)
					{
						errorMessage = "Excel Error";
						return false;
					}
					if (args[i] is string)
					{
						if (args[i].ToString().StartsWith("~W'"))
						{
							start = i;
						}
						if (args[i].ToString().StartsWith("~Q'") || args[i].ToString().StartsWith("<QueryCommandItem~M"))
						{
							start = i;
						}
						if (args[i].ToString().EndsWith("~q"))
						{
							end = i;
						}
					}
					if (start >= 0 && i <= end)
					{
						XMLBuffer += args[i] == null ? null : args[i].ToString();
					}
					else
					{
						if (args[i] is ExcelReference)
						{
							if (ForUI == true)
							{
								//TryExcel gets the Name of the Cell or Range Reference
								//based on the Address
								try
								{
									ExcelReference reference = args[i] as ExcelReference;
									object address = null;
									//from XLCall.cs :using TryExcel.Svc internally to getValue of xlfReftext, only the second one will return something useful and not just #NAME?, but does not require range to be named.
									ExcelDna.Integration.XlCall.TryExcel(ExcelDna.Integration.XlCall.xlfReftext, out address, reference, true);

									galrarix.XLAddin.Range rngRange = StaticCore.Excel.Range(address.ToString());

									// Tries all four absolute/relative address forms to find the
									// one written in the formula. ContainerIndex advances only on
									// a match, keeping references aligned in order with
									// arrParameters.
									for (int j = 1; j <= 4; j++)
									{
										switch (j)
										{
											case 1:
												currentRange = rngRange.Address(true, true, false);
												break;
											case 2:
												currentRange = rngRange.Address(true, false, false);
												break;
											case 3:
												currentRange = rngRange.Address(false, true, false);
												break;
											case 4:
												currentRange = rngRange.Address(false, false, false);
												break;
										}
										if (ContainerIndex < arrParameters.Count)
										{
											if (currentRange.Equals(arrParameters[ContainerIndex]))
											{
												ContainerIndex++;
												break;
											}
											else
											{
												//Check if the Range was actually a Name
												if ((rngRange.Name != null) && (rngRange.Name.NameKey == arrParameters[ContainerIndex]))
												{
													ContainerIndex++;
													break;
												}
											}
										}
									}
								}
								catch (Exception)
								{
									//Do Nothing here - fail silent; 
								}

								string xlReftextResult = (string)ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfReftext, args[i], true);
								string Name = "";
								try
								{
									Name = StaticCore.Excel.Range(xlReftextResult).Name.NameKey;
								}
								catch (Exception)
								{
									Name = "";
								}
								if (Name == "")
								{
									currentRange = xlReftextResult.Substring(0, xlReftextResult.IndexOf('!')) + "!" + currentRange;
								}
								else
								{
									currentRange = Name;
								}
								// Removing the current sheet and workbook prefixes leaves
								// references on the active sheet in short form.
								currentRange = currentRange.Replace(currentSheetID, "");
								currentRange = currentRange.Replace(currentWorkbookKey, "");
								_parameterValues.Add("=" + String.Format("{0}", currentRange));
							}
							else
							{
								_parameterValues.Add("=" + String.Format("{0}", ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlfReftext, args[i], true)));
							}
						}
						//1 and beyond is parameter values
						//0 is the xmlbuffer
						//2 and beyond of mdShee and mdSheetDL is parameter values
						else if (i >= 1 || formulaType == FormulaBuilder.FormulaType.mdSheet || formulaType == FormulaBuilder.FormulaType.mdSheetDL)
						{
							_parameterValues.Add(args[i]);
						}
					}
				}
				//if no xmlbuffer was passed in then let us go through the parameters
				//1 and beyond is parameter values
				if (_parameterValues.Count == 0 && XMLBuffer == string.Empty)
				{
					for (int i = 0; i < args.Length; i++)
					{
						if (args[i] == Missing.Value || args[i] == ExcelMissing.Value)
						{
							continue;
						}
						if (args[i] is ExcelReference)
						{
							_parameterValues.Add(args[i]);
						}
						else
						{
							_parameterValues.Add(args[i]);
						}
					}
				}

				//name objects (order is as they as defined by excel parameters)
				if (ObjectNames == null)
				{
					for (int i = 0; i <= args.Length - 1; i++)
					{
						if (args[i] == Missing.Value || args[i] == ExcelMissing.Value)
						{
							continue;
						}
						if (ObjectNames == null)
						{
							ObjectNames = new List<string>();
						}
						if (args[i] is ExcelReference)
						{
							object value = (args[i] as ExcelReference).GetValue();
							if (value == null || value is ExcelEmpty)
							{
								ObjectNames.Add("");
							}
							else
							{
								ObjectNames.Add(value.ToString());
							}
						}
						else
						{
							if (args[i] == null || args[i] is ExcelEmpty)
							{
								ObjectNames.Add("");
							}
							else
							{
								ObjectNames.Add(args[i].ToString());
							}
						}
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
