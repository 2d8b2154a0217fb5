/*
 * Reads foreign-key constraints from a database connection into a Schema.ForeignKey.List, with one
 * item per constraint that pairs referencing and referenced columns. The query is either passed in
 * by the caller or loaded from an embedded SQL resource chosen by platform. Each result row
 * carries twelve positional fields describing one column pair. Consecutive rows that share a
 * constraint name accumulate into the same item, so the query must return rows grouped by
 * constraint. Any failure is logged together with the SQL text and yields an empty list.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Library;

namespace galrarix.Schema.Import
{
  public class ForeignKeys
  {
    public Schema.ForeignKey.List Read(Connection.ItemDetails connDetails, string importSqlcmd)
    {
      string sql = importSqlcmd.Trim();
      IDataReader reader = null;
      Connection.ItemInstance connInstance = null;
      
      try
      {
        // SQLite connections always yield an empty list, and no query is run.
        if (connDetails.code.Equals("SQLite"))
          return new Schema.ForeignKey.List();

        // With no caller-supplied query the platform resource is tried. A lookup that throws is
        // swallowed and leaves sql empty.
        if (sql.Trim().Length == 0)
        {
          try
          {
            sql = Resources.GetText("SchemaImportForeignKeys-" +connDetails.platformToString() +".sql");
          }
          catch { }

          if (connDetails.code.StartsWith("PostgreSQL",StringComparison.OrdinalIgnoreCase) && sql.Length == 0)
            return new Schema.ForeignKey.List();

          if (connDetails.code.StartsWith("HANA",StringComparison.OrdinalIgnoreCase) && sql.Length == 0)
            return new Schema.ForeignKey.List();

        }

        Schema.ForeignKey.List newList = new Schema.ForeignKey.List();
        // Empty SQL here, including the PostgreSQL and HANA cases above, means nothing can be
        // read. An empty list is returned before any connection opens.
        if (sql.Length == 0)
          return newList;


        connInstance = connDetails.CreateInstance();
        reader = Access.DataReaderOpen(connInstance,sql);



        //Return data to newList
        Schema.ForeignKey.Item newItem = null;
        Schema.ForeignKey.Item oldItem = new Schema.ForeignKey.Item();

        while(reader.Read())
        {
          // Fields are read strictly by position, 0 to 11: constraint, schema, table, column,
          // quoted column text and ordinal for the referencing side, then the same six for the
          // referenced side.
          int ix = -1;
          string constraintName = reader.GetValue(++ix).ToString().Trim();  //1
          string table1schema = reader.GetValue(++ix).ToString().Trim();    //2
          string table1name = reader.GetValue(++ix).ToString().Trim();      //3
          string column1name = reader.GetValue(++ix).ToString().Trim();     //4
          string column1queryText = reader.GetValue(++ix).ToString().Trim();//5
          short column1ordinal = Convert.ToInt16(reader.GetValue(++ix));    //6

          string table2constraintName = reader.GetValue(++ix).ToString().Trim(); //7
          string table2schema = reader.GetValue(++ix).ToString().Trim();    //8
          string table2name = reader.GetValue(++ix).ToString().Trim();      //9
          string column2name = reader.GetValue(++ix).ToString().Trim();     //10
          string column2queryText = reader.GetValue(++ix).ToString().Trim();//11
          short column2ordinal = Convert.ToInt16(reader.GetValue(++ix));    //12

          // A blank quoted text falls back to the bare column name.
          if (column1queryText.Length == 0) column1queryText = column1name;
          if (column2queryText.Length == 0) column2queryText = column2name;

          // A constraint name that differs from the previous row's closes the current item and
          // opens a new one. For example, rows FK_A, FK_A, FK_B give FK_A with two column pairs
          // and FK_B with one.
          if (!constraintName.Equals(oldItem.table1.constriantName))
          {
            if (newItem != null)
              newList.Add(newItem);

            newItem = new Schema.ForeignKey.Item();
            newItem.table1.constriantName = constraintName;
            newItem.table1.schema = table1schema;
            newItem.table1.name = table1name;

            newItem.table2.constriantName = table2constraintName;
            newItem.table2.schema = table2schema;
            newItem.table2.name = table2name;

            oldItem = newItem;
          }

          //HANA requires special process when Name contains space
          if (connDetails.platform == Connection.Platform.Other && connDetails.code.Equals("HANA") && column1name.Contains(" "))
          {
            // For HANA the column fields are treated as a space-separated list of names. Runs of
            // spaces are collapsed first ('A  B' becomes 'A B'), then the text is split into one
            // quoted column per word with ordinals counting from 1, ignoring the row's ordinal and
            // quoted text.
            for (int cycle=1; cycle<50; cycle++)
            {
              if (column1name.Contains("  ")==false) break;
              column1name = column1name.Replace("  "," ");
            }

            string[] nameSplit = column1name.Split(' ');
            int counter = 0;
            foreach( string item in nameSplit)
            {
              if (item == null) continue;
              if (item.Trim().Length == 0) continue;
              counter++;

              Schema.ForeignKey.ItemColumn newChild = new Schema.ForeignKey.ItemColumn();
              newChild.name = item.Trim();
              newChild.nameProtected = "\"" + item.Trim() + "\"";
              newChild.ordinal = (short)counter;
              newItem.table1.Add(newChild);
            }

            for (int cycle=1; cycle<50; cycle++)
            {
              if (column2name.Contains("  ")==false) break;
              column2name = column2name.Replace("  "," ");
            }            
            
            nameSplit = column2name.Split(' ');
            counter = 0;
            foreach( string item in nameSplit)
            {
              if (item == null) continue;
              if (item.Trim().Length == 0) continue;
              counter++;

              Schema.ForeignKey.ItemColumn newChild = new Schema.ForeignKey.ItemColumn();
              newChild.name = item.Trim();
              newChild.nameProtected = "\"" + item.Trim() + "\"";
              newChild.ordinal = (short)counter;
              newItem.table2.Add(newChild);
            }

          }
          else
          {
            // Other platforms add exactly one column pair per row and keep the ordinals reported
            // by the query.
            Schema.ForeignKey.ItemColumn newChild1 = new Schema.ForeignKey.ItemColumn();
            newChild1.name = column1name;
            newChild1.nameProtected = column1queryText;
            newChild1.ordinal = column1ordinal;
            newItem.table1.Add(newChild1);

            Schema.ForeignKey.ItemColumn newChild2 = new Schema.ForeignKey.ItemColumn();
            newChild2.name = column2name;
            newChild2.nameProtected = column2queryText;
            newChild2.ordinal = column2ordinal;
            newItem.table2.Add(newChild2);
          }
        }
        // The last constraint is added once its rows run out.
        if (newItem != null)
          newList.Add(newItem);

        return newList;
      }
      catch (Exception e)
      {
        // The SQL text is appended to the logged message so the failing query can be seen.
        Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message +"\r\n" +"\r\n" +sql);
        return new Schema.ForeignKey.List();
      }
      finally
      {
        // Runs on every exit, including the early returns where neither the connection nor the
        // reader was created.
        Access.DataReaderClose(connInstance,reader);
      }
    }
  }
}
