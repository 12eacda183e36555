using System;
using System.Collections;
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains all the information about an element in a schema
	/// </summary>
	[Serializable]
	public class Element
	{
        /// <summary>
        /// The Specified flags record whether the schema gave minOccurs or maxOccurs explicitly, so
        /// a default of 1 can be told apart from a stated 1.
        /// </summary>
        protected bool _bMinOccursSpecified = false;
        protected bool _bMaxOccursSpecified = false;
		protected String _strName = "";
		/// <summary>
		/// Occurrence limits are decimal because XML Schema allows values beyond the range of int,
		/// and "unbounded" has to fit as well.
		/// </summary>
		protected decimal _nMinOccurs = 1;
		protected decimal _nMaxOccurs = 1;
		protected bool _bAbstract = false;
		protected XmlSchemaObject _xSchemaObj = null;
		/// <summary>
		/// Starts out as an empty list rather than null, so code can walk Elements on a fresh
		/// instance without checking for null.
		/// </summary>
		protected ArrayList _xElements = new ArrayList();
		protected Element _xParent = null;
		protected bool _bIsSimpleContentOfParent = false;
		protected SchemaType _xType = null;
		/// <summary>
		/// Default and fixed values start out empty rather than null, so an empty string here means
		/// no value was set.
		/// </summary>
		protected String _strDefaultValue = "";
		protected String _strFixedValue = "";
		protected bool _bNillable = false;
        protected String _strXPath = "";


		/// <summary>
		/// The name of the Element
		/// </summary>
		public virtual string Name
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
		/// The ID of the element as it would appear in the xoml file
		/// </summary>
		public virtual string ID
		{
			get
			{
				// Falls back to Name, and Name is virtual, so subclasses such as Choice change the
				// ID as well.
				return Name;
			}
		}

        public virtual bool MinOccursSpecified
        {
            get
            {
                return _bMinOccursSpecified;
            }
            set
            {
                _bMinOccursSpecified = value;
            }
        }


		/// <summary>
		/// The minimum number of times that this element can occur
		/// </summary>
		public virtual decimal MinOccurs
		{
			get
			{
				return _nMinOccurs;
			}
			set
			{
				_nMinOccurs = value;
			}
		}


        public virtual bool MaxOccursSpecified
        {
            get
            {
                return _bMaxOccursSpecified;
            }
            set
            {
                _bMaxOccursSpecified = value;
            }
        }

        /// <summary>
        /// The maximum number of times that this element can occur
        /// </summary>
		public virtual decimal MaxOccurs
		{
			get
			{
				return _nMaxOccurs;
			}
			set
			{
				_nMaxOccurs = value;
			}
		}


		/// <summary>
		/// Whether or not this element (almost always a complicated element) is referenced by an element.  This acts sort of 
		/// like abstract in C#.  If this is true, the content of this element can only appear in elements which reference this
		/// element as the ref, or as the type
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


		/// <summary>
		/// The parent of this element, or null if this element has no parent
		/// </summary>
		internal Element Parent
		{
			get
			{
				return _xParent;
			}
			set
			{
				_xParent = value;
			}
		}


		/// <summary>
		/// Whether or not this element is simple content of its parent.
		/// </summary>
		public bool IsSimpleContentOfParent
		{
			get
			{
				return _bIsSimpleContentOfParent;
			}
			set
			{
				_bIsSimpleContentOfParent = value;
			}
		}


		/// <summary>
		/// The elements that are directly under this element
		/// </summary>
		public ArrayList Elements
		{
			get
			{
				return _xElements;
			}
			set
			{
				// Replacing the list leaves the Parent links of the old and new children
				// untouched.
				_xElements = value;
			}
		}


		/// <summary>
		/// The type of the element
		/// </summary>
		public SchemaType Type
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
		/// The default value
		/// </summary>
		public string DefaultValue
		{
			get
			{
				return _strDefaultValue;
			}
			set
			{
				_strDefaultValue = value;
			}
		}


		/// <summary>
		/// The fixed value
		/// </summary>
		public string FixedValue
		{
			get
			{
				return _strFixedValue;
			}
			set
			{
				_strFixedValue = value;
			}
		}


		/// <summary>
		/// Whether or not this element may be nillable.  This has an effect even if the element doesn't actually
		/// use it, because the codegen options could force us to create a nillable attribute for elements where nillable = true
		/// </summary>
		public bool Nillable
		{
			get
			{
				return _bNillable;
			}
			set
			{
				_bNillable = value;
			}
		}

        /// <summary>
        /// Holds whatever path it is given; no part of this class builds or checks it.
        /// </summary>
        public String XPath
        {
            get
            {
                return _strXPath;
            }
            set
            {
                _strXPath = value;
            }
        }
	}
}
