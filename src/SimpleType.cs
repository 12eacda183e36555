/*
 * Models an XML Schema simple type as a flat set of restrictions (bounds, lengths, digit counts,
 * whitespace handling, enumeration options and patterns) that is resolved along a chain of base
 * types. AddFacets turns schema facet objects into Facet entries. ResolveRestrictions then either
 * resolves the base type and copies its restrictions, or, with no base, expands built-in integer
 * root types into decimal bounds. Last, it applies this type's own facets over the inherited
 * values. Each restriction has a value, a Specified flag saying it was set, and a Fixed flag that
 * stops later facets from overriding it.
 */
using System;
using System.Collections;
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	[Serializable]
	public class SimpleType:SchemaType
	{
		public SimpleType()
		{
		}
		
		#region properties

		#region Restriction prperties

		/// <summary>
		/// Set at the end of ResolveRestrictions so that a type, including a base type shared by
		/// several derived types, is resolved only once.
		/// </summary>
		private bool _bResolved = false;
		/// <summary>
		/// True for integer-family types; InitializeDerivedType sets it and CopyRestrictions passes
		/// it down to derived types.
		/// </summary>
		private bool _bDiscrete = false;

		/// <summary>
		/// Enumeration values; inherited from the base as a copied list and replaced, not extended,
		/// when this type has its own enumeration facets.
		/// </summary>
		private System.Collections.ArrayList _xOptions = new ArrayList();
		/// <summary>
		/// Each entry holds the combined patterns of one type in the chain: inherited entries stay,
		/// and ApplyFacets appends one entry for this type.
		/// </summary>
		private System.Collections.ArrayList _xPatterns = new ArrayList();

		/// <summary>
		/// Bounds are kept as strings, either as written in the schema or as set for built-in
		/// integer types, so their size is not limited by any numeric type here.
		/// </summary>
		private string _strMinInclusive = "";
		private bool _bMinInclusiveSpecified = false;
		private bool _bMinInclusiveFixed = false;
		private string _strMinExclusive = "";
		private bool _bMinExclusiveSpecified = false;
		private bool _bMinExclusiveFixed = false;
		private string _strMaxInclusive = "";
		private bool _bMaxInclusiveSpecified = false;
		private bool _bMaxInclusiveFixed = false;
		private string _strMaxExclusive = "";
		private bool _bMaxExclusiveSpecified = false;
		private bool _bMaxExclusiveFixed = false;

		/// <summary>
		/// Length and digit counts use -1 when not set, so callers should test the matching
		/// Specified flag rather than the value.
		/// </summary>
		private int _nLength = -1;
		private bool _bLengthSpecified = false;
		private bool _bLengthFixed = false;
		private int _nMinLength = -1;
		private bool _bMinLengthSpecified = false;
		private bool _bMinLengthFixed = false;
		private int _nMaxLength = -1;
		private bool _bMaxLengthSpecified = false;
		private bool _bMaxLengthFixed = false;

		private int _nTotalDigits = -1;
		private bool _bTotalDigitsSpecified = false;
		private bool _bTotalDigitsFixed = false;
		private int _nFractionDigits = -1;
		private bool _bFractionDigitsSpecified = false;
		private bool _bFractionDigitsFixed = false;

		/// <summary>
		/// Defaults to Collapse until a base type or a whitespace facet sets it.
		/// </summary>
		private WhitespaceNormalizationType _nWhitespace = WhitespaceNormalizationType.Collapse;
		private bool _bWhitespaceSpecified = false;
		private bool _bWhitespaceFixed = false;

		public bool Discrete
		{
			get
			{
				return _bDiscrete;
			}
			set
			{
				_bDiscrete = value;
			}
		}

		public ArrayList Options
		{
			get
			{
				return _xOptions;
			}
			set
			{
				_xOptions = value;
			}
		}

		public ArrayList Patterns
		{
			get
			{
				return _xPatterns;
			}
			set
			{
				_xPatterns = value;
			}
		}

		public string MinInclusive
		{
			get
			{
				return _strMinInclusive;
			}
			set
			{
				_strMinInclusive = value;
			}
		}
		
		public bool MinInclusiveSpecified
		{
			get
			{
				return _bMinInclusiveSpecified;
			}
			set
			{
				_bMinInclusiveSpecified = value;
			}
		}
		
		public bool MinInclusiveFixed
		{
			get
			{
				return _bMinInclusiveFixed;
			}
			set
			{
				_bMinInclusiveFixed = value;
			}
		}				

		public string MinExclusive 
		{
			get
			{
				return _strMinExclusive;
			}
			set
			{
				_strMinExclusive = value;
			}
		}
		
		public bool MinExclusiveSpecified
		{
			get
			{
				return _bMinExclusiveSpecified;
			}
			set
			{
				_bMinExclusiveSpecified = value;
			}
		}
		
		public bool MinExclusiveFixed
		{
			get
			{
				return _bMinExclusiveFixed;
			}
			set
			{
				_bMinExclusiveFixed = value;
			}
		}				

		public string MaxInclusive 
		{
			get
			{
				return _strMaxInclusive;
			}
			set
			{
				_strMaxInclusive = value;
			}
		}

		public bool MaxInclusiveSpecified
		{
			get
			{
				return _bMaxInclusiveSpecified;
			}
			set
			{
				_bMaxInclusiveSpecified = value;
			}
		}

		public bool MaxInclusiveFixed
		{
			get
			{
				return _bMaxInclusiveFixed;
			}
			set
			{
				_bMaxInclusiveFixed = value;
			}
		}

		public string MaxExclusive 
		{
			get
			{
				return _strMaxExclusive;
			}
			set
			{
				_strMaxExclusive = value;
			}
		}
		
		public bool MaxExclusiveSpecified
		{
			get
			{
				return _bMaxExclusiveSpecified;
			}
			set
			{
				_bMaxExclusiveSpecified = value;
			}
		}
		
		public bool MaxExclusiveFixed
		{
			get
			{
				return _bMaxExclusiveFixed;
			}
			set
			{
				_bMaxExclusiveFixed = value;
			}
		}				

		public int Length 
		{
			get
			{
				return _nLength;
			}
			set
			{
				_nLength = value;
			}
		}

		public bool LengthSpecified
		{
			get
			{
				return _bLengthSpecified;
			}
			set
			{
				_bLengthSpecified = value;
			}
		}
		
		public bool LengthFixed
		{
			get
			{
				return _bLengthFixed;
			}
			set
			{
				_bLengthFixed = value;
			}
		}

		public int MinLength 
		{
			get
			{
				return _nMinLength;
			}
			set
			{
				_nMinLength = value;
			}
		}

		public bool MinLengthSpecified
		{
			get
			{
				return _bMinLengthSpecified;
			}
			set
			{
				_bMinLengthSpecified = value;
			}
		}
		
		public bool MinLengthFixed
		{
			get
			{
				return _bMinLengthFixed;
			}
			set
			{
				_bMinLengthFixed = value;
			}
		}

		public int MaxLength 
		{
			get
			{
				return _nMaxLength;
			}
			set
			{
				_nMaxLength = value;
			}
		}

		public bool MaxLengthSpecified
		{
			get
			{
				return _bMaxLengthSpecified;
			}
			set
			{
				_bMaxLengthSpecified = value;
			}
		}
		
		public bool MaxLengthFixed
		{
			get
			{
				return _bMaxLengthFixed;
			}
			set
			{
				_bMaxLengthFixed = value;
			}
		}

		public int TotalDigits 
		{
			get
			{
				return _nTotalDigits;
			}
			set
			{
				_nTotalDigits = value;
			}
		}

		public bool TotalDigitsSpecified
		{
			get
			{
				return _bTotalDigitsSpecified;
			}
			set
			{
				_bTotalDigitsSpecified = value;
			}
		}
		
		public bool TotalDigitsFixed
		{
			get
			{
				return _bTotalDigitsFixed;
			}
			set
			{
				_bTotalDigitsFixed = value;
			}
		}

		public int FractionDigits 
		{
			get
			{
				return _nFractionDigits;
			}
			set
			{
				_nFractionDigits = value;
			}
		}

		public bool FractionDigitsSpecified
		{
			get
			{
				return _bFractionDigitsSpecified;
			}
			set
			{
				_bFractionDigitsSpecified = value;
			}
		}
		
		public bool FractionDigitsFixed
		{
			get
			{
				return _bFractionDigitsFixed;
			}
			set
			{
				_bFractionDigitsFixed = value;
			}
		}				

		public WhitespaceNormalizationType Whitespace
		{
			get
			{
				return _nWhitespace;
			}
			set
			{
				_nWhitespace = value;
			}
		}

		public bool WhitespaceSpecified
		{
			get
			{
				return _bWhitespaceSpecified;
			}
			set
			{
				_bWhitespaceSpecified = value;
			}
		}
		
		public bool WhitespaceFixed
		{
			get
			{
				return _bWhitespaceFixed;
			}
			set
			{
				_bWhitespaceFixed = value;
			}
		}

		#endregion

		/// <summary>
		/// The type this one restricts; ResolveRestrictions resolves and copies it first, and
		/// ContainsUnion walks this chain.
		/// </summary>
		private SimpleType _xBaseType = null;
		public SimpleType BaseType
		{
			get
			{
				return _xBaseType;
			}
			set
			{
				_xBaseType = value;
			}
		}

		/// <summary>
		/// For integer-family names, InitializeDerivedType rewrites this to "decimal", and
		/// CopyRestrictions passes the rewritten value on to derived types.
		/// </summary>
		private string _strRootType = null;

		/// <summary>
		/// Gets or sets RootType.
		/// </summary>
		public string RootType
		{
			get
			{
				return _strRootType;
			}
			set
			{
				_strRootType = value;
			}
		}

		/// <summary>
		/// Filled by AddFacets and read only by ApplyFacets during the one-time resolution, so
		/// facets added after resolution have no effect.
		/// </summary>
		private ArrayList _xFacets = new ArrayList();

		public ArrayList Facets
		{
			get
			{
				return _xFacets;
			}
			set
			{
				_xFacets = value;
			}
		}

		private bool _bIsList = false;

		public bool IsList
		{
			get
			{
				return _bIsList;
			}
			set
			{
				_bIsList = value;
			}
		}
		#endregion

		/// <summary>
		/// Order matters: inherited or built-in values are set first, then this type's facets
		/// override them unless a base marked them fixed. Example: int base, derived maxInclusive
		/// 100 gives min -2147483648, max 100.
		/// </summary>
		public void ResolveRestrictions()
		{
			// Unions are never resolved here and their resolved flag stays false.
			if(this is Union)
			{
				return;
			}
			if(_bResolved)
			{
				return;
			}

			if(BaseType != null)
			{
				// The base must be final before it is copied, so it is resolved recursively up the
				// chain.
				if(!BaseType._bResolved)
				{
					BaseType.ResolveRestrictions();
				}
				CopyRestrictions(BaseType);
			}
			else
			{
				// Only a type with no base gets built-in bounds; derived types inherit them
				// through CopyRestrictions.
				InitializeDerivedType();
			}

			ApplyFacets();

			_bResolved = true;
		}

		/// <summary>
		/// Example: RootType "int" becomes "decimal" with MinInclusive "-2147483648", MaxInclusive
		/// "2147483647", FractionDigits 0 and Discrete true. Names outside the integer family are
		/// left untouched. Matching branches overwrite the bound fields whether or not they were
		/// set before.
		/// </summary>
		private void InitializeDerivedType()
		{
			if(RootType == "integer")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "nonPositiveInteger")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "0";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "negativeInteger")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "-1";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "long")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "-9223372036854775808";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "9223372036854775807";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "int")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "-2147483648";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "2147483647";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "short")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "-32768";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "32767";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "byte")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "-128";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "127";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "nonNegativeInteger")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "0";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "unsignedLong")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "0";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "18446744073709551615";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "unsignedInt")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "0";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "4294967295";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "unsignedShort")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "0";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "65535";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "unsignedByte")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "0";
				_bMaxInclusiveSpecified = true;
				_strMaxInclusive = "255";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
			else if(RootType == "positiveInteger")
			{
				_strRootType = "decimal";
				_bDiscrete = true;
				_bMinInclusiveSpecified = true;
				_strMinInclusive = "1";
				_bFractionDigitsSpecified = true;
				_nFractionDigits = 0;
			}
		}


		/// <summary>
		/// Copies every restriction field and RootType, but not BaseType, Facets, IsList or the
		/// resolved flag. The lists are cloned, so later adds and clears on this type leave the
		/// base's lists unchanged; the clones share their elements.
		/// </summary>
		private void CopyRestrictions(SimpleType xtype)
		{
			// If the base has no options list, this type keeps its own.
			if(xtype._xOptions != null)
			{
				_xOptions = (ArrayList)xtype._xOptions.Clone();
			}
			_xPatterns = (ArrayList)xtype._xPatterns.Clone();

			_bDiscrete = xtype._bDiscrete;
			_strMinInclusive = xtype._strMinInclusive;
			_bMinInclusiveSpecified = xtype._bMinInclusiveSpecified;
			_bMinInclusiveFixed = xtype._bMinInclusiveFixed;
			_strMinExclusive = xtype._strMinExclusive;
			_bMinExclusiveSpecified = xtype._bMinExclusiveSpecified;
			_bMinExclusiveFixed = xtype._bMinExclusiveFixed;
			_strMaxInclusive = xtype._strMaxInclusive;
			_bMaxInclusiveSpecified = xtype._bMaxInclusiveSpecified;
			_bMaxInclusiveFixed = xtype._bMaxInclusiveFixed;
			_strMaxExclusive = xtype._strMaxExclusive;
			_bMaxExclusiveSpecified = xtype._bMaxExclusiveSpecified;
			_bMaxExclusiveFixed = xtype._bMaxExclusiveFixed;
			_nLength = xtype._nLength;
			_bLengthSpecified = xtype._bLengthSpecified;
			_bLengthFixed = xtype._bLengthFixed;
			_nMinLength = xtype._nMinLength;
			_bMinLengthSpecified = xtype._bMinLengthSpecified;
			_bMinLengthFixed = xtype._bMinLengthFixed;
			_nMaxLength = xtype._nMaxLength;
			_bMaxLengthSpecified = xtype._bMaxLengthSpecified;
			_bMaxLengthFixed = xtype._bMaxLengthFixed;
			_nFractionDigits = xtype._nFractionDigits;
			_bFractionDigitsSpecified = xtype._bFractionDigitsSpecified;
			_bFractionDigitsFixed = xtype._bFractionDigitsFixed;
			_nTotalDigits = xtype._nTotalDigits;
			_bTotalDigitsSpecified = xtype._bTotalDigitsSpecified;
			_bTotalDigitsFixed = xtype._bTotalDigitsFixed;
			_nWhitespace = xtype._nWhitespace;
			_bWhitespaceSpecified = xtype._bWhitespaceSpecified;
			_bWhitespaceFixed = xtype._bWhitespaceFixed;
			// If the base was resolved from an integer-family name, this is already "decimal".
			_strRootType = xtype.RootType; 
		}

		//for unions
		internal SimpleType Clone()
		{
			// The copy has no facets, base type or resolved flag.
			SimpleType st = new SimpleType();
			st.CopyRestrictions(this);
			// Maps the copied RootType if it is still an integer-family name, overwriting the
			// copied bounds for it. A copy of a resolved type already holds "decimal", so this
			// step changes nothing for it.
			st.InitializeDerivedType();
			return st;
		}

		private void ApplyFacets()
		{
			// Tracks whether this type's first enumeration facet has been seen, so inherited
			// options are cleared once and not per value.
			bool hasEnums = false;
			ArrayList pats = new ArrayList();
			string pattern = "";
			foreach(Facet oFacet in _xFacets)
			{
				switch (oFacet.Type) 
				{
					case FacetType.Enumeration:
						// Example: the base has options a, b, c and this type has enumeration
						// facets b, c; the first clears the list and the result is b, c.
						if(!hasEnums)
						{
							if(_xOptions == null)
							{
								_xOptions = new ArrayList();
							}
							else
							{
								_xOptions.Clear();
							}
							hasEnums = true;
						}
						_xOptions.Add(oFacet.Value);
						break;
					case FacetType.FractionDigits:
						// A value fixed by a base blocks the facet. Example: base maxLength 10
						// fixed, derived maxLength 5 is ignored and stays 10. Int32.Parse throws
						// on value text that is not an integer.
						if(!_bFractionDigitsFixed)
						{
							_nFractionDigits = Int32.Parse(oFacet.Value);
							_bFractionDigitsSpecified = true;
							// The facet's own fixed flag is stored so types derived from this one
							// cannot override it.
							_bFractionDigitsFixed = oFacet.Fixed;
						}
						break;
					case FacetType.Length:
						if(!_bLengthFixed)
						{
							_nLength = Int32.Parse(oFacet.Value);
							_bLengthSpecified = true;
							_bLengthFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MaxExclusive:
						if(!_bMaxExclusiveFixed)
						{
							_strMaxExclusive = oFacet.Value;
							_bMaxExclusiveSpecified = true;
							_bMaxExclusiveFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MaxInclusive:
						if(!_bMaxInclusiveFixed)
						{
							_strMaxInclusive = oFacet.Value;
							_bMaxInclusiveSpecified = true;
							_bMaxInclusiveFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MaxLength:
						if(!_bMaxLengthFixed)
						{
							_nMaxLength = Int32.Parse(oFacet.Value);
							_bMaxLengthSpecified = true;
							_bMaxLengthFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MinExclusive:
						if(!_bMinExclusiveFixed)
						{
							_strMinExclusive = oFacet.Value;
							_bMinExclusiveSpecified = true;
							_bMinExclusiveFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MinInclusive:
						if(!_bMinInclusiveFixed)
						{
							_strMinInclusive = oFacet.Value;
							_bMinInclusiveSpecified = true;
							_bMinInclusiveFixed = oFacet.Fixed;
						}
						break;
					case FacetType.MinLength:
						if(!_bMinLengthFixed)
						{
							_nMinLength = Int32.Parse(oFacet.Value);
							_bMinLengthSpecified = true;
							_bMinLengthFixed = oFacet.Fixed;
						}
						break;
					case FacetType.Pattern:
						// Patterns are only gathered here and combined after the loop.
						pats.Add(oFacet.Value);
						break;
					case FacetType.TotalDigits:
						if(!_bTotalDigitsFixed)
						{
							_nTotalDigits = Int32.Parse(oFacet.Value);
							_bTotalDigitsSpecified = true;
							_bTotalDigitsFixed = oFacet.Fixed;
						}
						break;
					case FacetType.WhiteSpace:
						if(!_bWhitespaceFixed)
						{
							// An unrecognised value keeps the previous setting but still marks
							// whitespace as specified and takes the facet's fixed flag.
							if(oFacet.Value == "collapse")
							{
								_nWhitespace = WhitespaceNormalizationType.Collapse;
							}
							else if(oFacet.Value == "replace")
							{
								_nWhitespace = WhitespaceNormalizationType.Replace;
							}
							else if(oFacet.Value == "preserve")
							{
								_nWhitespace = WhitespaceNormalizationType.Preserve;
							}
							_bWhitespaceSpecified = true;
							_bWhitespaceFixed = oFacet.Fixed;
						}
						break;
				} 
			}

			//now compile all the patterns together
			if(pats.Count > 0)
			{
				// Several patterns of one type become one alternation. Example: "[0-9]+" and "x"
				// give "([0-9]+)|(x)". A single pattern is added without parentheses.
				if(pats.Count > 1)
				{
					foreach(string s in pats)
					{
						pattern += "(" + s + ")|";
					}
					//remove trailing | from pattern
					pattern = pattern.Substring(0, pattern.Length-1);
				}
				else
				{
					pattern = (string) pats[0];
				}
				if(_xPatterns == null)
				{
					_xPatterns = new ArrayList();
				}
				// Added as one entry beside the inherited ones.
				_xPatterns.Add(pattern);
			}
		}

		/// <summary>
		/// Converts schema facets in their given order and appends them to Facets; it must run
		/// before ResolveRestrictions to take effect. Any item that is not an XmlSchemaFacet makes
		/// the cast throw InvalidCastException. If two facets of one kind appear, the later one
		/// wins in ApplyFacets unless the earlier one was fixed.
		/// </summary>
		internal void AddFacets(XmlSchemaObjectCollection xFacets)
		{
			XmlSchemaFacet xsdFacet;
			Facet oFacet;

			foreach(XmlSchemaObject oObj in xFacets)
			{
				xsdFacet = (XmlSchemaFacet) oObj;
				oFacet = new Facet();

				if(xsdFacet is XmlSchemaLengthFacet)
				{
					oFacet.Type = FacetType.Length;
				}
				else if(xsdFacet is XmlSchemaMinLengthFacet)
				{
					oFacet.Type = FacetType.MinLength;
				}
				else if(xsdFacet is XmlSchemaMaxLengthFacet)
				{
					oFacet.Type = FacetType.MaxLength;
				}
				else if(xsdFacet is XmlSchemaPatternFacet)
				{
					oFacet.Type = FacetType.Pattern;
				}
				else if(xsdFacet is XmlSchemaEnumerationFacet)
				{
					oFacet.Type = FacetType.Enumeration;
				}
				else if(xsdFacet is XmlSchemaWhiteSpaceFacet)
				{
					oFacet.Type = FacetType.WhiteSpace;
				}
				else if(xsdFacet is XmlSchemaMaxInclusiveFacet)
				{
					oFacet.Type = FacetType.MaxInclusive;
				}
				else if(xsdFacet is XmlSchemaMaxExclusiveFacet)
				{
					oFacet.Type = FacetType.MaxExclusive;
				}
				else if(xsdFacet is XmlSchemaMinExclusiveFacet)
				{
					oFacet.Type = FacetType.MinExclusive;
				}
				else if(xsdFacet is XmlSchemaMinInclusiveFacet)
				{
					oFacet.Type = FacetType.MinInclusive;
				}
				else if(xsdFacet is XmlSchemaTotalDigitsFacet)
				{
					oFacet.Type = FacetType.TotalDigits;
				}
				else if(xsdFacet is XmlSchemaFractionDigitsFacet)
				{
					oFacet.Type = FacetType.FractionDigits;
				}

				// Carrying IsFixed lets ApplyFacets lock this value against facets of derived
				// types.
				oFacet.Fixed = xsdFacet.IsFixed;
				oFacet.Value = xsdFacet.Value;

				Facets.Add(oFacet);
			}
		}

		/// <summary>
		/// Returns true if this type or any type up the BaseType chain is a Union, and false once
		/// the chain ends.
		/// </summary>
		public bool ContainsUnion()
		{
			if(this is Union)
			{
				return true;
			}

			if(BaseType == null)
				return false;

			return BaseType.ContainsUnion();
		}
	}

	/// <summary>
	/// One member per facet kind that AddFacets recognises; ApplyFacets switches on it.
	/// </summary>
	[Serializable]
	public enum FacetType
	{
		Length,
		MinLength,
		MaxLength,
		Pattern,
		Enumeration,
		WhiteSpace,
		MaxInclusive,
		MaxExclusive,
		MinExclusive,
		MinInclusive,
		TotalDigits,
		FractionDigits
	}

	/// <summary>
	/// Values start at 1, so the default value 0 matches no member.
	/// </summary>
	[Serializable]
	public enum WhitespaceNormalizationType
	{
		Preserve = 1,
		Replace = 2,
		Collapse = 3
	}
}
