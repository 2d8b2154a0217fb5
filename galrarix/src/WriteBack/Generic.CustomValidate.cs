/*
 * Pulls a validation SQL fragment out of a field's comment, between "[<WritebackFieldValidate:"
 * and ">]", resolves its placeholders and returns it through the ref argument, which stays
 * unchanged if no field, comment or marker is found.
 */
using System;
using System.Linq;

using galrarix.Library;
using galrarix.Schema;
using Field = galrarix.Schema.Field;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        private void CustomValidateSQLCheck(Field.Item fieldItem, Resolver resolver, ref string sqlValidValueCheck)
        {
            if (fieldItem == null)
            {
                return;
            }

            if (fieldItem.comment.Length == 0)
            {
                return;
            }

            string startToken;
            if (fieldItem.comment.Contains("[<WritebackFieldValidate:") && Strings.FindBlock("[<WritebackFieldValidate:", ">]", ref fieldItem.comment, out string remainder, out startToken))
            {
                // Table references become J1.
                startToken = startToken.Replace("{_Table.Alias}", "J1");
                // Hiding {_fieldValue} as a marker keeps resolver.Parse from replacing it; the
                // next lines restore it afterwards.
                startToken = startToken.Replace("{_fieldValue}", "!!fieldValue}");
                resolver.Parse(ref startToken);
                startToken = startToken.Replace("!!fieldValue}", "{_fieldValue}");
                sqlValidValueCheck = startToken;
            }
        }
    }
}
