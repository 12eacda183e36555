using System;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains all the information about a complex type in a schema
	/// </summary>
	[Serializable]
	public class ComplexType : SchemaType
	{
		/// <summary>
		/// Separate from Element.Abstract. This flag belongs to the type, not to any one element
		/// that uses it.
		/// </summary>
		private bool _bAbstract = false;

		/// <summary>
		/// Whether this type is abstract.  This means that it actually uses abstract in C# because
		/// its content can be used from anywhere in the xoml file, and we'll need to make that content appear in all user interface it could ever appear in in the xoml file.
		/// </summary>
		public bool Abstract
		{
			get 
			{
				return _bAbstract;
			}
			set
			{
				_bAbstract = value;
			}
		}
	}
}
