/*
 * Defines feed keys issued to a user, a list of them with lookups, token helpers and encrypted
 * persistence. It also has a static Library that wraps authentication and user packets into
 * encrypted byte arrays. A token is "SLCS_" plus the hex of "userId_idZ" plus "Z". TokenIsValid
 * checks that shape and the decoded length, and TokenToUserId and TokenToItemId extract the GUIDs.
 * The encrypt and decrypt sides of each pair use the same fixed key.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.Security {
	//This information is exchanged between the server and certain clients for authentication purposes
	[Serializable()]
	[XmlType(Namespace = "Types.Security", TypeName = "SecurityFeedKey")]
	public class FeedKey {
		public FeedKey() {
		}
		public FeedKey(Guid userId) {
			this.userId = userId;
			// The default description is built from local day, hour, minute, second and four
			// fractional digits, so keys created at the same instant share a description.
			this.description = "CS" + DateTime.Now.ToString("ddHHmmssffff");
		}
		public FeedKey(Guid userId, Guid id, string description, string scope, DateTime expiresOnUtc) {
			this.userId = userId;
			this.id = id;
			// The description is trimmed, so a null description throws.
			this.description = description.Trim();
			this.scope = scope;
			this.expiresOnUtc = expiresOnUtc;
		}
		public bool enabled = true;
		public Guid userId = Guid.Empty;
		public Guid id = Guid.NewGuid();
		public string description = "";
		public string scope = "";
		/// <summary>
		/// Expiry defaults to 24 months after creation in UTC; token validation in this file does
		/// not read expiresOnUtc or enabled.
		/// </summary>
		public DateTime expiresOnUtc = DateTime.UtcNow.AddMonths(24);
		public DateTime createdOnUtc = DateTime.UtcNow;
		public string TokenGet() {
			// Each lowercase GUID is 36 characters, so the payload is 36+1+36+1 = 74 characters,
			// the exact length TokenIsValid requires after decoding.
			string buffer = this.userId.ToString().ToLower() + "_" + this.id.ToString().ToLower() + "Z";
			return "SLCS_" + Data.StringToHex(buffer) + "Z";
		}
	}

	[Serializable()]
	[XmlType(Namespace = "Schema.Security", TypeName = "SecurityFeedKeyList")]
	public class FeedKeyList {
		/// <summary>
		/// This fixed key is used only by BufferEncrypt and BufferDecrypt.
		/// </summary>
		private string _keyList = "<feed-key-list-key>";
		/// <summary>
		/// Required for XMLSerializer.
		/// </summary>
		public FeedKeyList() {
		}
		[XmlElement("FieldItem")]
		public System.Collections.Generic.List<Types.Security.FeedKey> items = new System.Collections.Generic.List<Types.Security.FeedKey>();
		[XmlIgnore()]
		public Types.Security.FeedKey this[int index] {
			get {
				return this.items[index];
			}
			set {
				this.items[index] = value;
			}
		}
		public void Add(Types.Security.FeedKey item) {
			this.items.Add(item);
		}
		/// <summary>
		/// Looks up by description, case-insensitively, and discards the matched key.
		/// </summary>
		public bool Find(string code) {
			Types.Security.FeedKey j2;
			return this.Find(code, out j2);
		}
		public bool Find(Guid itemID) {
			for (int i = 0; (i < this.items.Count); i++) {
				if (this.items[i].id.Equals(itemID)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// A linear scan that returns the first key with the given id.
		/// </summary>
		public bool Find(Guid itemID, out Types.Security.FeedKey xItem) {
			for (int i = 0; (i < this.items.Count); i++) {
				if (this.items[i].id.Equals(itemID)) {
					xItem = this.items[i];
					return true;
				}
			}
			xItem = null;
			return false;
		}
		public bool Find(string description, out Types.Security.FeedKey xItem) {
			for (int i = 0; (i < this.items.Count); i++) {
				if (this.items[i].description.Equals(description, StringComparison.OrdinalIgnoreCase)) {
					xItem = this.items[i];
					return true;
				}
			}
			xItem = null;
			return false;
		}
		public string SettingsKeyIdGet(Guid userId) {
			return "System.User.FeedKey.List." + userId.ToString();
		}
		public void SerializeWriteFile(string filename) {
			Serialize.XmlFileWrite(filename, this);
		}
		public string SerializeWriteString() {
			return Serialize.XmlStringWrite(this);
		}
		/// <summary>
		/// Returns a new list read from the file; this instance only supplies the type and is not
		/// changed.
		/// </summary>
		public Types.Security.FeedKeyList SerializeFileRead(string filename) {
			return (Types.Security.FeedKeyList)Serialize.XmlFileRead(filename, this.GetType());
		}
		public Types.Security.FeedKeyList SerializeReadString(string buffer) {
			return (Types.Security.FeedKeyList)Serialize.XmlStringRead(buffer, this.GetType());
		}
		public bool TokenIsValid(string token) {
			//(*) Verify Token
			if ((token == null)) {
				return false;
			}
			// Too-short tokens are rejected before any decoding.
			if (token.Length < 100) {
				return false;
			}
			if (token.StartsWith("SLCS_") == false) {
				return false;
			}
			if (token.EndsWith("Z") == false) {
				return false;
			}
			string result = this.TokenDecrypt(token);
			if (result == null) {
				return false;
			}
			if (result.Length == 0) {
				return false;
			}
			if (result.Contains("_") == false) {
				return false;
			}
			if (result.EndsWith("Z") == false) {
				return false;
			}
			// The decoded length must be 74, matching a GUID, underscore, GUID and "Z" as built by
			// TokenGet.
			if (result.Length != 74) {
				return false;
			}
			return true;
		}
		public string TokenDecrypt(string token) {
			try {
				// Drops the "SLCS_" prefix and the final "Z" (start 5, length token.Length - 6)
				// and decodes the hex between them. A failure returns "", which TokenIsValid
				// rejects.
				return Data.HexToString(Strings.MidZ(token, "SLCS_".Length, token.Length - "SLCS_Z".Length));
			} catch {
				return "";
			}
		}
		public Guid TokenToUserId(string token) {
			if (!this.TokenIsValid(token)) {
				return Guid.Empty;
			}
			// The prefix is restored so the user GUID sits between "SLCS_" and the first
			// underscore.
			string tok = "SLCS_" + this.TokenDecrypt(token);
			string g;
			string remaining;
			if (((Strings.FindBlock("SLCS_", "_", ref tok, out remaining, out g) == true) 
						&& (Data.IsGuid(g) == true))) {
				return Data.ValGuid(g);
			} else {
				return Guid.Empty;
			}
		}
		public Guid TokenToItemId(string token) {
			if (!this.TokenIsValid(token)) {
				return Guid.Empty;
			}
			// The item GUID sits between the underscore and the trailing "Z" of the decoded text.
			string tok = this.TokenDecrypt(token);
			string g, remaining;
			if (((Strings.FindBlock("_", "Z", ref tok, out remaining, out g) == true) 
						&& (Data.IsGuid(g) == true))) {
				return Data.ValGuid(g);
			} else {
				return Guid.Empty;
			}
		}
		/// <summary>
		/// Serializes the whole list to XML, then encrypts that text with the fixed list key.
		/// </summary>
		public string BufferEncrypt() {
			string buffer = this.SerializeWriteString();
			return Data.EncryptTripleDES(this._keyList, buffer);
		}
		public Types.Security.FeedKeyList BufferDecrypt(string encryptedBuf) {
			// Null or empty input yields an empty list instead of attempting decryption.
			if ((encryptedBuf == null) || (encryptedBuf.Length == 0)) {
				return new Types.Security.FeedKeyList();
			}
			string buf = Data.DecryptTripleDES(this._keyList, encryptedBuf);
			return this.SerializeReadString(buf);
		}
	}
}
namespace galrarix.Types.Security {
	//This information is exchanged between the server and certain clients for authentication purposes
	[Serializable()]
	[XmlType(Namespace = "Types.Security", TypeName = "SecurityAuthentication")]
	public class RemoteServiceAuthentication {
		/// <summary>
		/// A fresh seed GUID is assigned to every new packet.
		/// </summary>
		public Guid seedID = Guid.NewGuid();
		public string password = "";
		public RemoteServiceAuthentication() {
		}
		public RemoteServiceAuthentication(string password) {
			this.password = password;
		}
	}
	public static class Library {
		//Web Service Authentication
		internal static string _pass = "<secure-packet-key>";
		public static byte[] PrepareSecurePacket(Types.Security.RemoteServiceAuthentication securePacket) {
			byte[] raw = Serialize.XmlBinaryWrite(securePacket, false);
			return Data.EncryptTripleDESasByteArray(_pass, raw);
		}
		/// <summary>
		/// The bytes must come from the matching Prepare overload, because deserialization and the
		/// cast assume this exact type.
		/// </summary>
		public static Types.Security.RemoteServiceAuthentication UnwrapSecureServiceAuthPacket(byte[] buffer) {
			byte[] raw = Data.DecryptTripleDESasByteArray(_pass, buffer);
			return (Types.Security.RemoteServiceAuthentication)Serialize.XmlBinaryRead(raw, typeof(Types.Security.RemoteServiceAuthentication), false);
		}
		
		public static byte[] PrepareSecurePacket(Types.User.SecurePacket securePacket) {
			byte[] raw = Serialize.XmlBinaryWrite(securePacket, false);
			return Data.EncryptTripleDESasByteArray(_pass, raw);
		}
		public static Types.User.SecurePacket UnwrapSecureUserPacket(byte[] buffer) {
			byte[] raw = Data.DecryptTripleDESasByteArray(_pass, buffer);
			return (Types.User.SecurePacket)Serialize.XmlBinaryRead(raw, typeof(Types.User.SecurePacket), false);
		}

		/// <summary>
		/// User.Details has its own named pair rather than another PrepareSecurePacket overload.
		/// </summary>
		public static byte[] PrepareSecurePacketUserDetails(galrarix.Types.User.Details securePacketUserDetails) {
			byte[] raw = Serialize.XmlBinaryWrite(securePacketUserDetails, false);
			return Data.EncryptTripleDESasByteArray(_pass, raw);
		}
		public static galrarix.Types.User.Details UnwrapSecureUserPacketUserDetails(byte[] buffer) {
			byte[] raw = Data.DecryptTripleDESasByteArray(_pass, buffer);
			return (galrarix.Types.User.Details)Serialize.XmlBinaryRead(raw, typeof(galrarix.Types.User.Details), false);
		}
	}
}
