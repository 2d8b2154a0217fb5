/*
 * Builds the SQL text for one query item by filling the sections of a Statement (from, select,
 * where, group by, order by) and then assembling them into a command. The constructor reads the
 * platform and culture from the item's main details, and Build runs the section builders in a
 * fixed order, stopping at the first one that reports failure. When ranking is present, a first
 * pass builds an inner query with aliases applied, and a second pass wraps it as the derived table
 * VRANK and rebuilds the select, group by and order by over those aliases. A row limit wrap for
 * some platforms and a query-database placeholder swap follow. The BuildSyntax overloads fill
 * omitted arguments with 0, "", SqlDataType.None and "".
 */
using System;
using galrarix.Query.Command.Objects;
using System.Reflection;
using galrarix.Connection;
using System.Linq;


namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        public int _seriesOutputIndex = -1;
        public int _seriesOutput2Index = -1;
        public int _seriesOutput3Index = -1;
        public string _cultureCode = "";

        public int _superFieldActiveOutputIndex = -1;

        /// <summary>
        /// Stays MsSQL until ConnectionDetailsSet finds connection details that name another
        /// platform.
        /// </summary>
        public galrarix.Connection.Platform _platform = galrarix.Connection.Platform.MsSQL;
        /// <summary>
        /// Empty by default; ConnectionDetailsSet sets it to "N" for MsSQL, Oracle and Db2
        /// connections.
        /// </summary>
        public string _sqlUnicodeN = "";

        readonly galrarix.Core _core;
        public galrarix.Query.Command.Item _queryItem;
        public Statement _sql;

        public galrarix.Library.Resolver _resolver;
        public galrarix.Library.ResolverDates _resolverDates;
        public galrarix.Library.ResolverPeriods _resolverPeriods;

        public Command.Objects.MainDetails _queryMainDetails;

        public bool _userSync;

        public bool testMode;
        public bool subSelectMode;
        public bool _suppressOrderBy;
        public bool _rankingPresent;
        /// <summary>
        /// Set by Build: true during a ranking first pass, so the row limit lands on the outer
        /// VRANK query and not on the inner one.
        /// </summary>
        public bool _suppressTop;

        public bool _localCacheDatasetMode;

        public bool _writebackMode;

        public bool _seriesMode;
        public galrarix.Query.Command.Objects.ItemDetails _seriesFieldItemDetails;
        public galrarix.Query.Command.FilterItem _seriesFieldItem;
        public bool _seriesOutputUseWhere;

        public galrarix.Eval.Evaluator _evaluator;
        public galrarix.Eval.opCode _evalResult;
        public ProcessEvalSharedObjects _evalSharedObjects;

        /// <summary>
        /// Used as the select mode of the first pass unless ranking is present, which replaces it
        /// with ApplyAlais.
        /// </summary>
        public SelectMode _selectModeOverride;


        /// <summary>
        /// The cast throws InvalidCastException if the item's details are not MainDetails.
        /// _queryMainDetails must be assigned before ConnectionDetailsSet runs, because that method
        /// reads it.
        /// </summary>
        public Builder(galrarix.Core core, galrarix.Query.Command.Item queryItem)
        {
            _core = core;
            _queryItem = queryItem;
            _resolver = new galrarix.Library.Resolver(queryItem);
            _queryMainDetails = (Command.Objects.MainDetails)queryItem.details;
            _resolverDates = new galrarix.Library.ResolverDates();
            _resolverPeriods = new galrarix.Library.ResolverPeriods();

            ConnectionDetailsSet();
        }
        /// <summary>
        /// Compares the connection code case-insensitively. Missing details give false, and any
        /// exception is swallowed, which also gives false.
        /// </summary>
        public bool IsPlatformCode(string code)
        {
            try
            {
                if (_queryMainDetails != null && _queryMainDetails.connDetails != null && _queryMainDetails.connDetails.code.Equals(code, StringComparison.OrdinalIgnoreCase)) return true;
            }
            catch
            {

            }
            return false;
        }
        /// <summary>
        /// Only _sqlUnicodeN is reset here. When details or connection details are null, _platform
        /// and _cultureCode keep their earlier values.
        /// </summary>
        public void ConnectionDetailsSet()
        {
            _sqlUnicodeN = "";
            if (_queryMainDetails != null)
            {
                if (_queryMainDetails.connDetails != null)
                {
                    _platform = _queryMainDetails.connDetails.platform;
                    if (_platform == galrarix.Connection.Platform.MsSQL || _platform == galrarix.Connection.Platform.MsSQL)
                    {
                        _sqlUnicodeN = "N";
                    }
                    else if (_platform == galrarix.Connection.Platform.Oracle || _platform == galrarix.Connection.Platform.Db2)
                    {
                        _sqlUnicodeN = "N";
                    }
                }
                if (_queryMainDetails.userSession != null)
                {
                    _cultureCode = _queryMainDetails.userSession.cultureCode;
                }
            }
        }

        public bool Build(out galrarix.Query.Sql.Statement sql)
        {
            try
            {
                // Any early false return leaves sql null. Only the catch block hands back the
                // partly built _sql.
                sql = null;

                _sql = new galrarix.Query.Sql.Statement();
                _resolver._queryItem = _queryItem;
                // The cast throws if the output details are not OutputListDetails. The catch block
                // then turns that into an error status.
                _rankingPresent = ((Command.Objects.OutputListDetails)_queryItem.output.details).rankPresent;

                _seriesMode = false;

                SelectMode useMode = _selectModeOverride;
                _suppressTop = false;
                if (_rankingPresent)
                {
                    useMode = SelectMode.ApplyAlais;
                    _suppressTop = true;
                }

                // Each section builder returns false on failure, and Build stops at the first one
                // that does.
                if (BuildSqlSectionFrom() == false) return false;
                if (BuildSqlSectionSelect(useMode) == false) return false;
                if (BuildSqlSectionWhere() == false) return false;
                if (BuildSqlSectionGroupBy(Builder.SelectMode.None) == false) return false;
                // Order by is skipped in the first pass when ranking is present, in sub-select
                // mode, or when _suppressOrderBy is set.
                if (_rankingPresent == false && subSelectMode == false && _suppressOrderBy == false)
                {
                    if (BuildSqlSectionOrderBy() == false) return false;
                }
                if (BuildSqlSectionCommand() == false) return false;

                sql = _sql;

                // The second pass reads the finished inner command as its FROM source. Where is
                // cleared because the filters already sit inside the VRANK subquery. The order by
                // here is built whatever subSelectMode or _suppressOrderBy hold.
                if (_rankingPresent)
                {
                    _suppressTop = false;
                    _sql.from = " FROM (\r\n" + sql.command + ") VRANK\r\n";
                    _sql.select = "";
                    if (BuildSqlSectionSelect(SelectMode.UseAlais) == false) return false;
                    _sql.groupBy = "";
                    if (BuildSqlSectionGroupBy(Builder.SelectMode.UseAlais) == false) return false;
                    if (BuildSqlSectionOrderBy() == false) return false;
                    _sql.where = "";
                    if (BuildSqlSectionCommand() == false) return false;

                    sql = _sql;

                }
                // Only runs when top is positive, and only Db2, Oracle and PostgreSQL connections
                // are wrapped here. Example: top 10 on Oracle gives "select * from (\r\n<command>
                // )\r\nwhere ROWNUM <=10\r\n".
                if (_suppressTop == false)
                {
                    if (_queryItem.filter.top > 0)
                    {
                        switch (_platform)
                        {
                            case galrarix.Connection.Platform.Db2:
                            case galrarix.Connection.Platform.Oracle:
                                _sql.command = "select * from (\r\n" + sql.command + " )\r\n" + "where ROWNUM <=" + _queryItem.filter.top.ToString() + "\r\n";
                                break;
                            // Matches only when the platform is Other and the connection code is
                            // "PostgreSQL". A provider name containing the iSeries DB2 provider
                            // text leaves the command unwrapped. The derived table needs the alias
                            // XX.
                            case galrarix.Connection.Platform.Other when IsPlatformCode("PostgreSQL"):
                                if (_queryMainDetails.connDetails == null || _queryMainDetails.connDetails.providerName.ToLower().Contains("IBM.Data.DB2.iSeries".ToLower()) == false)
                                {
                                    _sql.command = "select * from (\r\n" + sql.command + " ) XX\r\n" + "FETCH FIRST " + _queryItem.filter.top.ToString() + " ROWS ONLY\r\n";
                                }
                                break;
                        }
                    }
                }
                if ((_queryMainDetails != null)
                && (_queryMainDetails.product != null)
                    && (_queryMainDetails.product.IsSellarenlisedQueryDB()))
                {

                    // The placeholder is replaced only when the product uses a sellarenlised query
                    // database, and only after all wrapping, so the outer query text is covered as
                    // well.
                    if (_sql.command.Contains("[_MQDbRef]"))
                    {
                        // The configured database name is wrapped in square brackets, so every
                        // "[_MQDbRef]" becomes "[name]".
                        string db = "[" + _queryMainDetails.product.SellarenlisedQueryDbNameGet() + "]";
                        _sql.command = _sql.command.Replace("[_MQDbRef]", db);
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                // The status records the exception message and the full type name plus "Build" as
                // the source. It then returns false with whatever _sql held at that point.
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                sql = _sql;
                return false;
            }
        }

        /// <summary>
        /// Forwards with zero numeric parameters and an empty string parameter, keeping the given
        /// data type. The raw type text is left empty.
        /// </summary>
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, galrarix.Schema.Field.SqlDataType sqlDataType)
        {
            return BuildSyntax(syntex, ref fieldSQL, 0, 0, "", sqlDataType, "");
        }
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, galrarix.Schema.Field.SqlDataType sqlDataType, string sqlDataTypeRaw)
        {
            return BuildSyntax(syntex, ref fieldSQL, 0, 0, "", sqlDataType, sqlDataTypeRaw);
        }

        /// <summary>
        /// Only the first integer parameter is set. The second becomes 0 and the data type becomes
        /// None.
        /// </summary>
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, int parm1)
        {
            return BuildSyntax(syntex, ref fieldSQL, parm1, 0, "", galrarix.Schema.Field.SqlDataType.None, "");
        }
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, int parm1, int parm2)
        {
            return BuildSyntax(syntex, ref fieldSQL, parm1, parm2, "", galrarix.Schema.Field.SqlDataType.None, "");
        }
        /// <summary>
        /// Passes only the string parameter, with both integers at 0.
        /// </summary>
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, string parm3)
        {
            return BuildSyntax(syntex, ref fieldSQL, 0, 0, parm3, galrarix.Schema.Field.SqlDataType.None, "");
        }
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, int parm1, int parm2, string parm3)
        {
            return BuildSyntax(syntex, ref fieldSQL, parm1, parm2, parm3, galrarix.Schema.Field.SqlDataType.None, "");
        }



    }
}
