/*
 * Reads directory entries or Windows event log records on the server and turns them into SQL text
 * that replaces the "[_sqlInsertBlock]" placeholder in queryMainDetails.sqlStatement.command. Each
 * of the three Execute methods reads its parameters from code paths in queryItem.filter and
 * returns false with AccessDenied when App.allowServerSideObjectAccess is off. Each caps rows only
 * when filter.top is 20000 or more, and stores a debug copy of the command when queryItem.debug is
 * set. On an exception each counts a failed query in _core.stats and returns false with an
 * InvalidOutput status. The LDAP and event log paths emit one multi-row VALUES insert into @twt,
 * while the Windows domain path emits one insert per row and switches syntax for PostgreSQL;
 * XPathLiteral quotes the event source for the event log XPath filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Principal;
using System.Security.Policy;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security;
using System.Web;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Reflection;
using galrarix.Query.Command;
using galrarix.Query.Status;
using galrarix.Query.Library;
using galrarix.Query.Data;
using galrarix.Library;
using sd = System.Collections.Specialized;
using objects = galrarix.Query.Command.Objects;

namespace galrarix.Query
{
	public partial class ProcessSystem
	{

		#region Ldap

		public bool _LdapExecute(Guid userSessionID, Command.Item queryItem, objects.MainDetails queryMainDetails) {
			string sHost = "", sBase = "", sFilters = "", sFieldsExt = "";
			try {
				// The results are reset before the access check, so a denied call still leaves an
				// empty row list on queryMainDetails.
				queryMainDetails.dataResults = new Data.Results();
				queryMainDetails.dataResults.row = new Data.RowList();
                if (!App.allowServerSideObjectAccess) {
                    queryItem.status = new Status.Item(Status.Category.AccessDenied, "", "Access denied to LDAP details. These settings can be changed in Site Setup / Product Settings / System ", GetType().FullName + "." + MethodBase.GetCurrentMethod().Name); return false;
                }
                Data.Results _results = new Data.Results();
                _results.row = new Data.RowList();
				sHost = queryItem.filter.FindCodePathValue("/Host", 0, 0, "").Trim();
				sBase = queryItem.filter.FindCodePathValue("/Base", 0, 0, "").Trim();
				sFilters = queryItem.filter.FindCodePathValue("/Filters", 0, 0, "").Trim();
				// All spaces are stripped from the Fields list, so "mail, title" becomes
				// "mail,title".
				sFieldsExt = queryItem.filter.FindCodePathValue("/Fields", 0, 0, "").Replace(" ", "").Trim();
				bool _ldapSSL = galrarix.Library.Data.IsYes(queryItem.filter.FindCodePathValue("/SSL", 0, 0, "N"));
				// The connect user and password are stored encoded in the filter and are decoded
				// with Misc.ProtectedContentDecode before use.
				string sUserDS = Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/ConnectUserDESenc", 0, 0, "")).Trim();
				string sPasswordDS = Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/PasswordDESenc", 0, 0, "")).Trim();
				// SSL, Filters and Fields reach LdapListGet only inside this tag string. For
				// example, SSL on with filter "(objectClass=user)" gives
				// "[RAW][SSL][Filter<(objectClass=user)>]".
				string addDescription = "[RAW]";
				if(_ldapSSL)
					addDescription = addDescription + "[SSL]";
				if(sFilters.Length > 0)
					addDescription = addDescription + "[Filter<" + sFilters + ">]";
				if(sFieldsExt.Length > 0) {
					addDescription = addDescription + "[FieldsExt<" + sFieldsExt + ">]";
					// The Fields text is moved into the tag string and then cleared, so
					// LdapListGet always receives an empty field argument.
					sFieldsExt = "";
				}
				SecurityLdapList _ldapList = new SecurityLdapList();
				// A failed lookup is retried once with the same arguments. A second failure is not
				// caught here; it reaches the outer catch, which reports the host.
				try {
					_ldapList = Security.LdapListGet(sHost, sBase, sUserDS, sPasswordDS, sFieldsExt, addDescription);
				}
				catch {
					_ldapList = Security.LdapListGet(sHost, sBase, sUserDS, sPasswordDS, sFieldsExt, addDescription);
				}
				StringBuilder bTSQL = new StringBuilder(100000);
				int _maxItems = 0;
				// The cap is only enforced when top is at least 20000: a top of 100 reads every
				// entry, while a top of 25000 stops after 25000 rows.
				_maxItems = queryItem.filter.top;
				// These 30 column names appear in both the insert list and the derived-table
				// alias. The 30 values appended per row below must follow the same order.
				string fields = "[Account],[uidNumber],[FullName],[FirstName],[SurName],[Email],[Phone],[Title],[Description],[Path],[Other1],[Other2],[Other3],[Other4],[Other5],[Other6],[Other7],[Other8],[Other9],[Other10],[Other11],[Other12],[Other13],[Other14],[Other15],[Other16],[Other17],[Other18],[Other19],[Other20]";
				int recno = 0;
				foreach(SecurityLdapItem resultElement in _ldapList.items) {
					recno = recno + 1;
					if(recno > _maxItems && _maxItems >= 20000)
						break;
					// The first row opens "insert into @twt (...) select ... from ( values (" and
					// later rows add ",(". The statement is closed once after the loop.
					if(recno == 1)
						bTSQL.Append("insert into @twt (" + fields + ")\r\nselect " + fields + " from ( values\r\n (");
					else
						bTSQL.Append(",(");
					var _displayName = resultElement.cn;
					// When sn is missing from cn (ignoring case), sn is appended to cn itself as
					// well as to the display name. So cn "Ann" with sn "Lee" puts "Ann Lee" in
					// both FullName and FirstName. An empty sn always counts as contained and
					// changes nothing.
					if(!_displayName.ToLower().Contains(resultElement.sn.ToLower()))
						_displayName = resultElement.cn = resultElement.cn + " " + resultElement.sn; //Append - not replace
					// Each field longer than its tested threshold is passed to Strings.MidZ from
					// position 0 with the length written in the call.
					if(resultElement.uid.Length > 200)
						resultElement.uid = Strings.MidZ(resultElement.uid, 0, 200);
					if(_displayName.Length > 100)
						_displayName = Strings.MidZ(_displayName, 0, 200);
					if(resultElement.cn.Length > 100)
						resultElement.cn = Strings.MidZ(resultElement.cn, 0, 200);
					if(resultElement.sn.Length > 300)
						resultElement.sn = Strings.MidZ(resultElement.sn, 0, 300);
					if(resultElement.mail.Length > 100)
						resultElement.mail = Strings.MidZ(resultElement.mail, 0, 200);
					if(resultElement.phone.Length > 100)
						resultElement.phone = Strings.MidZ(resultElement.phone, 0, 200);
					if(resultElement.title.Length > 100)
						resultElement.title = Strings.MidZ(resultElement.title, 0, 200);
					if(resultElement.description.Length > 200)
						resultElement.description = Strings.MidZ(resultElement.description, 0, 500);
					if(resultElement.adspath.Length > 300)
						resultElement.adspath = Strings.MidZ(resultElement.adspath, 0, 500);
					// String values become N-prefixed Unicode literals quoted by QuoteProtect.
					// uidNumber is written as a bare number.
					bTSQL.Append("N" + galrarix.Library.Data.QuoteProtect(resultElement.uid, "'", true));
					bTSQL.Append("," + resultElement.uidNumber.ToString());
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(_displayName, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.cn, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.sn, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.mail, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.phone, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.title, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.description, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.adspath, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other1, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other2, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other3, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other4, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other5, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other6, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other7, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other8, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other9, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other10, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other11, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other12, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other13, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other14, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other15, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other16, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other17, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other18, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other19, "'", true));
					bTSQL.Append(",N" + galrarix.Library.Data.QuoteProtect(resultElement.other20, "'", true));
					bTSQL.Append(")\n");
				}
				if(queryItem.debug) {
					if(queryMainDetails.dataResults.debug == null)
						queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
					// The debug copy has the placeholder removed, so it shows the surrounding
					// command without the data rows.
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", "");
				}
				// The closing "as t(...)" is only added when rows were written. With no entries
				// the placeholder becomes an empty string and no insert runs.
				if(_ldapList.items.Count > 0)
					bTSQL.Append(")\r\n as t(" + fields + ")\r\n");
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", bTSQL.ToString());
				queryItem.status.category = Status.Category.OK;
				return true;
			}
			catch(Exception ex) {
				// A failure here counts one error in the query statistics before the status is
				// replaced.
				_core.stats.QueryStatsSet(true, 0, 0, 1);
				queryItem.status = new Status.Item(Status.Category.InvalidOutput, "", ex.Message + "\r\n" + sHost, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
				return false;
			}
		}
		#endregion

		#region WindoesDomain
		/// <summary>
		/// Lists Windows users and/or groups of a domain through
		/// Security.WindowsUserAndGroupListExtendedGet. It writes one insert per entry into the
		/// placeholder, and returns true with OK or false with AccessDenied or InvalidOutput.
		/// </summary>
		public bool _WindowsDomainExecute(Guid userSessionID, Command.Item queryItem, objects.MainDetails queryMainDetails) {
			string Category = "", sDomain = "", sFieldsExt = "";
			bool AddExtended = false;
			try {
				queryMainDetails.dataResults = new galrarix.Query.Data.Results();
				queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
				Data.Results _results = new Data.Results();
				_results.row = new Data.RowList();
				// Category is upper-cased so the prefix tests below ignore case.
				Category = queryItem.filter.FindCodePathValue("/Category", 0, 0, "").Trim().ToUpper();
				sDomain = queryItem.filter.FindCodePathValue("/Domain", 0, 0, "").Trim();
				// Spaces and "<<" are removed from the raw Fields text.
				sFieldsExt = queryItem.filter.FindCodePathValue("/Fields", 0, 0, "").Replace(" ", "").Replace("<<", "").Trim();
				Query.Command.FilterItem _filterItem;
				// When the Fields filter has no operator, its value is taken through
				// Library.Filter.GetFilterValue instead of the raw text above.
				if (queryItem.filter.FindCodePath("/Fields", out _filterItem)) {
					if(_filterItem.op == Query.Command.FilterOperator.None)
						sFieldsExt = Library.Filter.GetFilterValue(_filterItem, false);
				}
				// This check comes after the filter values are read, so a denial still reports
				// nothing from the directory.
				if (!App.allowServerSideObjectAccess) {
                    queryItem.status = new Status.Item(Status.Category.AccessDenied, "", "Access denied to Windows Domain details. These settings can be changed in Site Setup / Product Settings / System ", GetType().FullName + "." + MethodBase.GetCurrentMethod().Name); return false;
                }
				bool GetUser = false, GetGroup = false;
				// A Category starting with "U" selects only users, and one starting with "G"
				// selects only groups. An empty value, "<ALL>" or one starting with "A" selects
				// both.
				if (Category.StartsWith("U") || Category.Length == 0 || Category.StartsWith("<") || Category.StartsWith("A"))
					GetUser = true;
				if (Category.StartsWith("G") || Category.Length == 0 || Category.StartsWith("<") || Category.StartsWith("A"))
					GetGroup = true;
				// Group membership is only requested when the string form of queryItem contains
				// the quoted code path "/MemberOf".
				AddExtended = queryItem.ToString().Contains("\"/MemberOf\"");
				// The Fields entries label the Other columns by position. For
				// "General:Email,Org:Title", /Other1 gets caption "General:Email" and /Other2 gets
				// "Org:Title", but only where no caption is set yet.
				if(sFieldsExt != null && sFieldsExt.Length > 0) {
					sFieldsExt = sFieldsExt.Replace(" ", "").Replace(",,", ",");
					string[] otherFields = sFieldsExt.Split(",".ToCharArray());
					for(int oi=0; oi<otherFields.Length; oi++) {
						foreach(var outputItem in queryItem.output.items) {
							if(outputItem.codePath.Equals("/Other" + (oi+1).ToString()) && outputItem.attributes.caption.Length == 0) {
								outputItem.attributes.caption = otherFields[oi];
							}
						}
					}
				}
				// Maps friendly "Group:Name" keys to directory attribute names, as key=attribute
				// pairs separated by "|".
				string mutconvMap = "Org:Title=title|Org:Department=department|Org:Company=company|Org:Manager=manager" +
				                    "|General:Description=description|General:Initials=initials|General:FirstName=givenName|General:LastName=sn" +
				                    "|General:Office=physicalDeliveryOfficeName|General:Telephone=telephoneNumber|General:Email=mail|General:Webpage=wWWHomePage" +
				                    "|Phone:Home=homePhone|Phone:Mobile=mobile|Phone:Pager=pager|Phone:IpPhone=ipPhone|Phone:Fax=facsimileTelephoneNumber|Phone:Notes=info" +
				                    "|Address:Street=streetAddress|Address:PoBox=postOfficeBox|Address:PostalCode=postalCode|Address:City=l|Address:State=st" +
				                    "|Address:CountryCode=c|Address:CountryNo=countryCode|Address:Country=co" +
				                    "|User:Name=cn|User:DisplayName=displayName|User:DateCreated=whenCreated|User:DateChanged=whenChanged|User:CodePage=codePage" +
				                    "|User:DistinguishedName=distinguishedName|User:SamAccountName=sAMAccountName|User:SamAccountType=sAMAccountType|User:PrincipalName=userPrincipalName" +
				                    "|User:BadPasswordCount=badPwdCount|User:LastBadPasswordAttempt=LastBadPasswordAttempt|User:LockedOut=LockedOut|User:PasswordExpired=PasswordExpired|User:AccountLockoutTime=AccountLockoutTime" +
				                    "|User:PrimaryGroupID=primaryGroupID|User:LogonCount=logonCount|User:AdminCount=adminCount|User:AccountControl=userAccountControl|User:InstanceType=instanceType|User:ObjectCategory=objectCategory" +
				                    "|Profile:ProfilePath=profilePath|Profile:ScriptPath=scriptPath|Profile:HomeDirectory=homeDirectory|Profile:HomeDrive=homeDrive" +
				                    "|Furigana:LastName=msDS-PhoneticLastName|Furigana:FirstName=msDS-PhoneticFirstName|Furigana:DisplayName=msDS-PhoneticDisplayName" +
				                    "|Furigana:Company=msDS-PhoneticCompanyName|Furigana:Department=msDS-PhoneticDepartment";
				string _fieldsExt = sFieldsExt;
				// Mapping only runs when a colon is present, so a Fields list of plain attribute
				// names is passed through unchanged.
				if(_fieldsExt.Length > 0 && _fieldsExt.Contains(":")) {
					string[] mapfields = mutconvMap.Split("|".ToCharArray());
					for(int m=0; m<mapfields.Length; m++) {
						int i = mapfields[m].IndexOf("=");
						string left = Strings.MidZ(mapfields[m], 0, i);
						// Replacement is by substring and follows list order.
						// "Address:CountryCode" and "Address:CountryNo" must stay before
						// "Address:Country", otherwise "Address:CountryCode" would become
						// "coCode". "General:Email,Org:Title" becomes "mail,title".
						if(_fieldsExt.Contains(left)) {
							string right = Strings.MidZ(mapfields[m], i + 1, 100);
							_fieldsExt = _fieldsExt.Replace(left, right);
						}
					}
				}
				// The mapped list goes to the lookup, while the captions above keep the friendly
				// names.
				SecurityWindowsList windowsList = Security.WindowsUserAndGroupListExtendedGet(sDomain, GetUser, GetGroup, AddExtended, _fieldsExt);
				StringBuilder bPsql = new StringBuilder(100000);
				int _maxItems = 0;
				_maxItems = queryItem.filter.top;
				// For PostgreSQL, strings get no N prefix, the table is Twt instead of @Twt, and
				// each insert ends with a semicolon.
				bool _pql = queryMainDetails.product.IsPostgreSQL;
				string vc = _pql ? "" : "N";
				string twt = _pql ? "Twt" : "@Twt";
				string semi = _pql ? ";" : "";
				int recno = 0;
				foreach(SecurityWindowsItem varList in windowsList.items) {
					recno = recno + 1;
					// The same cap applies: rows stop after top only when top is at least 20000.
					if(recno > _maxItems && _maxItems >= 20000)
						break;
					// Each insert has no column list, so the 39 values depend on the table's
					// column order. That order is the type, account, domain, name, description,
					// fullName, email, phone, memberOf, then other1 to other30.
					bPsql.Append("insert into " + twt + " values(");
					// The type value is the first value in the row and is quoted without the N
					// prefix. Entries whose category starts with "G" are tagged GRP; every other
					// entry is tagged USR.
					if(varList.category.StartsWith("G"))
						bPsql.Append(galrarix.Library.Data.QuoteProtect("GRP", "'", true));
					else
						bPsql.Append(galrarix.Library.Data.QuoteProtect("USR", "'", true));
					// Text fields over their length limits are cut with Strings.MidZ from position
					// 0 to the length given.
					if(varList.account.Length > 200)
						varList.account = Strings.MidZ(varList.account, 0, 200);
					if(varList.domain.Length > 100)
						varList.domain = Strings.MidZ(varList.domain, 0, 100);
					if(varList.name.Length > 100)
						varList.name = Strings.MidZ(varList.name, 0, 100);
					if(varList.description.Length > 300)
						varList.description = Strings.MidZ(varList.description, 0, 300);
					if(varList.fullName.Length > 100)
						varList.fullName = Strings.MidZ(varList.fullName, 0, 100);
					if(varList.email.Length > 100)
						varList.email = Strings.MidZ(varList.email, 0, 100);
					if(varList.phone.Length > 100)
						varList.phone = Strings.MidZ(varList.phone, 0, 100);
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.account, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.domain, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.name, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.description, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.fullName, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.email, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.phone, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.memberOf, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other1, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other2, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other3, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other4, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other5, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other6, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other7, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other8, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other9, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other10, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other11, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other12, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other13, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other14, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other15, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other16, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other17, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other18, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other19, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other20, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other21, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other22, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other23, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other24, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other25, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other26, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other27, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other28, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other29, "'", true));
					bPsql.Append("," + vc + galrarix.Library.Data.QuoteProtect(varList.other30, "'", true));
					bPsql.Append(")" + semi + "\n");
				}
				if(queryItem.debug) {
					if(queryMainDetails.dataResults.debug == null)
						queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
					// As in the LDAP path, the debug copy omits the generated insert statements.
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", "");
				}
				// With no entries the placeholder is replaced by an empty string.
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", bPsql.ToString());
				queryItem.status.category = Status.Category.OK;
				return true;
			}
			catch(Exception ex) {
				_core.stats.QueryStatsSet(true, 0, 0, 1);
				queryItem.status = new Status.Item(Status.Category.InvalidOutput, "", ex.Message + "\r\n" + sDomain, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
				return false;
			}
		}

		#endregion
		#region WindowsEventLog



		/// <summary>Access Windows Event Log
		/// <para>Input objects variable: queryItem.filter.FindCodePathValue("/Name", 0, 0, "")</para>
		/// </summary>
		public bool _WindowsEventLogExecute(Guid userSessionID, Command.Item queryItem, objects.MainDetails queryMainDetails) {
			// Defaults read the Application log at levels 1 through 4 when no Level filter is
			// given.
			string LogName = "Application", sProvider = "", Level1 = "1", Level2 = "4", DateLog1 = "", DateLog2 = "", sQuery = "", sID = "";
			try {
				queryMainDetails.dataResults = new galrarix.Query.Data.Results();
				queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
				Data.Results _results = new Data.Results();
				_results.row = new Data.RowList();
				if (!App.allowServerSideObjectAccess) {
					queryItem.status = new Status.Item(Status.Category.AccessDenied, "", "Access denied to Windows Event Log details. These settings can be changed in Site Setup / Product Settings / System ", GetType().FullName + "." + MethodBase.GetCurrentMethod().Name); return false;
				}
				Query.Command.FilterItem _filterItem;
				// A Name filter is required; without it the call fails with InvalidCodePath before
				// the log is opened.
				if(!queryItem.filter.FindCodePath("/Name", out _filterItem)) {
					queryItem.status = new Query.Status.Item(Query.Status.Category.InvalidCodePath, "", "Missing Name", "");
					return false;
				}
				// Only the first value of the Name filter is used as the log name.
				LogName = _filterItem.items[0].value.ToString().Trim();
				if(queryItem.filter.FindCodePath("/Source", out _filterItem)) {
					// An empty or "<ALL>" Source means any provider. An Equal filter names one
					// provider, and a Between filter only counts when both bounds are the same, so
					// "A" to "Z" applies no source filter.
					if(_filterItem.items[0].value.ToString().Trim().Length > 0 && !_filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						if(_filterItem.op == Query.Command.FilterOperator.Equal)
							sProvider = _filterItem.items[0].value.ToString().Trim();
						else if(_filterItem.op == Query.Command.FilterOperator.Between) {
							if(_filterItem.items.Count > 1 && _filterItem.items[0].value.ToString().Trim().Equals(_filterItem.items[1].value.ToString().Trim()))
								sProvider = _filterItem.items[0].value.ToString().Trim();
						}
					}
				}
				if(queryItem.filter.FindCodePath("/Level", out _filterItem)) {
					if(_filterItem.items[0].value.ToString().Trim().Length > 0 && !_filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						// Level expects two values, a lower and an upper bound. A non-integer
						// value throws and ends in the outer catch, for example "2","3" keeps only
						// Error and Warning entries.
						Level1 = int.Parse(_filterItem.items[0].value.ToString().Trim().ToUpper().Replace(" ", ""), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
						Level2 = int.Parse(_filterItem.items[1].value.ToString().Trim().ToUpper().Replace(" ", ""), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				if(queryItem.filter.FindCodePath("/EventID", out _filterItem)) {
					if(_filterItem.items[0].value.ToString().Trim().Length > 0 && !_filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						// Only the first EventID value is used. Parsing it as a long keeps
						// non-numeric text out of the XPath and normalizes " 4 624" to "4624".
						sID = long.Parse(_filterItem.items[0].value.ToString().Trim().ToUpper().Replace(" ", ""), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				if(queryItem.filter.FindCodePath("/DateLog", out _filterItem)) {
					if(_filterItem.items[0].value.ToString().Trim().Length > 0 && !_filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						// The unresolved filter values are used for the dates and are converted
						// later by ValDateTime.
						DateLog1 = _filterItem.items[0].unresolvedValue.ToString().Trim();
						DateLog2 = _filterItem.items[1].unresolvedValue.ToString().Trim();
					}
				}
				// With source "App", levels 2 to 3 and ID 1000, the result is "*[System[(Level >=
				// 2) and (Level <= 3) and Provider[@Name = 'App'] and (EventID=1000) ]]".
				sQuery = "*[System[(Level >= " + Level1 + ") and (Level <= " + Level2 + ")";
				if(sProvider.Length > 0)
					sQuery = sQuery + " and Provider[@Name = " + XPathLiteral(sProvider) + "]";
				if(DateLog1.Length > 0)
					sQuery = sQuery + " and TimeCreated[@SystemTime >= '" + galrarix.Library.Data.ValDateTime(DateLog1).ToUniversalTime().ToString("o") + "'] and TimeCreated[@SystemTime <= '" + galrarix.Library.Data.ValDateTime(DateLog2).ToUniversalTime().ToString("o") + "']";
				if(sID.Length > 0)
					sQuery = sQuery + " and (EventID=" + sID + ") ";
				sQuery = sQuery + "]]";
				EventLogReader reader = new EventLogReader(new EventLogQuery(LogName, PathType.LogName, sQuery));
				string _message = "";
				string _source = "";
				StringBuilder bPsql = new StringBuilder(100000);
				int _maxItems = 0;
				_maxItems=queryItem.filter.top;
				bPsql.Append("/*" + sQuery.Replace("*/", "* /") + "*/\r\n");
				// Source and Content are only filled when the output requests those code paths;
				// otherwise the column gets SQL null.
				bool _addDescription = queryItem.output.FindCodePath("/Content");
				bool _addSource = queryItem.output.FindCodePath("/Source");
				string fields = "[DateLog],[Level],[EventID],[Source],[Content]";
				int i = 0;
				var events = new List<EventRecord>();
				EventRecord curEvent = reader.ReadEvent();
				// ReadEvent returns null after the last matching record, which ends the loop.
				while(curEvent != null) {
					i++;
					if(i > _maxItems && _maxItems >= 20000)
						break;
					var ID = curEvent.Id;
					ID.ToString();
					// The provider name is cut with Strings.MidZ from position 0 to length 200.
					_source = Strings.MidZ(curEvent.ProviderName, 0, 200);
					try {
						// FormatDescription can throw or return null for some records; both cases
						// become an empty message so the row is still written.
						_message = curEvent.FormatDescription();
					}
					catch {
						_message = "";
					}
					if(_message == null)
						_message = "";
					if(i == 1)
						bPsql.Append("insert into @twt (" + fields + ")\r\nselect " + fields + " from ( values\r\n (");
					else
						bPsql.Append(",(");
					// TimeCreated is written as a quoted string in the "yyyyMMdd HH:mm:ss"
					// pattern.
					bPsql.Append("'" + string.Format("{0:yyyyMMdd HH:mm:ss}", curEvent.TimeCreated) + "'");
					// A missing or zero level is written as 0; both branches then write the event
					// ID.
					if((curEvent.Level??0) <= 0)
						bPsql.Append(",0," + curEvent.Id.ToString());
					else
						bPsql.Append("," + curEvent.Level + "," + ID.ToString());
					if(_addSource)
						bPsql.Append(",N" + galrarix.Library.Data.QuoteProtect(_source, "'", true));
					else
						bPsql.Append(",null");
					if(_addDescription)
						bPsql.Append(",N" + galrarix.Library.Data.QuoteProtect(_message, "'", true) + ")\n");
					else
						bPsql.Append(",null)\n");
					curEvent = reader.ReadEvent();
				}
				if(queryItem.debug) {
					if(queryMainDetails.dataResults.debug == null)
						queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
					// Unlike the other two paths, the debug copy puts the XPath query in place of
					// the insert block.
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sQuery);
				}
				// The values list is closed only when at least one event was read; otherwise the
				// placeholder is left holding only the XPath comment.
				if(i>0)
					bPsql.Append(")\r\n as t(" + fields + ")\r\n");
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", bPsql.ToString());
				queryItem.status.category = Status.Category.OK;
				return true;
			}
			catch(Exception ex) {
				_core.stats.QueryStatsSet(true, 0, 0, 1);
				// The error text includes the log name, provider and XPath query, so a failing
				// filter can be reproduced.
				queryItem.status = new Status.Item(Status.Category.InvalidOutput, "", ex.Message + "\r\n" + LogName + "/" + sProvider + "\r\n" + sQuery, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
				return false;
			}
		}

		/// <summary>
		/// Quotes a value as an XPath string literal. It uses single quotes unless the value holds
		/// one, then double quotes, so O'Brien becomes "O'Brien". A value holding both throws
		/// ArgumentException, which the caller turns into InvalidOutput.
		/// </summary>
		private static string XPathLiteral(string value) {
			if(!value.Contains("'"))
				return "'" + value + "'";
			if(!value.Contains("\""))
				return "\"" + value + "\"";
			throw new ArgumentException("Invalid Source value");
		}
		#endregion
	}
}
