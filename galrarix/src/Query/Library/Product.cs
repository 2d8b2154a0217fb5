/*
 * Holds static helpers for query handling. Product strips a connection-switch marker block from
 * SQL text and reports the product code it carries, and it decides whether a query item's product
 * is unlicensed. Hierarchy pulls parent table codes out of slash-separated code paths, and levels
 * and level values out of backslash-separated filter paths.
 */
using galrarix.Library;
using System;

namespace galrarix.Query.Library
{
	public static class Product
	{
		/// <summary>
		/// Returns false, leaving productCode empty, when the command has no marker or FindBlock
		/// fails. Otherwise it removes the found block from sqlCmd and returns true.
		/// </summary>
		public static bool ConnectionSwitch(Core core, ref string sqlCmd, out string productCode)
		{
			productCode = "";

			if (!sqlCmd.Contains("/*ConnectionSwitch:"))
				return false;

			if (!galrarix.Library.Strings.FindBlock("/*ConnectionSwitch:", "*/", ref sqlCmd, out var found, out productCode))
				return false;

			sqlCmd = sqlCmd.Replace(found, "");

			// Only blocks containing ":System" get dialect handling. DB_NAME() is rewritten to
			// current_database() when a core is given and its system product is PostgreSQL.
			if (found.Contains(":System") && sqlCmd.Contains("DB_NAME()"))
			{
				if (core != null && core.product.GetSystem().IsPostgreSQL)
				{
					sqlCmd = sqlCmd.Replace("DB_NAME()", "current_database()");
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true only when the details are one of the two MainDetails types, the product is
		/// not "System" (any case), and its licence is expired or not licensed. A null item or null
		/// product gives false.
		/// </summary>
		public static bool Unlicenced(Command.Item queryItem)
		{
			if (queryItem == null)
				return false;

			if (queryItem.details is Command.Objects.MainDetails && ((Command.Objects.MainDetails)queryItem.details).product != null)
			{
				var prd = ((Command.Objects.MainDetails)queryItem.details).product;

				// special case to allow internal read queries to work with the system product.... 
				if (prd.code.Equals("System", StringComparison.OrdinalIgnoreCase))
					return false;

				if (prd.licence.isExpired || !prd.licence.isLicenced)
					return true;
			}

			if (queryItem.details is Editor.MainDetails && ((Editor.MainDetails)queryItem.details).product != null)
			{
				var prd = ((Editor.MainDetails)queryItem.details).product;

				// special case to allow internal read queries to work with the system product.... 
				if (prd.code.Equals("System", StringComparison.OrdinalIgnoreCase))
					return false;

				if (prd.licence.isExpired || !prd.licence.isLicenced)
					return true;
			}

			return false;
		}
	}
	public static class Hierarchy
	{
		/// <summary>
		/// Example: "a/b*1/c" with hasFieldCode false cuts to "a/b*1", keeps the text after the
		/// last "/" to get "b*1", then drops from "*" to get "b". With hasFieldCode true, one more
		/// trailing segment is removed first.
		/// </summary>
		public static string GetParentTableCode(string codePath, string rootTable, bool hasFieldCode)
		{
			var parentTableCode = codePath;

			if (parentTableCode.Contains("/"))
			{
				parentTableCode = parentTableCode.MidZ(0, parentTableCode.LastIndexOf("/"));

				if (parentTableCode.Length > 0)
				{
					if (hasFieldCode)
						parentTableCode = parentTableCode.MidZ(0, parentTableCode.LastIndexOf("/"));

					if (parentTableCode.Length > 0)
					{
						if (parentTableCode.Contains("/"))
							parentTableCode = parentTableCode.MidZ(parentTableCode.LastIndexOf("/") + 1, 1000);

						if (parentTableCode.Contains("*"))
							parentTableCode = parentTableCode.MidZ(0, parentTableCode.LastIndexOf("*"));
					}
				}
			}

			// An empty result, such as a path with no parent part, falls back to rootTable.
			if (parentTableCode.Length == 0)
				return rootTable;

			return parentTableCode;
		}
		public static int GetLevel(string filterPath)
		{
			if (filterPath.Length == 0)
				return 0;

			if (!filterPath.Substring(0, 1).Equals("\\"))
				return 0;

			// Counts backslashes, so "\a\b" (length 4, length 2 without them) gives level 2.
			return filterPath.Length - filterPath.Replace("\\", "").Length;
		}
		public static string GetLevelValue(string filterPath, int level)
		{
			if (filterPath.Length == 0)
				return "";

			if (!filterPath.Substring(0, 1).Equals("\\"))
			{
				// so this snowballs down the tree paths so cant get it out until at level 1, it's not added to filter path .... 
				if (level <= 1)
					return filterPath;
				return "";
			}

			// For a path starting with a backslash, the first split part is empty; level N maps to
			// index N - 1.
			var levelValues = filterPath.Split('\\');

			if (levelValues.Length < level || level == 0)
				return "";

			return levelValues[level - 1];
		}
		public static string[] GetLevelValueArray(string filterPath)
		{
			if (filterPath.Length == 0)
				return new string[] { "" };

			if (!filterPath.Substring(0, 1).Equals("\\"))
				return new string[] { filterPath };

			return filterPath.Split('\\');
		}
	}
}
