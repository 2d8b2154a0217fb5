/*
 * Validates and converts the values of an incoming write-back data list before they become SQL,
 * and manages a connection and transaction that can span several write-back batches. GroomValues
 * walks every record and column, resolves expressions and runs each column's validation through
 * GroomValuesValidationMethod. It then normalises the column's DisplayItem text into a SQL-ready
 * sqlValue and writes a typed value back into the record field. Per-field problems go through
 * StatusErrorAdd, which also flags the row, so callers must read the StatusList rather than rely
 * on a return value. BatchCustomTransID opens _conn and _connCmd on a start stage;
 * BatchTransCommit or BatchTransRollback later close and clear them, and _CommitAccessExecute runs
 * on _connCmd while such a batch transaction is active.
 */
using galrarix.Connection;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Server;
using galrarix.Types.Writeback;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Policy;
using System.Text.RegularExpressions;
using Field = galrarix.Schema.Field;
using ValueList = galrarix.Schema.Field.ValueList;
using SqlDataType = galrarix.Schema.Field.SqlDataType;
using UserSession = galrarix.Server.UserSession;

namespace galrarix.WriteBack
{
    public partial class Generic
	{

		/// <summary>
		/// Records a table-level error with row and column -1 and no field code; when the data list
		/// has no display list, a fixed developer message with table code "???" is added instead,
		/// so the caller's errorMessage is dropped.
		/// </summary>
		public void StatusErrorAdd(  DataList dataList, StatusList statusList, StatusItem.Category category, string errorMessage)
		{
		  if( dataList.displayList==null )
			{
			   statusList.Add ( new StatusItem( category, "dev error displayList not set", -1, -1, "???",  "", _batchNo, null ) );
			   return;
			}
		  statusList.Add( new StatusItem( category, errorMessage, -1, -1, dataList.displayList.tableCode,  "", _batchNo, null ) );
		}
		/// <summary>
		/// Records an error for one cell; here displayList must be set. The field code is filled
		/// only when colIndex lies within the display items, otherwise it stays empty. The row is
		/// marked hasError only when rowIndex lies within records, so passing -1 records a message
		/// without flagging any row.
		/// </summary>
		public void StatusErrorAdd( DataList dataList, StatusList statusList, StatusItem.Category category, string errorMessage, int rowIndex, int colIndex, object tag )
		{
		  string fieldCode = "";
		  if(  (colIndex>=0) && (colIndex<dataList.displayList.items.Count) )
			{
			  fieldCode = GroomFieldCode( dataList.displayList.items[colIndex].codePath);
			  // When enabled, the field description is appended in parentheses unless the message
			  // already contains it, e.g. "Invalid value" becomes "Invalid value (Region)", while
			  // a message already naming Region is left as is.
			  if( _errorMessageAddFieldDesc )
				{
				  string fieldDesc = dataList.displayList.items[colIndex].description; 
				  if( !errorMessage.Contains( fieldDesc ) )
					   errorMessage = errorMessage + " (" + fieldDesc + ")";
				}
			}
		  statusList.Add( new StatusItem( category, errorMessage, rowIndex, colIndex,  dataList.displayList.tableCode , fieldCode, _batchNo, tag ) );
		  if(  (rowIndex>=0) && (rowIndex<dataList.records.Count) )
			{
			 dataList.records[rowIndex].hasError = true;
			}

		}

		/// <summary>
		/// Checks one value against the column's validation method and returns false after adding
		/// an error to statusList. sValue is by ref because the Expression path may rewrite it
		/// while resolving placeholders and the ValueList path swaps a matched entry for its output
		/// value. Methods not handled here, or set with an empty buffer, pass.
		/// </summary>
		public bool GroomValuesValidationMethod(  ref string sValue, Library.Resolver resolver, UserSession.Item userSessionItem, DisplayItem displayItem, DataList dataList, int rowIndex, int colIndex, StatusList statusList)
		{
		  string compareList;
		  string publicErrorMessage;
		  // The row's tag travels with every error so callers can tie each status item back to
		  // their own record.
		  object tag=null;
		  if( dataList != null )
			  tag = dataList.records[rowIndex].tag;

			switch (displayItem.validationMethod)
			{
			 case Field.FilterValidationMethod.PipeList:
			  {
			   compareList = displayItem.validationBuffer;
			  // A blank list means there is nothing to check.
			  if( compareList.Trim().Length==0 )
				   return true;
			  // A pipe anywhere makes pipe the separator; otherwise commas are used, so a comma
			  // inside a pipe list stays part of its entry.
			  if( compareList.Contains("|") )
					 compareList = compareList.Replace("|", "\t");
			  else
					 compareList = compareList.Replace(",", "\t");
			  // Wrapping both sides in tabs makes this an exact whole-entry match: with buffer
			  // "A|B|C" the value "B" passes but "AB" does not, and an empty value passes only if
			  // the list has an empty entry such as "A||B".
			  if( ("\t" + compareList + "\t").Contains("\t" +sValue + "\t" ) )
				  return true;

			  // A blank value gets the cannot-be-blank text first; the allowed list shown to the
			  // user drops the <lookup> entry and is joined with commas.
			  if( sValue.Length==0 )
				{
					publicErrorMessage=LanguageTextGet("DataValueCannotBeLeftBlank", displayItem.description ) + "\r\n" + ValidateFilterError( sValue, LanguageTextGet("FilterValueInvalidAnyValueIn", compareList.Replace("\t<lookup>","").Replace("\t",",")), false );
				}
			   else
				{
					publicErrorMessage=LanguageTextGet("DataInvalid") + ": " + displayItem.description + "\r\n" + ValidateFilterError( sValue, LanguageTextGet("FilterValueInvalidAnyValueIn", compareList.Replace("\t<lookup>","").Replace("\t",",")), false );
				}
				StatusErrorAdd( dataList, statusList, StatusItem.Category.InvalidValue, publicErrorMessage, rowIndex, colIndex, tag );
				return false;
			  }

			 case Field.FilterValidationMethod.Expression:
			  if( displayItem.validationBuffer.Length==0 )
				 return true;
			  string sOutExpression = displayItem.validationBuffer;

			  // Braces mark placeholders that must be resolved into literal values before the
			  // evaluator can parse the expression; a resolution failure ends validation with
			  // false.
			  if( sOutExpression.Contains("{"))
				{
				 int resolveCount=0;
				 if(! _ResolveExpressionBuffer( ref sOutExpression, ref sValue, resolver, userSessionItem, dataList, rowIndex, colIndex,statusList, ref resolveCount ) )
					 return false;
				}

			  try
				{
				 // The result decides the outcome: a non-blank string is itself the error message,
				 // a value that Data.ValInt turns into 0 is a failure, and anything else,
				 // including a blank string, passes.
				 _evalResult = _evaluator.Parse( sOutExpression );
				 if(  _evalResult.value is string )
				  {
					 if( _evalResult.value.ToString().Trim().Length>0 )
					  {
					   StatusErrorAdd( dataList, statusList, StatusItem.Category.InvalidValue, _evalResult.value.ToString().Trim(), rowIndex, colIndex, tag );
					   return false;
					  }
				  }
				 else if(Data.ValInt(_evalResult.value )==0 )
				  {
					if( sValue.Length==0 )
						 StatusErrorAdd(  dataList, statusList,  StatusItem.Category.InvalidValue, LanguageTextGet("DataValueCannotBeLeftBlank", displayItem.description ), rowIndex, colIndex, tag );
					else
						 StatusErrorAdd(  dataList, statusList, StatusItem.Category.InvalidValue , ValidateFilterError( sValue, "", false ), rowIndex, colIndex, tag );
					 return false;
				  }

				}
			 catch(Exception e)
				{
				 // Evaluator exceptions become a validation error showing the value, the resolved
				 // expression and the exception text, instead of aborting the grooming pass.
				 StatusErrorAdd(  dataList, statusList, StatusItem.Category.InvalidValue , "Validate Expression error '" + sValue + "'  " + sOutExpression + " " + e.Message, rowIndex, colIndex, tag );
				 return false;
				}

			 return true;

			 case Field.FilterValidationMethod.RegularExpression:

			  if( displayItem.validationBuffer.Length==0 )
				 return true;
			  // a validation is set.
			  Regex regex = new Regex(displayItem.validationBuffer);
			  // The pattern is compiled on every call, and IsMatch succeeds on a match anywhere in
			  // the value, so the buffer needs ^ and $ anchors to check the whole value.
			  if(! regex.IsMatch(sValue) )
				{
				 // failed check against pattern
				 StatusErrorAdd(  dataList, statusList, StatusItem.Category.InvalidValue , ValidateFilterError( sValue, "", false ), rowIndex, colIndex, tag );
				 return false;
				}
			  return true;

			 case Field.FilterValidationMethod.BooleanYesNo:
			  if( Data.IsYesNo( sValue ) )
				 return true;
			  // The return of ValidationBasicError is passed through, so whether a failed yes/no
			  // check rejects the value is decided by that method.
			  return ValidationBasicError( dataList, displayItem, statusList, ValidateFilterError( sValue, "FilterValueInvalidYesNo", true ), rowIndex, colIndex, tag);

			 case Field.FilterValidationMethod.ValueList:

			  ValueList.List valueList = new ValueList.List();
			  // A load failure adds the message Load returned, but matching still runs against
			  // whatever items are in the list, so an empty list also ends in the not-in-list
			  // error below.
			  if(! valueList.Load( displayItem.validationBuffer, resolver, false, out compareList) )
				{
				 StatusErrorAdd(  dataList, statusList, StatusItem.Category.InvalidValue , compareList, rowIndex, colIndex, tag );
				}

			  foreach( ValueList.Item item in valueList.items )
				{
				 // Code and description are compared ignoring case; on a match the value is
				 // replaced by the item's output value when it has one, e.g. "north" against code
				 // N, description North and output value 1 yields "1".
				 if(( item.code.Equals(sValue, StringComparison.OrdinalIgnoreCase  )) || ( item.description.Equals(sValue, StringComparison.OrdinalIgnoreCase  )) )
					{
					 // value is valid convert to value to be output.
					 if( item.outputValue.Length>0)
						sValue = item.outputValue;
					 return true;
					 }
				 else if(( item.outputValue.Length>0 ) && ( item.outputValue.Equals(sValue, StringComparison.OrdinalIgnoreCase )))
					{
					 // An output value typed directly is also accepted; reassigning it only brings
					 // its case in line with the stored value.
					 if( item.outputValue.Length>0)
						sValue = item.outputValue;
					 return true;
					}
				 }

			  // The allowed options are listed as code and description pairs joined by commas,
			  // e.g. "N, North, S, South".
			  string colOptions="";
			  foreach( ValueList.Item item in valueList.items )
				{
			     if(colOptions.Length==0)
					 colOptions = item.code + ", " + item.description; 
				 else
					colOptions = colOptions + ", " + item.code + ", " + item.description; 
				}
			  // As with the yes/no branch, the outcome follows the return value of
			  // ValidationBasicError.
			  if( ! ValidationBasicError( dataList, displayItem, statusList, ValidateFilterError( sValue,  LanguageTextGet("FilterValueInvalidAnyValueIn", colOptions), false), rowIndex, colIndex, tag) )
				{
				return false;
				}
			  return true;
			}
			return true;
		}

		/// <summary>
		/// Grooms every field of every record in place. Each column's DisplayItem is reused across
		/// rows as scratch space: sqlValue receives the SQL-ready text and tag the typed value, and
		/// tag is then written into the record's field, so afterwards fields hold converted
		/// objects. Returns false only when expression resolution fails or an exception escapes;
		/// validation failures leave the method returning true.
		/// </summary>
		public bool GroomValues( UserSession.Item userSessionItem, DataList dataList, ref StatusList statusList)
		{
		 try
		 {
		  DisplayList displayList = dataList.displayList;
			Query.Command.Objects.MainDetails queryMainDetails = dataList.displayList.queryItem.details as Query.Command.Objects.MainDetails;
			// The period and date resolvers are built once from the query's localization and
			// language code and reused for every row.
			ResolverPeriods resolverPeriod = new ResolverPeriods( queryMainDetails.LocalizationGet(), queryMainDetails.LanguageCode() );
			ResolverDates resolverDate = new ResolverDates( queryMainDetails.LocalizationGet(), queryMainDetails.LanguageCode() );

			// wb.Generic instance is created to be able to call the _ResolveExpression function.
			Generic generic = new Generic( queryMainDetails.product.core );
			Library.Resolver resolver = new Library.Resolver( dataList.displayList.queryItem );

			int rowIndex = -1;
			string isPeriodStr="";
			int pos=0;
		 foreach (DataRecordItem record in dataList.records)
		  {
			rowIndex++;
			int colIndex=0;
			for( colIndex=0; colIndex<record.fields.Count; colIndex++ )
			 {
			  DataFieldItem dataField = record.fields[ colIndex ];
			  pos = colIndex;
			  // Columns are matched by position, so the display list must have at least as many
			  // items as each record has fields.
			  DisplayItem displayItem = displayList.items[pos];
			  // Resetting sqlValue from the raw value and clearing tag keeps nothing over from the
			  // previous row, since the same DisplayItem serves every row.
			  displayItem.sqlValue = Strings.FormatObject( dataField.value );
			  displayItem.tag = null;

			  // update the identity value to -1 to allow the record to be autonumbered
			  if( displayItem.isIdentity && displayItem.sqlValue.Trim().Length==0)
				 displayItem.sqlValue="-1";

			  // Unmapped, excluded and <!!>-marked fields are skipped before the write-back at the
			  // end, so their record values stay exactly as supplied.
			  if( displayItem.isUnmapped || displayItem.isExcludeFromUpdate || displayItem.sqlValue.Equals("<!!>") )
				 continue;

			  // look for expressions
			  if( displayItem.sqlValue.StartsWith( "_Expression(") )
				 {
				  int resolveCount=0;
				  // Values starting with _Expression( are resolved in place through the helper
				  // instance; a failure ends grooming of the whole list with false.
				  if(! generic._ResolveExpression( ref displayItem.sqlValue, resolver, userSessionItem, dataList, rowIndex, colIndex,statusList, ref resolveCount ) )
					 return false;
				 }

			  // check if validation checks on in the list etc are needed.
			  if(displayItem.validationMethod!=Field.FilterValidationMethod.Auto && displayItem.validationBuffer.Length>0 )
				 {
				  // A failed validation skips type conversion and write-back, leaving the field's
				  // original value; the error is already in statusList.
				  if( GroomValuesValidationMethod( ref displayItem.sqlValue, resolver, userSessionItem, displayItem, dataList, rowIndex, colIndex, statusList) == false )
				   {
					continue;
				   }
				 }

			  // make sure the output is within allowed bounds
			  //   and that it is of the right data-type
			  //   a.   convert the date to ISO 8601 format for the platform engine.
			  //   b.   query expressions are passed through.
				switch (displayItem.dataType)
			   {
				case Field.CalDataType.Date:
				case Field.CalDataType.DateTime:

				 // In each typed branch an empty value on a nullable column becomes the NuLL
				 // marker, and conversion runs only when the original field value was not null.
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) )
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else if( dataField.value != null )
				  {
				  // Values beginning with DATE are date expressions calculated first; if the
				  // calculation fails the text goes on unchanged to the parser below.
				  if(displayItem.sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase  ))
					 {
					  ResolverDates calculator = new ResolverDates();
					  if( calculator.Calculate( displayItem.sqlValue, true, queryMainDetails.userSession.cultureCode, (displayItem.dataType==Field.CalDataType.DateTime) ) )
						{
						displayItem.sqlValue = Strings.FormatObject( calculator.result );
						}
					 }
					 // The value is parsed with the user's culture and formatted back, so sqlValue
					 // and tag describe the same moment.
					 DateTime dt = Data.ValDateTime(Data.ValTime(displayItem.sqlValue,true, queryMainDetails.userSession.cultureCode));
				   displayItem.sqlValue = Strings.FormatObject( dt );
					 displayItem.tag = dt;
				  }
				 break;

				case Field.CalDataType.Period:

				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) )
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
				  {
				  // IsPeriod is called only for its out string; a non-empty isPeriodStr or a
				  // PERIOD prefix triggers period resolution.
				  Data.IsPeriod( displayItem.sqlValue, out isPeriodStr );
				   if( dataField.value != null)
					{
					 if( displayItem.sqlValue.StartsWith("PERIOD", StringComparison.OrdinalIgnoreCase  ) || (isPeriodStr.Length>0) )
					  {
					   resolverPeriod.ProductOverridesSet( dataList.displayList.queryItem, queryMainDetails.product, resolver, displayItem );
					   resolverPeriod.Calculate( displayItem.sqlValue, queryMainDetails.userSession.cultureCode );
					   // The resolved number is zero-padded to at least seven digits, e.g. 12345
					   // becomes "0012345".
					   displayItem.sqlValue = string.Format("{0:0000000}", resolverPeriod.result);
					   try{
							string separator = "";
						    // A non-zero scale is taken as a character code for the separator,
						    // e.g. a scale of 45 gives "-".
						    if( displayItem.scale!=0)
							 {
							  try 
								{
							     separator = ((char)displayItem.scale).ToString();
								}
								catch
								{
								}
							 }
						   // Numeric SQL columns get the unquoted period form and others the
						   // quoted form with its quotes stripped; either way tag is the integer
						   // value. Errors in this step are swallowed, keeping sqlValue as far as
						   // it got.
						   switch( displayItem.sqlDataType )
							{
							 // numeric types don't have the period in quotes.
							 case SqlDataType.Integer:
							 case SqlDataType.Decimal:
							 case SqlDataType.Currency:
							  displayItem.sqlValue = Data.ValPeriodSQL(false, displayItem.sqlValue, displayItem.length, separator);
							  displayItem.tag = Data.ValInt(displayItem.sqlValue);
							  break;

							 default:
							  displayItem.sqlValue = Data.ValPeriodSQL( true, displayItem.sqlValue,displayItem.length, separator ).Replace("'","");
							  displayItem.tag = Data.ValInt(displayItem.sqlValue);
							  break;
							}
						   }
						   catch
						   {
						   }
						}
					  }
				   }
				  break;

				case Field.CalDataType.Time:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) )
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else if( dataField.value != null)
					{
					 // Only values that do not already parse as a date in the user's culture go
					 // through the date resolver; parseable values keep their text and get no tag
					 // here.
					 if( ! Data.IsDate( displayItem.sqlValue, false, queryMainDetails.userSession.cultureCode ) )
					  {
					   resolverDate.Calculate( displayItem.sqlValue, true, queryMainDetails.userSession.cultureCode, (displayItem.dataType==Field.CalDataType.DateTime) );
					   displayItem.sqlValue = Strings.FormatObject( resolverDate.result );
					   displayItem.tag = Data.ValDateTime(displayItem.sqlValue);
					  }
					}
				 break;

				case Field.CalDataType.Boolean:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) )
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
					 // Any listed word, compared trimmed and lower-case, becomes "1"; every other
					 // value, including a blank on a non-nullable column, becomes "0", e.g. "Oui"
					 // gives "1" and "no" gives "0".
					 string compareVal = displayItem.sqlValue.ToLower().Trim();
				 switch( compareVal )
				  {
				   case "1":
				   case "true":
				   case "-1":
				   case "on":
				   case "y":
				   case "yes":
				   case "j":
				   case "t":
				   case "o":
				   case "s":	// spanish & portuguese "si or sim"
				   case "sí":	// spanish"yes"
				   case "si":	// spanish
				   case "sim":	// portuguese
				   case "kyllä":
				   case "oui":
				   case "ja":	// danish & any others for ja-langauge
				   case "jå":	// danish & yes.
				   case "да":	// ru language "yes"
				   case "是":	// Chinese language "yes"
				   case "はい":	// Japanese language yes
				   case "enabled":
				   case "active":
					 displayItem.sqlValue = "1";
					 break;

				   default:
					 displayItem.sqlValue = "0";
					 break;
				  }
				 displayItem.tag = Data.ValBool( displayItem.sqlValue );
				 }
				 break;
			   }

			  // This switch works on the storage type. Its conditions group as (empty and
			  // nullable) or "NuLL" or "<null>", so the two marker strings become NuLL even on
			  // non-nullable columns; otherwise tag is set to the typed value the record receives.
			  switch (displayItem.sqlDataType)
			   {
				case SqlDataType.VarChar:
				 // Period columns stored as text get a period value as tag rather than the raw
				 // string.
				 if (displayItem.dataType == Field.CalDataType.Period )
				  {
				  displayItem.tag	= Data.ValPeriod( displayItem.sqlValue );
				  }
				 else
				  {
				  displayItem.tag = displayItem.sqlValue;
				  }
				 break;

				case SqlDataType.Binary:
				case SqlDataType.Char:
				 if( (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
					// Replace any \r\n or EOL with a space -- EOL in sql commands on wind floats down to linux whcih hates it
					if( displayItem.sqlValue.Length>0)
						{
						 // Line breaks are flattened to spaces so the generated SQL stays on one
						 // line; the two-character pairs are replaced before the lone characters
						 // so each pair yields one space, not two.
						 displayItem.sqlValue = displayItem.sqlValue.Replace("\r\n"," ");
						 displayItem.sqlValue = displayItem.sqlValue.Replace("\n\r"," ");
						 displayItem.sqlValue = displayItem.sqlValue.Replace("\n"," ");
						 displayItem.sqlValue = displayItem.sqlValue.Replace("\r"," ");
						}

					 displayItem.tag = displayItem.sqlValue;
					}
				 break;

				case SqlDataType.Integer:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else if (displayItem.dataType == Field.CalDataType.Period )
				  {
				  displayItem.tag	= Data.ValPeriod( displayItem.sqlValue );
				  }
				 else
				  {
					displayItem.tag = Data.ValInt( displayItem.sqlValue );
				  }
 				 break;

				case SqlDataType.Decimal:
				case SqlDataType.Currency:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
					displayItem.tag = Data.ValDecimal( displayItem.sqlValue );
					}
				 break;

				case SqlDataType.DateTime:
				case SqlDataType.DateTimeSmall:
				case SqlDataType.Date:
				case SqlDataType.Time:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
						displayItem.tag = Data.ValDateTime( displayItem.sqlValue );
					}
				 break;

				case SqlDataType.Text:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 break;

				case SqlDataType.GUID:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
					 displayItem.tag = Data.ValGuid(displayItem.sqlValue);
					}
				 break;

				case SqlDataType.Boolean:
				 if(  (displayItem.sqlValue.Length==0) && (displayItem.isNullable) || ( (displayItem.sqlValue.Equals("NuLL",StringComparison.InvariantCulture)) || (displayItem.sqlValue.Equals("<null>",StringComparison.InvariantCulture)) ))
					{
					 displayItem.sqlValue = "NuLL";
					}
				 else
					{
					displayItem.tag = Data.ValBool( displayItem.sqlValue );
					}
				 break;

				case SqlDataType.None:
				 break;
			   }

			  // A null or <null> original value always ends as NuLL, overriding whatever the
			  // switches produced.
			  if( ( dataField.value == null ) || (  dataField.value.Equals("<null>")  ) )
				 {
				 displayItem.sqlValue = "NuLL";
				 }
				// The tag replaces the field value, which is null wherever no branch set a tag.
				record.fields[colIndex].value = displayItem.tag;
			  }
			}
		  return true;
		 }
		 catch
		 {
		  // Any exception turns into false, while records already processed stay in their
		  // converted state.
		  return false;
		 }
		}
		 
		
		/// <summary>
		/// Gets the batch transaction id from the display options; a start stage opens a shared connection and transaction for the batch.
		/// </summary>
		public string BatchCustomTransID( DataList dataList, Connection.Platform plateform, Query.Command.Objects.MainDetails queryMainDetails, ItemInstance conn, out bool transStartMode, out bool transSuppressClose )
		{
		 transStartMode=false;
		 transSuppressClose=false;
		 bool commitResult=false;
		 string transId="";
		 try
		 {
		  // Options are read only when there is more than one, and each is recognised by the end
		  // of its code path.
		  if( ( dataList.displayList.options!=null ) && (dataList.displayList.options.Count>1) )
			{
			 foreach( DisplayItem option in dataList.displayList.options )
			 {
			  if( option.codePath.EndsWith("BatchTransId") )
			  {
			   // An id that is blank after trimming is ignored; otherwise invalid characters are
			   // groomed out.
			   if( Strings.FormatObject(option.value).Trim().Length>0)
				  transId = Strings.CodeGroomForInvalidChars( Strings.FormatObject(option.value).Trim() );
			  }
			  else if( option.codePath.EndsWith("BatchTransStage") )
			  {
			   string opt = Strings.FormatObject(option.value).Trim().ToLower();

			   // An empty stage counts as a start. Starting opens a new connection from the
			   // query's connection details, begins a transaction on it and keeps both in _conn
			   // and _connCmd for later batches; close is suppressed so the connection outlives
			   // this call.
			   if( (opt.Equals("")) ||  (opt.Equals("start")) || (opt.Equals("begin")) || (opt.Equals("first")) )
				{
				 transSuppressClose = true;
				 transStartMode = true;
				 _conn = queryMainDetails.connDetails.CreateInstance();
				 _conn.idbConnection = Access.Open( _conn );
				 IDbTransaction idbTransaction = _conn.idbConnection.BeginTransaction();
				 _connCmd = Access.CommandGet( _conn.idbConnection );
				 _connCmd.Transaction = idbTransaction;
				}
			   else if( ( opt.Equals("finish")) ||  (opt.Equals("end")) || (opt.Equals("exit")) || (opt.Equals("last")) )
				 {
				  // A finishing stage allows the connection to be closed after this batch.
				  transSuppressClose = false;
				  conn = _conn;
				 }
			   else
				{
				 // Any other stage is treated as a middle batch, so the connection stays open.
				 transSuppressClose = true;
				}
			  }
			 }
			}
		    if( transId.Length > 0 )
			  {
			   // On MsSQL the id is wrapped in square brackets after removing any already present,
			   // e.g. "my]id" becomes "[myid]".
			   if( (plateform == Connection.Platform.MsSQL ) || (plateform == Connection.Platform.MsSQL) )
				  transId = "["+transId.Replace("[","").Replace("]","")+"]";
			   // Rollback any transaction with the same transId.
			   if( commitResult )
				  {
				   BatchTransRollback( conn );
				  }
			  }
		  return transId;
		 }
		 catch
		 {
		  // Any failure, including while opening the connection, returns an empty id; the out
		  // flags keep whatever values they had reached.
		  return "";
		 }
		}
		/// <summary>
		/// Commits the transaction held in _connCmd, then closes both the given connection and
		/// _conn regardless of the commit; a commit exception is rethrown only after this cleanup,
		/// so callers see the failure with connections already closed.
		/// </summary>
		public void BatchTransCommit( ItemInstance conn )
		{
		 Exception commitError = null;
		 try
		 {
		  if( _connCmd != null )
			 {
			  _connCmd.Transaction.Commit();
			  _connCmd = null;
			 }
		 }
		 catch (Exception e)
		 {
		  commitError = e;
		 }
		 try
		 {
		  // Errors closing the passed connection are ignored so that _conn still gets closed.
		  if( conn != null ) 
			 Access.ConnectionClose( conn );
		 }
		 catch
		 {
		 }
		 if( _conn != null )
		  {
		  Access.ConnectionClose( _conn );
		  _conn = null;
		  }
		 if( commitError != null )
		  {
		  _connCmd = null;
		  throw commitError;
		  }
		}
		/// <summary>
		/// Rolls back the batch transaction and closes both connections while ignoring every error,
		/// so it can be called on a partly failed batch.
		/// </summary>
		public void BatchTransRollback( ItemInstance conn )
		{
		 try
		  {
		   try
			{
			 if( _connCmd != null )
				 {
				  _connCmd.Transaction.Rollback();
				  _connCmd = null;
				 }
			}
		   catch 
			{
			}
		   try
			{
			if( conn != null ) 
				Access.ConnectionClose( conn );
			}
		   catch
			{
			}
		   if( _conn != null )
			{
			Access.ConnectionClose( _conn );
			_conn = null;
			}
		  }
		 catch
		  {
		  }
		}

		  /// <summary>
		  /// Emulates insert-if-not-exists for Access by splitting a combined command at its first
		  /// "else\n". The text before it, stripped of its if exists and declare blocks, runs here,
		  /// and sqlRowCommit becomes the text after it. Returns true only when that first part
		  /// affected rows; returns false with sqlRowCommit untouched when "insert into" or
		  /// "else\n" is absent.
		  /// </summary>
		  bool _CommitAccessExecute( ref string sqlRowCommit, ref int rowAffected, ref StatusList statusList, ItemInstance conn, bool transCustomMode )
			{
			 //  Access does not natively support the "Insert into tablenamme () select ()  where not exists ()"
			 // convert it to an "if not exits .... else" statement.
			 if( ( sqlRowCommit.Contains("insert into") == false ) || ( sqlRowCommit.Contains("else\n") == false ) )
				 return false;

			 // Both markers are matched case-sensitively in their lower-case form.
			 int elsePos = sqlRowCommit.IndexOf("else\n");
			 string sqlRowCmd = Strings.MidZ( sqlRowCommit, 0, elsePos );
			 sqlRowCommit = Strings.MidZ( sqlRowCommit, elsePos+"else\n".Length, sqlRowCommit.Length );

			 string sqlCmd;
			 string oldElement;
			 // The if exists block is removed from the first part; the declare lookups below run
			 // only when that block was found.
			 if(  Strings.FindBlock("if exists (" , ")\n", ref sqlRowCmd, out sqlCmd, out oldElement ) )
				{
				sqlRowCmd =  sqlRowCmd.Replace( sqlCmd, "" );

				// At most 100 declare blocks are handled, and the loop stops at the first pass
				// that finds none.
				for (int i=0; i<100;i++ )
					{
					if(  Strings.FindBlock( "/*declare ", "*/\n", ref sqlRowCmd, out sqlCmd, out oldElement ) )
						sqlRowCmd = sqlRowCmd.Replace( sqlCmd, "" );
					else
						 break;
					string declareCmd = sqlCmd;
					if( Strings.FindBlock( "/*declare ", "=(", ref declareCmd, out sqlCmd, out oldElement ))
						 {
						 declareCmd = declareCmd.Replace( sqlCmd, " (" );
						 declareCmd = Strings.MidZ( declareCmd, 0, declareCmd.Length-"*/\n".Length) + "\n";
						 declareCmd = Strings.ReplaceFirst( declareCmd, "(","");
						 declareCmd = Strings.ReplaceLast( declareCmd, ")","");

						 IDataReader dataReader=null;
						 try{
						  // The first column of the first row replaces the declared element in
						  // both parts: null as NuLL, numbers unquoted, anything else quoted
						  // through QuoteProtect. Lookup errors are ignored and leave the element
						  // in place.
						  dataReader = Access.DataReaderOpen( conn, declareCmd );
						  if( dataReader.Read() )
							{
							 object valObj = dataReader.GetValue(0);
							 string replacementValue="";
							 if( (valObj is DBNull) || (valObj==null))
								 {
								  replacementValue = "NuLL";
								 }
							 else if( (valObj is Int32) || (valObj is Single)  || (valObj is Double)  || (valObj is Decimal)  || (valObj is Int64)  )
								 {
								  replacementValue = Library.Strings.FormatObject( valObj );
								 }
							 else
								 {
								  replacementValue = Library.Data.QuoteProtect( Library.Strings.FormatObject( valObj ), "'");
								 }
							 sqlRowCmd = sqlRowCmd.Replace( oldElement, replacementValue );
							 sqlRowCommit = sqlRowCommit.Replace( oldElement, replacementValue );
							}
						  }
						 catch
						 {
						 }
						 finally
						 {
						  Access.DataReaderClose(conn, dataReader );
						 }
						}
					}
			   }

			   // Step 1.   execute the if part of the command
			   try
				  {
				  // Inside a custom batch transaction the command runs on the shared _connCmd;
				  // otherwise on the given connection.
				  if( transCustomMode )
					   rowAffected = Access.ExecuteCommand( _connCmd, sqlRowCmd );
				  else
					   rowAffected = Access.ExecuteCommand( conn, sqlRowCmd );
				  // Zero rows affected returns false even though sqlRowCommit has already been cut
				  // down to the text after the else.
				  if( rowAffected > 0 )
					{
					 statusList.recordsAffected += rowAffected;
					 return true;
					}
				  }
				 catch
				  {
				   throw;
				  }
			 return false;
		  }
    }
}
