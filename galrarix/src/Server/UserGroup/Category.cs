/*
 * User group kinds, Normal 0 and Default 1, serialized as UserGroupCat.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Server.UserGroup
{
	[Serializable]
	[XmlType(Namespace="Server.UserGroup", TypeName="UserGroupCat")]
	public enum Category
	{
		 Normal
		,Default
	}

}
