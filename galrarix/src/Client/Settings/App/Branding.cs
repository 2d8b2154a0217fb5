/*
 * Holds the application's branding text, an icon and a splash image, and saves them to XML and
 * loads them back. The two images are marked XmlIgnore, so they are stored through the byte-array
 * properties instead. CreateDefaults fills blank fields, loads the default icon and marks the
 * instance initialized. SerializeRead loads a file, applies defaults when the name is blank,
 * normalizes the company spelling and marks the result initialized. The parameterless read and
 * write use a fixed file name under the client settings directory, and the read loads settings
 * first if that path is empty.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace galrarix.Client.Settings.App
{
	[XmlType("Branding", Namespace="md.Client.Settings.App")]
	[Serializable]
	public class Branding
	{
		public string name = "";
		public string nameLong = "";
		public string company = "";
		public string copyright = "";
		public string description = "";
		public string url = "";
		public string email = "";
		public string support = "";				// alternative email address for customer support
		public string contact = "";				// email address for sales/business contact
		public string agent = "";				// email address for payments for the application
		public string comments = "";				// email address for comments and suggestions
		public BrandingOptions options = new BrandingOptions();

		private Icon _icon = null;
		private Image _splashScreen = null;

		/// <summary>
		/// Not serialized, so a freshly deserialized instance is false until CreateDefaults or a
		/// read path sets it.
		/// </summary>
		[XmlIgnore]
		public bool initialized = false;

		[XmlIgnore]
		public Icon icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		/// <summary>
		/// The getter converts the icon to bytes with its TypeDescriptor converter. The setter
		/// rebuilds an Icon from the bytes, and a null value clears the icon.
		/// </summary>
		[XmlElement("Icon")]
		public byte[] iconByteArray
		{
			get 
			{
				return (_icon == null ? null : (byte[])System.ComponentModel.TypeDescriptor.GetConverter(_icon.GetType()).ConvertTo(_icon, typeof(byte[])));
			}
			set
			{
				if (value != null)
					_icon = new Icon(new System.IO.MemoryStream(value));
				else
					_icon = null;
			}
		}

		[XmlIgnore]
		public Image splashScreen
		{
			get { return _splashScreen; }
			set { _splashScreen = value; }
		}

		/// <summary>
		/// Uses the same pattern as the icon bytes, except that the bytes are decoded into a
		/// Bitmap.
		/// </summary>
		[XmlElement("splashScreen")]
		public byte[] splashScreenByteArray
		{
			get
			{
				return (_splashScreen == null ? null : (byte[])System.ComponentModel.TypeDescriptor.GetConverter(_splashScreen.GetType()).ConvertTo(_splashScreen, typeof(byte[])));
			}
			set
			{
				if (value != null)
					_splashScreen = new Bitmap(new System.IO.MemoryStream(value));
				else
					_splashScreen = null;
			}
		}

		public void CreateDefaults()
		{
			CreateDefaults(false);
		}
		/// <summary>
		/// When asBlank is true, company, url, email and name are cleared. Otherwise only blank
		/// company, url and email get built-in values. In both cases the default icon is loaded.
		/// Any exception is logged and not thrown, which can leave the instance partly filled and
		/// not initialized.
		/// </summary>
		public void CreateDefaults(bool asBlank)
		{
			try
			{
				name = "Jalranex";
				if (asBlank)
				{
					company = "";
					url = "";
					email = "";
					name = "";
				}
				else
				{
					if (company.Trim().Length == 0)
						company = "Brivirio Pty Ltd";
					// Rewrites a case-insensitive match to its canonical casing.
					if (company.Trim().Equals("Brivirio Pty Ltd", StringComparison.OrdinalIgnoreCase))
						company = "Brivirio Pty Ltd";

					if (url.Trim().Length == 0)
						url = "https://www.Jalranex.example";

					if (email.Trim().Length == 0)
						email = "support@Jalranex.example";
				}

				_icon = galrarix.Library.Icons.GetIcon("JalraNex");
				initialized = true;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		public void SerializeWrite(string fileName)
		{
			galrarix.Library.Serialize.XmlFileWrite(fileName, this);
		}
		public void SerializeWrite()
		{
			try
			{
				// When the settings directory is unknown, nothing is written.
				if (galrarix.Core.environment.directory.clientSettings.Length>0)
					galrarix.Library.Serialize.XmlFileWrite(galrarix.Core.environment.directory.clientSettings + @"\_branding.xml", this);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		public Branding SerializeRead(string fileName)
		{
			try
			{
				// Any read or cast failure goes to the catch, which returns a fresh default
				// instance instead of throwing.
				Branding branding = (Branding)galrarix.Library.Serialize.XmlFileRead(fileName, this.GetType());		
				if (branding.name.Trim().Length == 0)
					branding.CreateDefaults();
				branding.initialized = true;

				// Both accepted spellings, in any letter case, map to one canonical company name.
				if (branding.company.Equals("brivirio software pty ltd",StringComparison.OrdinalIgnoreCase) || branding.company.Equals("brivirio pty ltd",StringComparison.OrdinalIgnoreCase))
					branding.company = "Brivirio Pty Ltd";

				return branding;
			}
			catch
			{
				Branding branding = new Branding();
				branding.CreateDefaults();
				return branding;
			}
		}

		public Branding SerializeRead()
		{
			try
			{
				if (galrarix.Core.environment.directory.clientSettings.Length==0)
					galrarix.Core.environment.LoadSettings();

				string fileName = galrarix.Core.environment.directory.clientSettings + @"\_branding.xml";
				Branding branding = (Branding)galrarix.Library.Serialize.XmlFileRead(fileName, this.GetType());
				if (branding.name.Trim().Length == 0)
					branding.CreateDefaults();
				else
				{
					if (branding.name.Equals("JalraNex", StringComparison.OrdinalIgnoreCase))
					{
						// A file created on or before a fixed cutoff gets the built-in icon again,
						// replacing any icon it held.
						if (System.IO.File.GetCreationTime(fileName).CompareTo(new DateTime(2012, 5, 12)) <= 0)
						{
							// ensure default icon configuration has been updated
							branding.icon = galrarix.Library.Icons.GetIcon("JalraNex");
						}
					}
				}

				if (branding.company.Equals("brivirio software pty ltd",StringComparison.OrdinalIgnoreCase) || branding.company.Equals("brivirio pty ltd",StringComparison.OrdinalIgnoreCase))
					branding.company = "Brivirio Pty Ltd";

				branding.initialized = true;

				return branding;
			}
			catch
			{
				Branding branding = new Branding();
				branding.CreateDefaults();
				// Unlike the read by file name, this also writes the defaults back, so the next
				// read finds a file.
				branding.SerializeWrite();
				return branding;
			}
		}
	}
}
