/*
 * Marks a method with the resource names, menu text, formula type and query-builder flag for its
 * command control; it is allowed once per method and is not inherited.
 */
using System;

using ExcelDna.Integration;


namespace galrarix.XLAddin
{
	#region ExtendedExcelCommandControlAttributes

	/// <summary>
	/// ExtendedExcelCommandControlAttributes
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	internal class ExtendedExcelCommandControlAttributes : Attribute
	{
		#region Member Variable

		public string ResourceName;

		public string ResourceMaskName;

		public string MenuText;

		public FormulaBuilder.FormulaType FormulaType;

		public bool UseQueryBuilder;
		#endregion
	}
	#endregion
}
