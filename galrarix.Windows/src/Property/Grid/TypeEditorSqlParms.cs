/*
 * Holds an SQL command string together with a product item, a control-tag help flag and a title,
 * and shows the command text when displayed.
 */
using System.Windows.Forms;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorSqlParms
	{
        public Schema.Product.Item productItem;

        public bool showControlTagHelp;
        public string sqlCommand = "";
        public string title = "";

        /// <summary>
        /// Sets only the command, so productItem stays null, showControlTagHelp false and title
        /// empty.
        /// </summary>
        public TypeEditorSqlParms(string sqlCommand)
        {
            this.sqlCommand = sqlCommand;
        }

        public TypeEditorSqlParms(string sqlCommand, Schema.Product.Item productItem, bool showControlTagHelp, string title)
        {
            this.sqlCommand = sqlCommand;
            this.productItem = productItem;
            this.showControlTagHelp = showControlTagHelp;
            this.title = title;
        }

        public TypeEditorSqlParms(string sqlCommand, Schema.Product.Item productItem, bool showControlTagHelp)
        {
            this.sqlCommand = sqlCommand;
            this.productItem = productItem;
            this.showControlTagHelp = showControlTagHelp;
        }

        /// <summary>
        /// Returns the command, so a grid showing this object displays the SQL text itself.
        /// </summary>
        public override string ToString()
        {
            return sqlCommand;
        }
	}
}
