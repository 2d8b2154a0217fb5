/*
 * Builds the SQL insert block that lists each publish-list item with its security settings and its
 * resolved user and group restrictions, and caches that block. _SystemPublisherSecurity first
 * derives a cache key from the ShowHidden and CacheQueryMin filters and the SQL dialect. A live
 * cache entry is spliced straight into the command's placeholders. On a miss it loads the publish
 * list and refreshes the user, group and security-role caches. For each item it then merges
 * explicit restrictions with role-granted ones into semicolon lists and emits one insert row. The
 * finished block replaces [_sqlInsertBlock] and is stored in the shared web page table cache for
 * later requests.
 */
#region Namespaces
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using galrarix.Query.Library;
using galrarix.Query.Command.Objects;
using Objects = galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Sql;

using galrarix.Query.Publish;
#endregion


namespace galrarix.Query {
	public partial class ProcessSystem {

		#region Section M
		#region 2023
		/// <summary>
		/// Fills the placeholders of queryMainDetails.sqlStatement.command and sets the status to
		/// OK before returning true. It returns false when the publish list cannot be loaded or
		/// when an exception is caught.
		/// </summary>
		public bool _SystemPublisherSecurity(Guid userSessionID, galrarix.Query.Command.Item queryItem, Objects.MainDetails queryMainDetails) {
			string tableCacheMainCode = "";
			string queryCacheMin = "2";
			bool showHidden = false;
			string q = "";
			StringBuilder sql = null;

			try {
				Command.FilterItem filterItem;

				if (queryItem.filter.FindCodePath("/ShowHidden", out filterItem)) {
					// A blank value or "<ALL>" leaves showHidden at its default of false.
					if (filterItem.items[0].value.ToString().Trim().Length > 0 && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						showHidden = galrarix.Library.Data.IsYes(filterItem.items[0].value.ToString().Trim());
					}
				}

				if (queryItem.filter.FindCodePath("/CacheQueryMin", out filterItem)) {
					if (filterItem.items[0].value.ToString().Trim().Length > 0 && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) {
						// The untrimmed text is kept here and is parsed later with ValDouble to
						// set the cache period.
						queryCacheMin = filterItem.items[0].value.ToString();
					}
				}

				// The cache key covers the two filter values that change the output and the SQL
				// dialect, so every request with the same ShowHidden, cache period and dialect
				// shares one entry. The MD5 hash
				// keeps the key a fixed length, for example "PubSec_" plus 32 hex characters.
				tableCacheMainCode = "PubSec_" + galrarix.Library.Data.HashMD5(showHidden.ToString() + "_" + queryCacheMin + "_" + queryMainDetails.product.IsPostgreSQL.ToString());

				//Try to return queryStatement from cache
				try {
					// A usable entry must have the same key, must not be marked deadWood and must
					// not have passed expiresAt. An exception anywhere in this scan falls through
					// to building the SQL afresh.
					foreach (Schema.Cache.Item cacheItem in this._core._webPageTableCache.items) {
						if (cacheItem.code.Equals(tableCacheMainCode) && !cacheItem.deadWood && cacheItem.expiresAt.CompareTo(DateTime.Now) >= 0) {
							lock (cacheItem) {
								cacheItem.code = tableCacheMainCode;
								// buffer and buffer2 hold whatever the miss path below stored
								// under this key.
								queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cacheItem.buffer);
								queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cacheItem.buffer2);

								if (queryItem.debug) {
									if (queryMainDetails.dataResults.debug == null) {
										queryMainDetails.dataResults.debug = new Data.Debug();
									}

									queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
								}

								queryItem.status.category = Status.Category.OK;

								return true;
							}
						}
					}
				}
				catch {
				}

				if (queryMainDetails.sqlStatement == null) {
					queryMainDetails.sqlStatement = new Sql.Statement();
				}

				bool isPostgreSQL = queryMainDetails.product.IsPostgreSQL;
				// SQL Server needs N-prefixed Unicode literals and an @-prefixed table name.
				// PostgreSQL uses neither and ends each statement with a semicolon.
				string n = (isPostgreSQL) ? "" : "N";
				string TwtTableName = (isPostgreSQL) ? "Twt" : "@Twt";
				string EOL = (isPostgreSQL) ? ";" : "";

				Publish.List publishList;
				string cachePath = "";

				// A failed load returns false without changing queryItem.status.
				if (!galrarix.Query.Library.Publish.ListGet(_core, out publishList, showHidden, true, out cachePath)) {
					return false;
				}

				sql = new StringBuilder(100000);
				StringBuilder groupUserSql = new StringBuilder(5000);

				//Users cache
				_core.server.user.LoadIfUpdated();
				// The user and group lists are refreshed here because the restriction IDs below
				// are resolved against them.
				_core.server.userGroup.Load();
				bool applySecurityRoles = false;
				if (Library.SecurityRole._cache.active) {
					galrarix.Query.Library.SecurityRole.LoadCheck(_core);

					try {
						// Roles are applied only when the role cache targets both the [System]
						// product and some [System,Publisher,…] code path. An exception in this
						// check leaves them off.
						if (Library.SecurityRole._cache.matchProductList.Contains("[System]") && Library.SecurityRole._cache.matchCodePathList.Contains("[System,Publisher,")) {
							applySecurityRoles = true;
						}
					}
					catch {
					}
				}

				foreach (Publish.Item item in publishList.items) {
					if (item.security == null)
						item.security = new Publish.Security();

					if (item.security.restrictItems == null) {
						item.security.restrictItems = new List<Publish.SecurityRestrictItem>();
					}

					// An item with explicit restriction entries counts as restricted even if none
					// of their IDs resolve to a name.
					bool restrictList = (item.security.restrictItems.Count > 0);
					string users = "";
					string groups = "";

					#region Get restrictions assigned explicitly
					if (restrictList) {
						try {
							foreach (Publish.SecurityRestrictItem restrictItem in item.security.restrictItems) {
								bool found = false;

								// Only UserGroup entries are read. Each ID is searched among
								// groups first and then among users, from the last item to the
								// first, and the first hit wins.
								if (restrictItem.category == Publish.SecurityRestrictItem.Category.UserGroup) {
									try {
										for (int i = _core.server.userGroup.items.Count - 1; i >= 0; i--) {
											if (_core.server.userGroup.items[i].ID.Equals(restrictItem.ID)) {
												found = true;

												// Names are kept as "; a; b". Checking for "; name;"
												// against the list plus a trailing ";" blocks
												// duplicates. For example, "; Sales; HR;" contains
												// "; HR;", so HR is not added twice.
												if ((groups + ";").Contains("; " + _core.server.userGroup.items[i].code + ";")) {
													break;
												}

												groups = groups + "; " + _core.server.userGroup.items[i].code;

												break;
											}
										}

										if (!found) {
											for (int i = _core.server.user.items.Count - 1; i >= 0; i--) {
												if (_core.server.user.items[i].ID.Equals(restrictItem.ID)) {
													found = true;

													if ((users + ";").Contains("; " + _core.server.user.items[i].code + ";")) {
														break;
													}

													users = users + "; " + _core.server.user.items[i].code;

													break;
												}
											}
										}
									}
									catch {
									}
								}
							}
						}
						catch {
						}
					}
					#endregion

					#region Get restrictions assigned via Security Role(s)
					if (applySecurityRoles) {
						try {
							for (int i = 0; i < Library.SecurityRole._cache.list.items.Count; i++) {
								// Only roles that are enabled, valid and carry a Publisher code
								// path are considered.
								if (Library.SecurityRole._cache.list.items[i].enabled && Library.SecurityRole._cache.list.items[i].codePaths.Contains("[System,Publisher,") && Library.SecurityRole._cache.list.items[i].isValid) {
									Query.SecurityRole.Item securityRoleItem = Library.SecurityRole._cache.list.items[i];

									if (securityRoleItem.mapping.Contains("{_SysProp:")) {
										// Any {_SysProp:…} tokens in the mapping are resolved
										// before the mapping entries are compared.
										Library.SecurityRole.SysPropResolve(_core, ref securityRoleItem.mapping);
									}

									bool foundMapping = false;

									// Only the first of UniqueCode, GroupCode and ReportCode found
									// in the role's code paths picks the item field to compare:
									// codeUnique, group or code.
									if (securityRoleItem.codePaths.Contains("[System,Publisher,UniqueCode]")) {
										string[] mappings = securityRoleItem.mapping.Split(',');

										// The mapping is comma-separated, as in "R1, <like>R%,
										// A..M". An entry matches on a case-insensitive equality,
										// or through SqlLike once "<like>" is stripped, or through
										// SqlRange when it contains "..".
										for (int m = 0; m < mappings.Length; m++) {
											if (mappings[m].Contains(" ")) {
												mappings[m] = mappings[m].Trim();
											}

											if (mappings[m].Length > 0) {
												if (mappings[m].Equals(item.codeUnique, StringComparison.OrdinalIgnoreCase)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].StartsWith("<like>") && galrarix.Library.Data.SqlLike(mappings[m].Replace("<like>", ""), item.codeUnique)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].Contains("..") && galrarix.Library.Data.SqlRange(mappings[m], item.codeUnique)) {
													foundMapping = true;
													break;
												}
											}
										}
									}
									else if (securityRoleItem.codePaths.Contains("[System,Publisher,GroupCode]")) {
										// The same entry matching as above is used, applied to the
										// item's group.
										string[] mappings = securityRoleItem.mapping.Split(',');

										for (int m = 0; m < mappings.Length; m++) {
											if (mappings[m].Contains(" ")) {
												mappings[m] = mappings[m].Trim();
											}

											if (mappings[m].Length > 0) {
												if (mappings[m].Equals(item.group, StringComparison.OrdinalIgnoreCase)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].StartsWith("<like>") && galrarix.Library.Data.SqlLike(mappings[m].Replace("<like>", ""), item.group)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].Contains("..") && galrarix.Library.Data.SqlRange(mappings[m], item.group)) {
													foundMapping = true;
													break;
												}
											}
										}
									}
									else if (securityRoleItem.codePaths.Contains("[System,Publisher,ReportCode]")) {
										// The same entry matching as above is used, applied to the
										// item's report code.
										string[] mappings = securityRoleItem.mapping.Split(',');

										for (int m = 0; m < mappings.Length; m++) {
											if (mappings[m].Contains(" ")) {
												mappings[m] = mappings[m].Trim();
											}

											if (mappings[m].Length > 0) {
												if (mappings[m].Equals(item.code, StringComparison.OrdinalIgnoreCase)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].StartsWith("<like>") && galrarix.Library.Data.SqlLike(mappings[m].Replace("<like>", ""), item.code)) {
													foundMapping = true;
													break;
												}
												else if (mappings[m].Contains("..") && galrarix.Library.Data.SqlRange(mappings[m], item.code)) {
													foundMapping = true;
													break;
												}
											}
										}
									}

									// A matching role adds its semicolon-separated group and user
									// display lists, trimmed and deduplicated in the same "; name"
									// form.
									if (foundMapping) {
										if (securityRoleItem.security.groupDisplayList.Length > 0) {
											string[] groupMappings = securityRoleItem.security.groupDisplayList.Split(';');

											for (int gm = 0; gm < groupMappings.Length; gm++) {
												groupMappings[gm] = groupMappings[gm].Trim();

												if (groupMappings[gm].Length > 0) {
													if (!(groups + ";").Contains("; " + groupMappings[gm] + ";")) {
														groups = groups + "; " + groupMappings[gm];
													}
												}
											}
										}

										if (securityRoleItem.security.userDisplayList.Length > 0) {
											string[] userMappings = securityRoleItem.security.userDisplayList.Split(';');

											for (int um = 0; um < userMappings.Length; um++) {
												userMappings[um] = userMappings[um].Trim();

												if (userMappings[um].Length > 0) {
													if (!(users + ";").Contains("; " + userMappings[um] + ";")) {
														users = users + "; " + userMappings[um];
													}
												}
											}
										}
									}
								}

							}

							// Names granted through roles also mark the item as restricted.
							if (groups.Length > 0 || users.Length > 0) {
								restrictList = true;
							}
						}
						catch {
						}
					}
					#endregion

					if (groups.Length > 0) {
						// Removes the leading "; ", so "; Sales; HR" becomes "Sales; HR".
						groups = Strings.ReplaceFirst(groups, "; ", "");
					}

					if (users.Length > 0) {
						users = Strings.ReplaceFirst(users, "; ", "");
					}

					groupUserSql = new StringBuilder(2000);

					// The insert names no columns, so these values are positional and their order
					// must line up with the table's columns.
					groupUserSql.Append("insert into " + TwtTableName + " values(");
					// Text values go through SqlChar and carry the dialect prefix n. Flags are
					// written as 1 or 0 through SqlInt.
					groupUserSql.Append(n + galrarix.Library.Data.SqlChar(item.group));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.code));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.codeUnique));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.metaCat));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.metaRef));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.enabled ? 1 : 0));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.title));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(restrictList ? 1 : 0));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(users));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(groups));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.author));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.email));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.version.ToString()));
					groupUserSql.Append("," + galrarix.Library.Data.SqlDateTime(item.version.lastModified));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.stats ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.requiresLogon ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.showInListingOnlyWhenMember ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.showInListings ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.ownerLocked ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.adminOnly ? 1 : 0));
					// The flag is 0 only when appAccess contains "[_WebQB:0]" and 1 otherwise.
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.appAccess.Contains("[_WebQB:0]") ? 0 : 1));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.attribute2.Length > 0 ? 1 : 0));
					groupUserSql.Append("," + galrarix.Library.Data.SqlInt(item.security.accessCode.Length > 0 ? 1 : 0));
					groupUserSql.Append("," + n + galrarix.Library.Data.SqlChar(item.security.userName));

					// A never-expiring item, or one whose expiry year is before 1900, is written
					// with a null expiry.
					if (item.security.neverExpires || item.security.expiresOn.Year < 1900) {
						groupUserSql.Append(",null");
					}
					else {
						groupUserSql.Append("," + galrarix.Library.Data.SqlDateTime(item.security.expiresOn));
					}

					// Each row ends with the dialect's terminator and a CRLF, so the block holds
					// one statement per line.
					groupUserSql.Append(")" + EOL + "\r\n");

					sql.Append(groupUserSql);
				}

				// On this path only [_sqlInsertBlock] is replaced in the command.
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sql.ToString());

				if (queryItem.debug) {
					if (queryMainDetails.dataResults.debug == null) {
						queryMainDetails.dataResults.debug = new Data.Debug();
					}

					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
				}

				bool found2 = false;
				// CacheQueryMin is multiplied by 60 and later added as seconds, so the default "2"
				// gives 120 seconds. A value that does not parse to a positive number keeps the
				// default of 120.
				double minutes = 120;

				if (queryCacheMin.Length > 0 && galrarix.Library.Data.ValDouble(queryCacheMin) > 0) {
					minutes = galrarix.Library.Data.ValDouble(queryCacheMin) * 60;
				}

				// Expired entries are cleared before the key is searched for.
				_core._webPageTableCache.CleanExpired(false);

				// A result below 1 skips caching. For example, "0.01" gives 0.6 and nothing is
				// stored.
				if (minutes >= 1) {
					try {
						foreach (Schema.Cache.Item cacheItem in this._core._webPageTableCache.items) {
							// An entry with the same key is reused even when it is deadWood or
							// expired. Its buffers, its times and its deadWood flag are all reset
							// under its lock.
							if (cacheItem.code.Equals(tableCacheMainCode)) {
								lock (cacheItem) {
									cacheItem.code = tableCacheMainCode;
									cacheItem.buffer = q;
									cacheItem.buffer2 = sql.ToString();
									cacheItem.expiresAt = DateTime.Now.AddSeconds(minutes);
									cacheItem.created = DateTime.Now;
									cacheItem.deadWood = false;
								}

								found2 = true;

								break;
							}
						}
					}
					catch {
					}

					if (!found2) {
						// When no entry holds the key, a new one is created with the same buffers
						// and period and then added.
						Schema.Cache.Item item = new Schema.Cache.Item(tableCacheMainCode, q, sql.ToString(), "", minutes);

						this._core._webPageTableCache.CleanExpired(false);
						this._core._webPageTableCache.Add(item);
					}
				}

				queryItem.status.category = Query.Status.Category.OK;

				return true;
			}
			catch (Exception e) {
				// The status records the exception message and the type and method names. The
				// caller sees false.
				queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", e.Message, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

				return false;
			}
		}
		#endregion
		#endregion
	}
}
