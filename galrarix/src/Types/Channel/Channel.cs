/*
 * Holds the XML-serializable settings for one service channel: its protocol, server, port, service
 * code, timeouts, user-management switches, and nested compression and encryption options.
 * urlParse splits an endpoint address into protocol, serverName, port and serviceCode. The url
 * overloads rebuild an address from those fields and can substitute another host, protocol or
 * port. The password is stored only as ciphertext in attribute1, keyed by "R" plus the channel ID.
 * Because of that key, changing ID after setting the password makes later reads decrypt with a
 * different key.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using galrarix.Debug;
using galrarix.Library;

namespace galrarix.Types.Channel {
	/// <summary>
	/// Channel Compression
	/// </summary>
	[Serializable()]
	[XmlType(Namespace = "Schema.Types", TypeName = "ChannelCompression")]
	public class Compression {
		public Compression() {
		}
		[XmlAttribute]
		public int exceedsLength = 0;
		[XmlAttribute]
		public bool enabled = true;
	}
	/// <summary>
	/// Channel Encryption
	/// </summary>
	[Serializable()]
	[XmlType(Namespace = "Schema.Types", TypeName = "ChannelEncryption")]
	public class Encryption {
		public Encryption() {
		}
		[XmlAttribute]
		public Guid ID = Guid.NewGuid();
		[XmlAttribute]
		public bool enabled = false;
	}
	[Serializable()]
	[XmlType(Namespace = "Schema.Types", TypeName = "ChannelItem")]
	public class Item {
		public enum Authentication {
			/// <summary>
			/// Default
			/// </summary>
			Default = 0,
			/// <summary>
			/// Basic
			/// </summary>
			Basic = 1,
			/// <summary>
			/// NTLM
			/// </summary>
			NTLM = 2,
			/// <summary>
			/// Windows
			/// </summary>
			Windows = 3,
			/// <summary>
			/// Kerberos
			/// </summary>
			Kerberos = 4
		}
		public Item() {
		}
		public int timeOutSeconds = 0;
		public int sessionTimeOutMinutes = 0;
		public KeepAliveLevel keepAliveLevel;
		public bool onlineLibraries = false;
		public bool allowUserPasswordChange = false;
		public bool allowUserPasswordReset = false;
		public bool allowUserCreation = false;
		public bool allowUserCreationAnyone = false;
		public bool allowUserDelete = false;
		public Item.Authentication authentication = Item.Authentication.Default;
		public int webSecurityLevel = 0;
		[XmlAttribute]
		public Protocol protocol = Protocol.Http;
		[XmlAttribute]
		public string port = "";
		[XmlAttribute]
		public string serviceCode = "";
		[XmlAttribute]
		public Guid ID = Guid.NewGuid();
		public string serverName = "";

		public Types.Channel.Compression compression = new Types.Channel.Compression();
		public Types.Channel.Encryption encryption = new Types.Channel.Encryption();
		public string port2 = "";
		public string attribute1 = "";
		public string attribute2 = "";
		public string attribute3 = "";

		/// <summary>
		/// Not serialized itself; the ciphertext travels in attribute1 instead.
		/// </summary>
		[XmlIgnore]
		public string password {
			get {
				try {
					// An empty attribute1 means no password, so decryption is skipped.
					if (this.attribute1.Length == 0) {
						return "";
					}
					string temp = Data.DecryptTripleDES("R" + this.ID.ToString(), this.attribute1);
					return temp;
				} catch {
					// Any decryption failure yields this marker string instead of an exception, so
					// callers must treat it as an error value rather than a password.
					return "!!invalid_password";
				}
			}
			set {
				this.attribute1 = Data.EncryptTripleDES("R" + this.ID.ToString(), value);
			}
		}

		/// <summary>
		/// The literal argument returns the current password encrypted under the fixed key k, or ""
		/// when there is no password. Any other non-empty argument is treated as such ciphertext
		/// and decrypted, with "" on failure. The two branches are therefore inverses for the same
		/// k.
		/// </summary>
		public string HashP(string p) {
			string k = "<channel-hash-key>";
			if (p.Equals("P1618:G")) {
				if (this.password.Length == 0) {
					return "";
				}
				return Data.EncryptTripleDES(k, this.password);
			}
			if (p.Length == 0) {
				return "";
			}
			try {
				return Data.DecryptTripleDES(k, p);
			} catch {
				return "";
			}
		}
		public bool urlParse(string buffer) {
			try {
				buffer = buffer.Trim();
				if (buffer.Length == 0) {
					return false;
				}
				// The protocol comes from a case-insensitive scheme prefix, and unknown schemes
				// are rejected. Later failures return false after protocol has already been
				// changed.
				if (buffer.ToLower().StartsWith("tcp://") == true) {
					this.protocol = Protocol.Tcp;
				} else if (buffer.ToLower().StartsWith("net.tcp://")) {
					this.protocol = Protocol.Tcp;
				} else if (buffer.ToLower().StartsWith("http://")) {
					this.protocol = Protocol.Http;
				} else if (buffer.ToLower().StartsWith("https://")) {
					this.protocol = Protocol.Https;
				} else {
					return false;
				}
				int p = buffer.LastIndexOf("//");
				if (p <= 0) {
					return false;
				}
				string temp = galrarix.Library.Strings.MidZ(buffer, p + 2, buffer.Length);
				int i = temp.IndexOf("/");
				if (i <= 0) {
					return false;
				}
				this.serverName = galrarix.Library.Strings.MidZ(temp, 0, i);
				p = this.serverName.LastIndexOf(":");
				// The split is on the last colon, and p must be above 0, so a leading colon is not
				// taken as a port separator.
				if (p > 0) {
					this.port = galrarix.Library.Strings.MidZ(this.serverName, p + 1, this.serverName.Length).Trim();
					this.serverName = galrarix.Library.Strings.MidZ(this.serverName, 0, p);
				} else {
					this.port = "";
				}
				this.serviceCode = galrarix.Library.Strings.MidZ(temp, i + 1, temp.Length);
				// A trailing "api" or "rest" is stripped case-insensitively, so "svc/api" becomes
				// "svc/", ready for url to append a service type.
				if (this.serviceCode.EndsWith("api", StringComparison.OrdinalIgnoreCase)) {
					this.serviceCode = Strings.MidZ(this.serviceCode, 0, this.serviceCode.Length - "Api".Length);
				} else if (this.serviceCode.EndsWith("rest", StringComparison.OrdinalIgnoreCase)) {
					this.serviceCode = Strings.MidZ(this.serviceCode, 0, this.serviceCode.Length - "rest".Length);
				}
				return true;
			} catch (Exception ex) {
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Uses the stored protocol and port.
		/// </summary>
		public string url(string serviceType) {
			return this.url(false, this.protocol, this.port, serviceType);
		}
		public string url(bool useComputerNameForServerName, string serviceType) {
			return this.url(useComputerNameForServerName, this.protocol, this.port, serviceType);
		}
		/// <summary>
		/// When true, the local machine name replaces serverName; otherwise an empty base address
		/// keeps the stored serverName.
		/// </summary>
		public string url(bool useComputerNameForServerName, Protocol useProtocol, string usePort, string serviceType) {
			if (useComputerNameForServerName == true) {
				return this.url(System.Environment.MachineName, useProtocol, usePort, serviceType);
			}
			return this.url("", useProtocol, usePort, serviceType);
		}
		public string url(string baseAddress, string serviceType) {
			return this.url(baseAddress, this.protocol, this.port, serviceType);
		}
		public string url(string baseAddress, Protocol useProtocol, string usePort, string serviceType) {
			try {
				string serverName = this.serverName;
				// A non-blank base address overrides the stored server name for this call only.
				if ((baseAddress.Trim().Length > 0)) {
					serverName = baseAddress;
				}
				switch (useProtocol) {
				case Protocol.Tcp:
					if ((serverName.ToLower().StartsWith("tcp://") == false) && (serverName.ToLower().StartsWith("net.tcp://") == false)) {
						serverName = ("net.tcp://" + serverName);
					}
					break;
				case Protocol.Http:
					if (serverName.ToLower().StartsWith("https://") == true) {
						serverName = serverName.Replace("https://", "http://");
					}
					if (serverName.ToLower().StartsWith("http://") == false) {
						serverName = ("http://" + serverName);
					}
					break;
				case Protocol.Https:
					if (serverName.ToLower().StartsWith("http://") == true) {
						serverName = serverName.Replace("http://", "https://");
					}
					if (serverName.ToLower().StartsWith("https://") == false) {
						serverName = ("https://" + serverName);
					}
					break;
				}
				//(*) Set Port
				if ((usePort.Trim().Length > 0) && (serverName.Contains(":" + usePort.Trim() + "/") == false)) {
					// The port is appended only when ":port/" is not already present in the
					// address.
					serverName += (":" + usePort.Trim());
				}
				if ((this.serviceCode.Trim().Length > 0)) {
					if (this.serviceCode.StartsWith("/") == false) {
						serverName += "/";
					}
					serverName += (this.serviceCode + serviceType);
				} else {
					// With no service code, exactly one slash is ensured before serviceType.
					if (serviceType.StartsWith("/") == false) {
						serverName += "/";
					}
					serverName += serviceType;
				}
				return serverName;
			} catch (Exception ex) {
				// Errors are logged and reported as an empty string.
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return "";
			}
		}
	}
}
