/*
 * Describes one user group: code, description, category, disabled flag, query quotas, email,
 * Windows group, a permissions string and a CRC with a validity flag. It serializes as XML
 * attributes. TreeNodeSet draws the group onto a Windows Forms TreeNode, choosing colours from
 * disabled, category and crcIsValid, and stores the item in the node's Tag. AppPermissions edits
 * appPermissionsRaw as a string of '0' and '1' characters, one position per permission category.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace galrarix.Types.UserGroup
{
	[Serializable()]
	[XmlType(Namespace = "Types.UserGroup", TypeName = "UserGroupItem")]
	public class Item
	{
		[XmlAttribute()]
		public Guid ID = default;
		[XmlAttribute()]
		public string code = "";
		[XmlAttribute()]
		public string description = "";
		[XmlAttribute()]
		public string category = "";
		[XmlAttribute()]
		public bool disabled = default;
		[XmlAttribute()]
		public int quotaSubQueryMaxNum = default;
		[XmlAttribute()]
		public int quotaSubQueryMaxSec = default;
		[XmlAttribute()]
		public int quotaQueryMaxRows = default;
		[XmlAttribute()]
		public int quotaQueryMaxSec = default;
		[XmlAttribute()]
		public string email = "";
		[XmlAttribute()]
		public string windowsGroup = "";

		[XmlAttribute()]
		public string appPermissionsRaw = "";

		[XmlAttribute()]
		public string crc = "";

		/// <summary>
		/// Defaults to true, so an item whose CRC was never checked counts as valid and TreeNodeSet
		/// adds no warning.
		/// </summary>
		[XmlAttribute()]
		public bool crcIsValid = true;


		public Item()
		{
		}

		public Item(Guid ID, string code, string description, bool disabled)
		{
			this.ID = ID;
			this.code = code;
			this.description = description;
			// A null description becomes empty so later Length checks and text building work; code
			// gets no such guard.
			if (this.description == null)
				this.description = "";
			this.disabled = disabled;
		}

		public bool QuotaActive()
		{
			// Quotas are active when any one of the four limits is above zero; zero or negative
			// values all count as off.
			return quotaQueryMaxRows > 0 || quotaQueryMaxSec > 0 ||
					quotaSubQueryMaxNum > 0 || quotaSubQueryMaxSec > 0;
		}

		public string GetNodeDescription()
		{
			string userGroupCode = code;
			if (description != null && description.Length > 0)
				userGroupCode = userGroupCode + " / " + description;

			return userGroupCode;
		}


		public void TreeNodeSet(TreeNode node)
		{
			try {
				// The background is reset first so that a node reused after showing an invalid CRC
				// does not keep the red background.
				node.BackColor = Color.White;
				// Disabled gives dark grey; otherwise a category equal to Default in any case
				// gives blue, and anything else gives black.
				if (disabled)
					node.ForeColor = Color.DarkGray;
				else
					if (category.Equals("Default", StringComparison.OrdinalIgnoreCase))
					node.ForeColor = Color.Blue;
				else
					node.ForeColor = Color.Black;

				if (description != null && description.Length > 0)
					node.Text = code + " / " + description;
				else
					node.Text = code;

				// An invalid CRC overrides the colours chosen above and appends a suffix to the
				// node text.
				if (!crcIsValid)
				{
					node.Text += " (Invalid CRC)";
					if (disabled)
					{
						node.BackColor = Color.LightCoral;
						node.ForeColor = Color.Black;
					}
					else
					{
						node.BackColor = Color.DarkRed;
						node.ForeColor = Color.White;
					}
				}

				node.ImageKey = "UserGroup";
				node.SelectedImageKey = node.ImageKey;
				node.StateImageKey = node.ImageKey;
				// Tag holds this item so that a handler can get back to the group from a selected
				// node.
				node.Tag = this;
			}
			catch (Exception e)
			{
				// Any error, including a null category reaching Equals, is reported through
				// Debug.Log.ShowError instead of being thrown.
				Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
			}
		}


		/// <summary>
		/// Set User Group[Item] App Permissions
		/// </summary>
		public bool AppPermissions(galrarix.Types.Product.PermissionsCat category, bool setValue)
		{
			// Categories are 1-based, so category 1 writes index 0. appPermissionsRaw must already
			// be at least that many characters long, because the string is never padded and the
			// StringBuilder indexer throws beyond its length. The method returns setValue, not the
			// previous state.
			int pos = (int)category -1;

			StringBuilder sb = new StringBuilder(appPermissionsRaw);
			if (setValue)
				sb[pos] = '1';
			else
				sb[pos] = '0';

			appPermissionsRaw = sb.ToString();

			return setValue;
		}

		/// <summary>
		/// Set User Group[Item] App Permissions
		/// </summary>
		public bool AppPermissions(int category, bool setValue)
		{
			// Same as the enum overload but takes the raw number; for example, category 3 with
			// setValue false writes '0' at index 2.
			int pos = category - 1;

			StringBuilder sb = new StringBuilder(appPermissionsRaw);
			if (setValue)
				sb[pos] = '1';
			else
				sb[pos] = '0';

			appPermissionsRaw = sb.ToString();

			return setValue;
		}
	}
}
