using System;

namespace galrarix.XLAddin
{
	/// <summary>
	/// class used to store the query parameter
	/// </summary>
	internal class QueryParameter
	{

		#region Private Fields
		// resulting value
		private Object _value;
		// filter index
		private int _filterindex;
		// item index
		private int _itemIndex;
		#endregion

		#region Public Getter Setters

		/// <summary>
		/// Value getter Setter
		/// </summary>
		public Object Value
		{
			get
			{
				//return the value or empty
				if (_value == null) { return ""; }
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Filter Index getter Setter
		/// </summary>
		public int Filterindex
		{
			get
			{
				return _filterindex;
			}
			set
			{
				_filterindex = value;
			}
		}

		/// <summary>
		/// Item Index getter setter
		/// </summary>
		public int ItemIndex
		{
			get
			{
				return _itemIndex;
			}
			set
			{
				_itemIndex = value;
			}
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Full Blooded Constructor
		/// </summary>
		/// <param name="value"></param>
		/// <param name="filterindex"></param>
		/// <param name="itemindex"></param>
		public QueryParameter(Object value, int filterindex, int itemindex)
		{
			_value = value;
			_filterindex = filterindex;
			_itemIndex = itemindex;
		}
		#endregion
	}
}
