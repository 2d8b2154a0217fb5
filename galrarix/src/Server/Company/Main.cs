/*
 * Loads the company's contact details from server settings whose keys begin with "System.Company."
 * into the public item, and writes them back one key at a time. Load and Save share that item:
 * callers edit its fields between the two calls, and Save persists whatever the item holds at that
 * moment. Errors in either method are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Schema.Company;
using galrarix.Server.Settings;

namespace galrarix.Server.Company
{
	public class Main
	{
		/// <summary>
		/// Supplies the server settings. It is null when the parameterless constructor is used, so
		/// Load and Save need an instance built with a Core; otherwise they fail and log.
		/// </summary>
		private Core _core;

		public bool initialized;

		public Schema.Company.Item item = new Schema.Company.Item();

		public Main()
		{
		}

		public Main(Core core)
		{
			_core = core;
		}

		public void Load()
		{
			try
			{
				// The flag is set before reading, so it is true even when the read below fails and
				// is logged.
				initialized = true;
				galrarix.Server.Settings.List list = _core.server.settings.FindLike("System.Company.%");
				// Each lookup passes an empty string as its default.
				item.companyName = list.GetValue("System.Company.Name", "");
				item.address1 = list.GetValue("System.Company.Address1", "");
				item.address2 = list.GetValue("System.Company.Address2", "");
				item.city = list.GetValue("System.Company.City", "");
				item.postCode = list.GetValue("System.Company.PostCode", "");
				item.state = list.GetValue("System.Company.State", "");
				item.country = list.GetValue("System.Company.Country", "");
				item.phone = list.GetValue("System.Company.Phone", "");
				item.fax = list.GetValue("System.Company.Fax", "");
				item.email = list.GetValue("System.Company.Email", "");
				item.webSite = list.GetValue("System.Company.WebSite", "");
			}
			catch (Exception ex)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		public void Save()
		{
			try
			{
				// Keys are written in order. If one call throws, the earlier keys stay saved and
				// the later ones are skipped.
				_core.server.settings.Update("System.Company.Name", item.companyName, true);
				_core.server.settings.Update("System.Company.Address1", item.address1, true);
				_core.server.settings.Update("System.Company.Address2", item.address2, true);
				_core.server.settings.Update("System.Company.City", item.city, true);
				_core.server.settings.Update("System.Company.PostCode", item.postCode, true);
				_core.server.settings.Update("System.Company.State", item.state, true);
				_core.server.settings.Update("System.Company.Country", item.country, true);
				_core.server.settings.Update("System.Company.Phone", item.phone, true);
				_core.server.settings.Update("System.Company.Fax", item.fax, true);
				_core.server.settings.Update("System.Company.Email", item.email, true);
				_core.server.settings.Update("System.Company.WebSite", item.webSite, true);
			}
			catch (Exception ex)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
	}
}
