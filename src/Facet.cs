using System;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains constraint information about a schema type
	/// </summary>
	[Serializable]
	public class Facet
	{
		/// <summary>
		/// With no assignment this holds the first member of the FacetType enumeration, which is
		/// the default for an enum field.
		/// </summary>
		private FacetType _xType;
		/// <summary>
		/// The value is kept as raw schema text, and nothing here checks it against Type.
		/// </summary>
		private string _strValue = "";
		private bool _bFixed = false;

		/// <summary>
		/// What facet type this is
		/// </summary>
		public FacetType Type
		{
			get
			{
				return _xType;
			}
			set
			{
				_xType = value;
			}
		}

		/// <summary>
		/// The value for this facet
		/// </summary>
		public string Value
		{
			get
			{
				return _strValue;
			}
			set
			{
				_strValue = value;
			}
		}

		/// <summary>
		/// Whether or not this facet should remain fixed through the derivation chain
		/// </summary>
		public bool Fixed
		{
			get
			{
				return _bFixed;
			}
			set
			{
				_bFixed = value;
			}
		}
	}
}
