/*
 * Writes a data row to a binary stream and reads it back through the fast-serialization interface.
 * Serialize writes a has-cells flag, then the cell count, the cat value and each cell value.
 * Deserialize must read these in the same order.
 */
namespace galrarix.Query.Library
{
	public class SerializeFastDataRowItem : galrarix.Library.SerializeFast.INxSerializable
	{
		public Data.RowItem rowItem;
		public const short fixedID = 1027;

		public SerializeFastDataRowItem()
		{

		}

		public SerializeFastDataRowItem(Data.RowItem rowItem)
		{
			this.rowItem = rowItem;
		}

		void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
		{
			// When cell is null, only the false flag is written, so cat is not stored.
			if (rowItem.cell == null)
			{
				w.WriteObject(false);
			}
			else
			{
				w.WriteObject(true);

				// write the len 
				int len = rowItem.cell.Count;
				w.WriteObject(len);

				// write the cat 
				w.WriteObject(rowItem.cat);

				// write each item using direct call 
				for (int i = 0; i < len; i++)
				{
					w.WriteObject(rowItem.cell[i].value);
				}
			}
		}

		void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
		{
			// A fresh RowItem is built, so a false flag leaves cat and cells at RowItem's
			// defaults.
			rowItem = new Data.RowItem();

			if ((bool)r.ReadObject())
			{
				// read the len 
				var len = (int)r.ReadObject();

				// read the cat
				rowItem.cat = (string)r.ReadObject();

				// read each item 
				for (int i = 0; i < len; i++)
				{
					rowItem.cell.Add(new Data.CellItem(r.ReadObject()));
				}
			}
		}
	}
}
