/*
 * Declares the categories nested in the OutputAttribtes form as an enum, numbered from Auto (0) to
 * SubQuery (6).
 */
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Gateway;
using galrarix.Query;
using galrarix.Query.Data;
using galrarix.Query.Command;
using galrarix.Debug;
using MyTypes = galrarix.Types;

namespace galrarix.Windows.Query
{
	public partial class OutputAttribtes : System.Windows.Forms.Form
	{
		public enum Category
		{
			Auto,
			Sort,
			General,
			Functions,
			Expression,
			DrillLink,
			SubQuery,
		}
	}
}
