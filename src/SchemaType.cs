using System;
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains all the information about a schema type in a schema
	/// </summary>
	[Serializable]
	public class SchemaType
	{
		private string _strName = "";
		/// <summary>
		/// Protected, unlike the name, so derived types can read the source schema object directly.
		/// </summary>
		protected XmlSchemaObject _xSchemaObj = null;

		/// <summary>
		/// The name of the type as it shows up in the schema
		/// </summary>
		public string Name
		{
			get
			{
				return _strName;
			}
			set
			{
				_strName = value;
			}
		}

		/// <summary>
		/// For internal use
		/// </summary>
		internal XmlSchemaObject SchemaObject
		{
			get
			{
				return _xSchemaObj;
			}
			set
			{
				_xSchemaObj = value;
			}
		}
	}
}
