/*
 * Filter operators for the web query builder, serialized as DisplayFilterItemAttrOp; after None
 * and All, each operator at an even value is followed by its negated form at the next odd value,
 * from Equal (2) with NotEqual (3) up to IsNullOrZero (24) with NotIsNullOrZero (25).
 */
using System;
using System.Xml.Serialization;

namespace galrarix.WebApp.QueryBuilder
{
    [Serializable]
    [XmlType(Namespace = "WebApp.QueryBuilder",TypeName = "DisplayFilterItemAttrOp")]
	public enum DisplayFilterOperatorWeb
	{
		None = 0,
		All = 1,
		Equal = 2,
		NotEqual = 3,
		Between = 4,
		NotBetween = 5,
		In = 6,
		NotIn =7,
		Greater = 8,
		NotGreater = 9,
		GreaterEqual = 10,
		NotGreaterEqual = 11,
		Less = 12,
		NotLess =13,
		LessEqual = 14,
		NotLessEqual = 15,
		IsLike = 16,
		NotIsLike = 17,
		IsNull = 18,
		NotIsNull = 19,
		IsBlank = 20,
		NotIsBlank = 21,
		IsNullOrBlank = 22,
		NotIsNullOrBlank = 23,
		IsNullOrZero = 24,
		NotIsNullOrZero = 25
	}
}
