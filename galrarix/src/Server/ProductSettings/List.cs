/*
 * Holds the per-product settings rows of one parent and category, kept both in items and in the
 * mdProductSettings table. Load reads the rows and Sync then reconciles them with the core product
 * list, dropping rows for vanished products and creating rows for products that have none. Add,
 * Update, Remove and AddOrUpdate write to the database first and change items only after it
 * succeeds, then stamp the last-modified settings. Inserts and updates fall back on each other
 * once, and every query binds its parameters through _ParametersSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Xml.Serialization;
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema;
using galrarix.Schema.Property;

namespace galrarix.Server.ProductSettings
{
	[Serializable]
	[XmlType(Namespace = "Server.ProductSettings", TypeName = "ProductSettingsList")]
	public class List : INxSerializable
	{
		/// <summary>
		/// Equals the ID that SerializeFastRegister assigns to this type. Item is registered as
		/// 1041.
		/// </summary>
		public const short fixedID = 1040;

		[XmlIgnore]
		public Item this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		/// <summary>
		/// Source of the product list and of the server settings and connection details. It must be
		/// set through the Core constructor before Load, Sync or any database call.
		/// </summary>
		internal Core _core;

		/// <summary>
		/// Stamped by _SetChangesMakeFlagOnServer after each successful change, and carried through
		/// fast serialization.
		/// </summary>
		public DateTime lastModified;

		public List<Item> items = new List<Item>();

		/// <summary>
		/// Serializes list changes in Add, Update, Remove and AddOrUpdate. Sync, Load and Find read
		/// or replace items without taking it.
		/// </summary>
		private object lockThis = new object();

		public List()
		{
		}

		public List(Core core)
		{
			_core = core;
		}

		/// <summary>
		/// Must run before either type goes through the fast serializer, which identifies them by
		/// these IDs.
		/// </summary>
		public static void SerializeFastRegister()
		{
			galrarix.Library.Serialize.Register(typeof(List), 1040);
			galrarix.Library.Serialize.Register(typeof(Item), 1041);
		}

		/// <summary>
		/// Writes lastModified, then the item count, then each item. Deserialize reads them back in
		/// the same order, so the two methods must change together.
		/// </summary>
		void INxSerializable.Serialize(INxBinaryWriter w)
		{
			w.WriteObject(lastModified);
			w.WriteObject(items.Count);
			for (int c = 0; c < items.Count; c++)
			{
				w.WriteObject(items[c]);
			}
		}

		void INxSerializable.Deserialize(INxBinaryReader r)
		{
			lastModified = (DateTime)r.ReadObject();
			int num = (int)r.ReadObject();
			// Existing items are replaced, not appended to.
			items = new List<Item>();
			for (int i = 0; i < num; i++)
			{
				items.Add((Item)r.ReadObject());
			}
			// Rebuilt here so the instance has a lock object after deserialization.
			lockThis = new object();
		}

		/// <summary>
		/// Reconciles items with _core.product.items. An item and a product match when the product
		/// ID equals productID and codeSub is equal. Items with no matching product are removed,
		/// and matching items get their productIndex plus a property sync from the product's
		/// property set for the category. Products with no item get a new item marked New. Returns
		/// false only when an exception is caught.
		/// </summary>
		public bool Sync(Guid parentID, Category category)
		{
			try
			{
				for (int c = 0; c < items.Count; c++)
				{
					// Cleared so the second pass can mark each surviving item Selected and each
					// created one New.
					items[c].processStatus = ProcessStatus.None;
				}
				bool rescan = true;
				while (rescan)
				{
					rescan = false;
					for (int num = 0; num < items.Count; num++)
					{
						bool productFound = false;
						for (int i = 0; i < _core.product.items.Count; i++)
						{
							if (_core.product.items[i].ID.Equals(items[num].productID) && _core.product.items[i].codeSub.Equals(items[num].codeSub))
							{
								productFound = true;
								items[num].productIndex = i;
								break;
							}
						}
						// Removing shifts the indexes under the loop, so the scan restarts from
						// the beginning. For example, with items A, B and C where B's product is
						// gone, B is removed and the scan re-runs over A and C.
						if (!productFound)
						{
							Item item = items[num];
							items.Remove(item);
							rescan = true;
							break;
						}
					}
				}
				// The second pass walks products instead of items. Only a product's first matching
				// item is synced, because the break skips any further matches.
				rescan = true;
				while (rescan)
				{
					rescan = false;
					for (int j = 0; j < _core.product.items.Count; j++)
					{
						bool itemFound = false;
						for (int k = 0; k < items.Count; k++)
						{
							if (!_core.product.items[j].ID.Equals(items[k].productID) || !_core.product.items[j].codeSub.Equals(items[k].codeSub))
							{
								continue;
							}
							// Only unmarked items become Selected, so a rescan never overwrites a
							// status set earlier.
							if (items[k].processStatus == ProcessStatus.None)
							{
								items[k].processStatus = ProcessStatus.Selected;
							}
							itemFound = true;
							Schema.Product.Item matchedProduct = _core.product.items[j];
							// User and Group both take the product's user properties. Any other
							// category, such as None, is logged and the item is left unsynced.
							switch (category)
							{
							case Category.User:
							case Category.Group:
								items[k].SyncProperties(matchedProduct, matchedProduct.properties.user);
								break;
							case Category.Global:
								items[k].SyncProperties(matchedProduct, matchedProduct.properties.global);
								break;
							case Category.Other:
								items[k].SyncProperties(matchedProduct, matchedProduct.properties.other);
								break;
							default:
								Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "unhandled category " + category.ToString());
								break;
							}
							break;
						}
						if (itemFound)
						{
							continue;
						}
						// No item matched this product, so a new one is built for it from the
						// parent and category.
						Schema.Product.Item newProductItem = _core.product.items[j];
						Item newItem = new Item(category, parentID, newProductItem);
						switch (category)
						{
						case Category.User:
						case Category.Group:
							newItem.SyncProperties(newProductItem, newProductItem.properties.user);
							break;
						case Category.Global:
							newItem.SyncProperties(newProductItem, newProductItem.properties.global);
							break;
						case Category.Other:
							newItem.SyncProperties(newProductItem, newProductItem.properties.other);
							break;
						default:
							Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "unhandled category " + category.ToString());
							break;
						}
						newItem.processStatus = ProcessStatus.New;
						newItem.productIndex = j;
						items.Add(newItem);
						// Adding an item restarts the product walk from the first product, and
						// items already matched are synced again on each restart. For example,
						// with three products and items for the first and third, the second gets a
						// new item, then one more walk finds all three and ends.
						rescan = true;
						break;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Stamps lastModified with the current UTC time and writes it to both the product-settings
		/// and the global last-modified server settings. A failure is logged and does not undo the
		/// database change already made.
		/// </summary>
		private void _SetChangesMakeFlagOnServer()
		{
			try
			{
				lastModified = DateTime.UtcNow;
				_core.server.settings.Update("System.Settings.LastModified.ProductSettings", lastModified);
				_core.server.settings.Update("System.Settings.LastModified.Global", lastModified);
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Writes xitem to the database first, inserting with a fallback to update, and only then
		/// touches items. An entry matches on a non-empty productID or a non-empty ID, checked in
		/// that order at each index. With no match xitem is appended; with a match it replaces the
		/// entry only when remoteMode is true, otherwise the in-memory entry is kept. The database
		/// write runs before the lock is taken.
		/// </summary>
		public bool AddOrUpdate(Item xitem, bool remoteMode)
		{
			if (!_DatabaseAdd(xitem, doUpdateIfInsertFails: true))
			{
				return false;
			}
			_SetChangesMakeFlagOnServer();
			int num = -1;
			lock (lockThis)
			{
				for (int i = 0; i < items.Count; i++)
				{
					if (items[i].productID.Equals(xitem.productID) && !xitem.productID.Equals(Guid.Empty))
					{
						num = i;
						break;
					}
					if (items[i].ID.Equals(xitem.ID) && !xitem.ID.Equals(Guid.Empty))
					{
						num = i;
						break;
					}
				}
				if (num < 0)
				{
					items.Add(xitem);
				}
				else if (remoteMode)
				{
					items[num] = xitem;
				}
			}
			return true;
		}

		/// <summary>
		/// Inserts inside the lock, falling back to an update, and appends xitem whether or not an
		/// equal entry is already in items.
		/// </summary>
		public bool Add(Item xitem)
		{
			lock (lockThis)
			{
				if (!_DatabaseAdd(xitem, doUpdateIfInsertFails: true))
				{
					return false;
				}
				items.Add(xitem);
				_SetChangesMakeFlagOnServer();
				return true;
			}
		}

		/// <summary>
		/// Changes only the database, trying an update and then an insert. items is not modified,
		/// so the in-memory list reflects xitem only when it holds that same object.
		/// </summary>
		public bool Update(Item xitem)
		{
			lock (lockThis)
			{
				if (!_DatabaseUpdate(xitem, doInsertIfUpdateFails: true))
				{
					return false;
				}
				_SetChangesMakeFlagOnServer();
				return true;
			}
		}

		/// <summary>
		/// Deletes the row by ID, then removes the entry from items with List.Remove, which
		/// compares with Equals and removes only the first match.
		/// </summary>
		public bool Remove(Item xitem)
		{
			lock (lockThis)
			{
				if (!_DatabaseRemove(xitem))
				{
					return false;
				}
				items.Remove(xitem);
				_SetChangesMakeFlagOnServer();
				return true;
			}
		}

		/// <summary>
		/// Deletes every row of the parent in the database but leaves items as it is.
		/// </summary>
		public bool Remove(Guid parentID)
		{
			lock (lockThis)
			{
				if (!_DatabaseRemove(parentID))
				{
					return false;
				}
				_SetChangesMakeFlagOnServer();
				return true;
			}
		}

		/// <summary>
		/// Replaces items with the rows of this parent and category, then reconciles them. Sync's
		/// result is not checked. _DatabaseFindList logs its own errors and returns what it read,
		/// so a database failure still yields true here.
		/// </summary>
		public bool Load(Guid parentID, Category category)
		{
			try
			{
				items = _DatabaseFindList(parentID, category);
				Sync(parentID, category);
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nparentID=" + parentID.ToString());
				return false;
			}
		}

		/// <summary>
		/// Returns the first item whose productID equals the product's ID, ignoring codeSub, or
		/// null if none does.
		/// </summary>
		public Item Find(UserSession.ProductItem productItem)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].productID.Equals(productItem.ID))
				{
					return items[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Reads one row straight from the database, by row ID or by parent ID as IsParentID says,
		/// without touching items.
		/// </summary>
		public bool GetFullDetails(Guid ID, bool IsParentID, Category category, out Item xitem)
		{
			try
			{
				if (!_DatabaseFind(ID, IsParentID, category, out xitem))
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nID=" + ID.ToString());
				xitem = null;
				return false;
			}
		}

		/// <summary>
		/// Opens a connection instance and binds parameters in cumulative levels. Level 1 binds ID;
		/// level 2 adds ParentID and Category; level 3 adds ProductID and CodeSub; any other value,
		/// such as 99, binds every column. Each query may use only the parameters its chosen level
		/// binds.
		/// </summary>
		private IDbCommand _ParametersSet(int level, out ItemInstance connInstance, Item xitem)
		{
			connInstance = _core.server.connDetails.CreateInstance();
			IDbCommand dbCommand = Access.ParameterStart(connInstance);
			// SQLite receives Guids as text, and other providers receive them as Guid values.
			if (connInstance.IsSQLite)
			{
				Access.ParameterAdd(dbCommand, "@ID", "ID", xitem.ID.ToString());
			}
			else
			{
				Access.ParameterAdd(dbCommand, "@ID", "ID", xitem.ID);
			}
			if (level == 1)
			{
				return dbCommand;
			}
			Access.ParameterAdd(dbCommand, "@ParentID", "ParentID", xitem.parentID);
			Access.ParameterAdd(dbCommand, "@Category", "Category", (int)xitem.category);
			if (level == 2)
			{
				return dbCommand;
			}
			if (connInstance.IsSQLite)
			{
				Access.ParameterAdd(dbCommand, "@ProductID", "ProductID", xitem.productID.ToString());
			}
			else
			{
				Access.ParameterAdd(dbCommand, "@ProductID", "ProductID", xitem.productID);
			}
			Access.ParameterAdd(dbCommand, "@CodeSub", "CodeSub", xitem.codeSub);
			if (level == 3)
			{
				return dbCommand;
			}
			Access.ParameterAdd(dbCommand, "@AccessGranted", "AccessGranted", xitem.accessGranted);
			Access.ParameterAdd(dbCommand, "@AppPermissions", "AppPermissions", xitem.appPermissionsRaw);
			Access.ParameterAdd(dbCommand, "@Disable", "Disable", xitem.disabled);
			Access.ParameterAdd(dbCommand, "@UserName", "UserName", xitem.userName);
			Access.ParameterAdd(dbCommand, "@Password", "Password", xitem.bufferRaw);
			Access.ParameterAdd(dbCommand, "@OtherAttribute", "OtherAttribute", xitem.otherAttributes);
			Access.ParameterAdd(dbCommand, "@LastModifiedBuild", "LastModifiedBuild", xitem.lastModifiedBuild);
			Access.ParameterAdd(dbCommand, "@LastModified", "LastModified", xitem.lastModified);
			Access.ParameterAdd(dbCommand, "@TransLimit0", "TransLimit0", xitem.transactionLimit[0]);
			Access.ParameterAdd(dbCommand, "@TransLimit1", "TransLimit1", xitem.transactionLimit[1]);
			Access.ParameterAdd(dbCommand, "@TransLimit2", "TransLimit2", xitem.transactionLimit[2]);
			Access.ParameterAdd(dbCommand, "@TransLimit3", "TransLimit3", xitem.transactionLimit[3]);
			Access.ParameterAdd(dbCommand, "@TransLimit4", "TransLimit4", xitem.transactionLimit[4]);
			// The property list is serialized once, so the stored XML and the CRC computed from it
			// always agree.
			string value = Serialize.XmlStringWrite(xitem.property);
			Access.ParameterAdd(dbCommand, "@PropertySettings", "PropertySettings", value);
			Access.ParameterAdd(dbCommand, "@CRC", "CRC", xitem.CrcCalculate(value));
			return dbCommand;
		}

		/// <summary>
		/// Copies one reader row into xitem by position, so the column order here must match the
		/// SELECT lists in _DatabaseFindList and _DatabaseFind.
		/// </summary>
		private bool _DatabaseTransferDetails(Item xitem, IDataReader dr)
		{
			int num = 0;
			xitem.ID = new Guid(dr.GetValue(num++).ToString());
			xitem.parentID = new Guid(dr.GetValue(num++).ToString());
			xitem.productID = new Guid(dr.GetValue(num++).ToString());
			xitem.codeSub = dr.GetValue(num++).ToString().Trim();
			int num2 = Data.ValInt(dr.GetValue(num++));
			// Stored values map 0 to None, 1 to User, 2 to Group, 3 to Global and 9 to Other. Any
			// other value is logged and leaves category as it was.
			switch (num2)
			{
			case 0:
				xitem.category = Category.None;
				break;
			case 1:
				xitem.category = Category.User;
				break;
			case 2:
				xitem.category = Category.Group;
				break;
			case 3:
				xitem.category = Category.Global;
				break;
			case 9:
				xitem.category = Category.Other;
				break;
			default:
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "unknown group category " + num2.ToString());
				break;
			}
			// Any nonzero stored value means access is granted.
			xitem.accessGranted = Convert.ToInt16(dr.GetValue(num++)) != 0;
			xitem.appPermissionsRaw = dr.GetValue(num++).ToString().Trim();
			xitem.userName = dr.GetValue(num++).ToString();
			xitem.bufferRaw = dr.GetValue(num++).ToString();
			xitem.otherAttributes = dr.GetValue(num++).ToString();
			xitem.lastModifiedBuild = Convert.ToDateTime(dr.GetValue(num++));
			xitem.lastModified = Convert.ToDateTime(dr.GetValue(num++));
			xitem.transactionLimit[0] = Convert.ToInt32(dr.GetValue(num++));
			xitem.transactionLimit[1] = Convert.ToInt32(dr.GetValue(num++));
			xitem.transactionLimit[2] = Convert.ToInt32(dr.GetValue(num++));
			xitem.transactionLimit[3] = Convert.ToInt32(dr.GetValue(num++));
			xitem.transactionLimit[4] = Convert.ToInt32(dr.GetValue(num++));
			string text = dr.GetValue(num++).ToString();
			try
			{
				xitem.property = (Schema.Property.List)Serialize.XmlStringRead(text, typeof(Schema.Property.List));
			}
			catch (Exception ex)
			{
				// A bad XML buffer is rethrown with the parent ID and the raw text. The caller's
				// catch then logs it, and the row is not added.
				throw new Exception(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message + "The database xml product setting buffer is invalid and will be reset\r\nparentID=" + xitem.parentID.ToString() + "\r\n" + text);
			}
			xitem.crc = dr.GetValue(num++).ToString();
			return true;
		}

		/// <summary>
		/// Reads the rows for one parent and category into a new list. An empty parentID adds no
		/// WHERE clause, so every row of every category is read, and each item's category is then
		/// taken from its own row.
		/// </summary>
		private List<Item> _DatabaseFindList(Guid parentID, Category category)
		{
			string text = "";
			IDataReader dataReader = null;
			ItemInstance connInstance = null;
			Item item = new Item(category);
			List<Item> list = new List<Item>();
			try
			{
				text = "SELECT \"ID\",\"ParentID\",\"ProductID\",\"CodeSub\",\"Category\",\"AccessGranted\",\"AppPermissions\",\"UserName\",\"Password\",\"OtherAttribute\",\"LastModifiedBuild\",\"LastModified\",\"TransLimit0\",\"TransLimit1\",\"TransLimit2\",\"TransLimit3\",\"TransLimit4\",\"PropertySettings\",\"CRC\"\r\nFROM \"mdProductSettings\" WITH(NOLOCK)\r\n";
				if (parentID != Guid.Empty)
				{
					text += "WHERE \"ParentID\" = @ParentID AND \"Category\" = @Category\r\n";
				}
				item.parentID = parentID;
				IDbCommand cmd = _ParametersSet(2, out connInstance, item);
				// WITH(NOLOCK) is a SQL Server table hint that SQLite and PostgreSQL do not
				// accept, so it is stripped for them.
				if (connInstance.IsSQLite || connInstance.IsPostgreSQL)
				{
					text = text.Replace(" WITH(NOLOCK)", "");
				}
				dataReader = Access.DataReaderOpen(cmd, text);
				while (dataReader.Read())
				{
					item = new Item(category);
					_DatabaseTransferDetails(item, dataReader);
					list.Add(item);
				}
				return list;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nparentID=" + parentID.ToString() + "\r\n" + text);
				// On error, the rows read before the failure are returned instead of throwing.
				return list;
			}
			finally
			{
				// connInstance is still null if the failure came before _ParametersSet.
				Access.DataReaderClose(connInstance, dataReader);
			}
		}

		/// <summary>
		/// Reads the first row matching a row ID or a parent ID within the category. Returns false
		/// with xitem null when the ID is empty, nothing matches or an error occurs.
		/// </summary>
		private bool _DatabaseFind(Guid ID, bool IsParentID, Category category, out Item xitem)
		{
			string text = "";
			IDataReader dataReader = null;
			ItemInstance connInstance = null;
			xitem = null;
			try
			{
				if (ID == Guid.Empty)
				{
					Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "ID is blank!");
					return false;
				}
				// This item only carries the parameter values. A fresh one receives the row below,
				// so none of these values leak into the result.
				xitem = new Item(category);
				text = "SELECT \"ID\",\"ParentID\",\"ProductID\",\"CodeSub\",\"Category\",\"AccessGranted\",\"AppPermissions\",\"UserName\",\"Password\",\"OtherAttribute\",\"LastModifiedBuild\",\"LastModified\",\"TransLimit0\",\"TransLimit1\",\"TransLimit2\",\"TransLimit3\",\"TransLimit4\",\"PropertySettings\",\"CRC\"\r\nFROM \"mdProductSettings\" WITH(NOLOCK) \r\n";
				if (ID != Guid.Empty)
				{
					if (IsParentID)
					{
						xitem.parentID = ID;
						text += "WHERE \"ParentID\"=@ParentID AND \"Category\"=@Category";
					}
					else
					{
						xitem.ID = ID;
						text += "WHERE \"ID\"=@ID AND \"Category\"=@Category";
					}
				}
				IDbCommand cmd = _ParametersSet(2, out connInstance, xitem);
				if (connInstance.IsSQLite || connInstance.IsPostgreSQL)
				{
					text = text.Replace(" WITH(NOLOCK)", "");
				}
				dataReader = Access.DataReaderOpen(cmd, text);
				if (!dataReader.Read())
				{
					xitem = null;
					return false;
				}
				xitem = new Item(category);
				_DatabaseTransferDetails(xitem, dataReader);
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nproductID=" + ID.ToString() + "\r\n" + text);
				xitem = null;
				return false;
			}
			finally
			{
				Access.DataReaderClose(connInstance, dataReader);
			}
		}

		/// <summary>
		/// Deletes one row by its ID, binding only level-1 parameters.
		/// </summary>
		private bool _DatabaseRemove(Item xitem)
		{
			string cmdText = "";
			ItemInstance connInstance = null;
			try
			{
				if (xitem.ID == Guid.Empty)
				{
					Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "product settings ID is blank!");
					return false;
				}
				cmdText = "DELETE FROM \"mdProductSettings\" WHERE \"ID\"=@ID";
				Access.ExecuteCommand(_ParametersSet(1, out connInstance, xitem), cmdText);
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + cmdText);
				return false;
			}
			finally
			{
				Access.ConnectionClose(connInstance);
			}
		}

		private bool _DatabaseRemove(Guid parentID)
		{
			string cmdText = "";
			ItemInstance connInstance = null;
			try
			{
				if (parentID == Guid.Empty)
				{
					Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "product settings ID is blank!");
					return false;
				}
				// A placeholder item carries the parent ID. Level 2 also binds Category, which
				// this statement does not use.
				Item item = new Item(Category.None);
				item.parentID = parentID;
				cmdText = "DELETE FROM \"mdProductSettings\" WHERE \"ParentID\"=@ParentID";
				Access.ExecuteCommand(_ParametersSet(2, out connInstance, item), cmdText);
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + cmdText);
				return false;
			}
			finally
			{
				Access.ConnectionClose(connInstance);
			}
		}

		/// <summary>
		/// Updates the row with xitem's ID, setting lastModified to the current UTC time before the
		/// ID check. If the update throws and doInsertIfUpdateFails is set, an insert is tried with
		/// its own fallback turned off. This way the two methods call each other at most once.
		/// </summary>
		private bool _DatabaseUpdate(Item xitem, bool doInsertIfUpdateFails)
		{
			string cmdText = "";
			ItemInstance connInstance = null;
			try
			{
				xitem.lastModified = DateTime.UtcNow;
				if (xitem.ID == Guid.Empty)
				{
					Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "product settings ID is blank!");
					return false;
				}
				cmdText = "UPDATE \"mdProductSettings\" SET \"ID\"=@ID,\"ParentID\"=@ParentID,\"ProductID\"=@ProductID,\"CodeSub\"=@CodeSub,\"Category\"=@Category,\"AccessGranted\"=@AccessGranted,\"AppPermissions\"=@AppPermissions,\"UserName\"=@UserName,\"Password\"=@Password,\"OtherAttribute\"=@OtherAttribute,\"LastModifiedBuild\"=@LastModifiedBuild,\"LastModified\"=@LastModified,\"TransLimit0\"=@TransLimit0,\"TransLimit1\"=@TransLimit1,\"TransLimit2\"=@TransLimit2,\"TransLimit3\"=@TransLimit3,\"TransLimit4\"=@TransLimit4,\"PropertySettings\"=@PropertySettings,\"CRC\"=@CRC \r\nWHERE \"ID\"=@ID\r\n";
				Access.ExecuteCommand(_ParametersSet(99, out connInstance, xitem), cmdText);
				return true;
			}
			catch (Exception ex)
			{
				if (doInsertIfUpdateFails)
				{
					Access.ConnectionClose(connInstance);
					return _DatabaseAdd(xitem, doUpdateIfInsertFails: false);
				}
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + cmdText);
				return false;
			}
			finally
			{
				Access.ConnectionClose(connInstance);
			}
		}

		/// <summary>
		/// Works like _DatabaseUpdate in reverse: it inserts the row and, if that throws and
		/// doUpdateIfInsertFails is set, tries one update with the reverse fallback off. An empty
		/// ID is logged and rejected.
		/// </summary>
		private bool _DatabaseAdd(Item xitem, bool doUpdateIfInsertFails)
		{
			string cmdText = "";
			ItemInstance connInstance = null;
			try
			{
				if (xitem.ID == Guid.Empty)
				{
					Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, "product settings ID is blank!");
					return false;
				}
				cmdText = "INSERT INTO \"mdProductSettings\" (\"ID\",\"ParentID\",\"ProductID\",\"CodeSub\",\"Category\",\"AccessGranted\",\"AppPermissions\",\"UserName\",\"Password\",\"OtherAttribute\",\"LastModifiedBuild\",\"LastModified\",\"TransLimit0\",\"TransLimit1\",\"TransLimit2\",\"TransLimit3\",\"TransLimit4\",\"PropertySettings\",\"CRC\" )\r\nVALUES ( \r\n @ID,@ParentID,@ProductID,@CodeSub,@Category,@AccessGranted,@AppPermissions,@UserName,@Password,@OtherAttribute \r\n,@LastModifiedBuild,@LastModified,@TransLimit0,@TransLimit1,@TransLimit2,@TransLimit3,@TransLimit4,@PropertySettings,@CRC) \r\n";
				Access.ExecuteCommand(_ParametersSet(99, out connInstance, xitem), cmdText);
				return true;
			}
			catch (Exception ex)
			{
				if (doUpdateIfInsertFails)
				{
					Access.ConnectionClose(connInstance);
					return _DatabaseUpdate(xitem, doInsertIfUpdateFails: false);
				}
				Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + cmdText);
				return false;
			}
			finally
			{
				Access.ConnectionClose(connInstance);
			}
		}
	}
}
