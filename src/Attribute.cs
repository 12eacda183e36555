using System;
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains all the information about an attribute in a schema
	/// </summary>
	[Serializable]
	public class Attribute : Element
	{
		private bool _bUseSpecified = false;
		private bool _bRequired = false;
		private XmlSchemaUse _xUse = XmlSchemaUse.None;

		/// <summary>
		/// Whether the attribute definition has a use value set
		/// </summary>
		public bool UseSpecified
		{
			get
			{
				return _bUseSpecified;
			}
			set
			{
				_bUseSpecified = value;
			}
		}

		/// <summary>
		/// Whether the attribute definition shows the attribute as required (isn't just defined as using the required attribute retriction).
		/// </summary>
		/// <remarks>
		/// For backwards compatibility of this schema library, <see cref="Required"/> is defined only by the actual use attribute itself.
		/// This is why <see cref="Required"/> is redundant in relation to other type libraries, such as Microsoft's.
		/// In practice, <see cref="Required"/> should only be modified when <see cref="UseSpecified"/> returns true.
		/// </remarks>
		public bool Required
		{
			get
			{
				return _bRequired;
			}
			set
			{
				_bRequired = value;
			}
		}

        /// <summary>
        /// Attributes always count as having explicit occurrence limits, so the setter ignores what
        /// it is given.
        /// </summary>
        public override bool MinOccursSpecified
        {
            get
            {
                return true;
            }

            set
            {
                // Do nothing: This property is read-only for attributes
            }
        }


		/// <summary>
        /// Overriden for attributes.  
        /// The actual computed MinOccurs property for the attribute, based on the use attribute: required = 1, otherwise 0
		/// </summary>
		public override decimal MinOccurs
		{
			get
			{
				// When no use is given the attribute is optional.
				if (_bUseSpecified)
				{
					if (_bRequired)
						return 1;
					else
						return 0;
				}
				else
					return 0;
			}
			// Ignoring the assignment keeps MinOccurs derived from UseSpecified and Required
			// alone, so code that sets occurrence limits on every Element has no effect on
			// attributes.
			set
			{
                // Do nothing: This property is read-only for attributes
			}
		}

        public override bool MaxOccursSpecified
        {
            get
            {
                return true;
            }

            set
            {
                // Do nothing: This property is read-only for attributes
            }
        }

        /// <summary>
        /// Overriden for attributes.  
        /// The actual computed MaxOccurs property for the attribute, always set to 1
        /// </summary>
		public override decimal MaxOccurs
		{
			get
			{
				// An attribute can appear on an element at most once.
				return 1;
			}
			set
			{
                // Do nothing: This property is read-only for attributes
			}
		}

		/// <summary>
		/// The use enumeration of this attribute
		/// </summary>
		public XmlSchemaUse Use
		{
			get
			{
				return _xUse;
			}
			// Setting Use does not change Required or UseSpecified, and MinOccurs reads only those
			// two.
			set
			{
				_xUse = value;
			}
		}
	}
}
