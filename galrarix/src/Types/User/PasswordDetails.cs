/*
 * XML-serializable record of a user's password rules and state: complexity and length rules,
 * minimum age, history count, last change time, notification flags and two raw text buffers.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.User
{
	[Serializable()]
	[XmlType(Namespace = "Types.User", TypeName = "PwdDet")]
	public class PasswordDetails
	{
		public bool complexity;
		public bool changeNextLogon;
		public int miniumLength;
		public int miniumAgeInDays;
		public int historyCount;
		public DateTime lastChanged;
		public bool notifyPwdChange;
		public bool notifySignInApp;
		public bool notifySignInWeb;
		public string bufferRaw = "";
		public string historyBuffer = "";

		public PasswordDetails()
		{
		}
	}
}
