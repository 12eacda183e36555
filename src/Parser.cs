using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace TalroVel.MiForms.Schema
{
	public class Parser
	{
		private System.Xml.Schema.XmlSchema		_xSchema;
		private bool							_bFailedParse = false;

		System.Collections.Hashtable			_xSimpleTypes = new System.Collections.Hashtable();
		System.Collections.Hashtable			_xComplexSimpleTypes = new System.Collections.Hashtable();
		System.Collections.Hashtable			_xAttributeGroups = new System.Collections.Hashtable();
		System.Collections.Hashtable			_xElementGroups = new System.Collections.Hashtable();
		System.Collections.ArrayList			_xAllElements = new System.Collections.ArrayList();

		private Attribute						g_attr;

		/// <summary>
		/// returns true or false, depending on whether parser was successfully constructed
		/// </summary>
		public bool Ready
		{
			get
			{
				return (!_bFailedParse);
			}
		}

		// Creates a new parser for the schema at the specified file path
		//
		public Parser(string strSchemaFile)
		{
			string strOldPath = "";

			strSchemaFile = System.IO.Path.GetFullPath(strSchemaFile);

			// temporarily change the current path to the schema's path, so that 
			// any includes will read from the correct sub path
			strOldPath = System.Environment.CurrentDirectory;
			// Includes are resolved relative to the current directory, so it is pointed at the
			// schema's folder for the Read and Compile calls and always restored in the outer
			// finally, even when parsing throws.
			System.Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(strSchemaFile);

			try
			{
				FileStream fileStream = File.OpenRead(strSchemaFile);
				try
				{
					XmlTextReader xmlTextReader = new XmlTextReader(fileStream);
					// With a null resolver the reader does not fetch external resources while
					// reading the schema text.
					xmlTextReader.XmlResolver = null;
					_xSchema = System.Xml.Schema.XmlSchema.Read(xmlTextReader, new System.Xml.Schema.ValidationEventHandler(ValidationCallback));
					// Compile fills in the post-compilation properties such as ElementType,
					// AttributeType and BaseSchemaType that the walk relies on.
					_xSchema.Compile(new System.Xml.Schema.ValidationEventHandler(ValidationCallback));
				}
				catch (System.Exception ex)
				{
					throw ex;
				}
				finally
				{
					fileStream.Close();
				}
			}
			finally
			{
				//restore current path
				System.Environment.CurrentDirectory = strOldPath;
			}
		}


		// This is a callback function that will be called when the schema file
		// fails validation

		private void ValidationCallback(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			// Warnings are ignored; any error marks the parser as not Ready and throws, so the
			// constructor fails.
			if (e.Severity == System.Xml.Schema.XmlSeverityType.Error)
			{
				_bFailedParse = true;
				System.Exception ex = new System.Exception(e.Message, null);
				throw (ex);
			}
		}

		/// <summary>
		/// builds an indented trace message; the message is currently not output anywhere
		/// </summary>
		/// <param name="xstr"></param>
		/// <param name="depth"></param>
		private void TraceMsg(string xstr, int depth)
		{
			// The built string is discarded, so depth only affects the indentation of a message
			// nobody reads.
			string	spacing = "";

			for (int i = 0; i < depth; i++)
			{
				spacing = spacing + "  ";
			}

			spacing = spacing + xstr;
		}


		private SimpleType FollowSimpleTypeChain(System.Xml.Schema.XmlSchemaSimpleType xst, int depth)
		{
			// we've already seen this simple type, just return it here, because they're all the same
			//
			if (xst.Name != null && _xSimpleTypes.ContainsKey(xst.Name))
			{
				TraceMsg("existing simple type: " + xst.Name, depth);
				return (SimpleType) _xSimpleTypes[xst.Name];
			}
			else
			{
				TraceMsg("new simple type: " + xst.Name, depth);
			}

			SimpleType 	rst;

			// it's never been seen before, create one and save it for later
			//
			if ((xst.Content as System.Xml.Schema.XmlSchemaSimpleTypeUnion )!= null)
			{
				rst = new Union();
			}
			else
			{
				rst = new SimpleType();
			}

			if (xst.Name != null)
			{
				rst.Name = xst.Name;
				// The type is cached before its content is followed, so a self-referencing named
				// type finds this entry instead of recursing without end.
				_xSimpleTypes.Add(xst.Name, rst);
			}

			if (xst.Content as System.Xml.Schema.XmlSchemaSimpleTypeRestriction != null)
			{
				// if this simple type is actually a restriction of the base type, then record any facets
				//

				System.Xml.Schema.XmlSchemaSimpleTypeRestriction	xrestrict = (System.Xml.Schema.XmlSchemaSimpleTypeRestriction) xst.Content;

				rst.AddFacets(xrestrict.Facets);
			}
			else
			{
				if (xst.Content as System.Xml.Schema.XmlSchemaSimpleTypeList != null)
				{
					// if the simple type is just a list, then we'll do our best to support that
					//
					rst.IsList = true;
					System.Xml.Schema.XmlSchemaSimpleTypeList	xArraysimpletype = (System.Xml.Schema.XmlSchemaSimpleTypeList) xst.Content;

					// if the array is of a simple or restricted-simple type, use it
					//

					if (xArraysimpletype.ItemType != null)
					{
						rst.BaseType = FollowSimpleTypeChain(xArraysimpletype.ItemType, depth + 1);
					}
					else
					{
						// The item type is matched by local name only, so same-named types in
						// different namespaces are treated as one.
						if (_xSimpleTypes.ContainsKey(xArraysimpletype.ItemTypeName.Name))
						{
							rst.BaseType = (SimpleType) _xSimpleTypes[xArraysimpletype.ItemTypeName.Name];
						}
						else
						{
							// find the simpletype that it refers to :(

							foreach (object xitem in _xSchema.Items)
							{
								if (xitem as System.Xml.Schema.XmlSchemaSimpleType != null)
								{
									System.Xml.Schema.XmlSchemaSimpleType xchild = (System.Xml.Schema.XmlSchemaSimpleType) xitem;

									// There is no break, so if more than one top-level simple type
									// matches the name, the last match sets BaseType.
									if (xchild.Name == xArraysimpletype.ItemTypeName.Name)
									{
										rst.BaseType = FollowSimpleTypeChain(xchild, depth + 1);
									}
								}
							}
						}
					}

				}
				else
				{
					if (xst.Content as System.Xml.Schema.XmlSchemaSimpleTypeUnion != null)
					{
						System.Xml.Schema.XmlSchemaSimpleTypeUnion	xUnion = (System.Xml.Schema.XmlSchemaSimpleTypeUnion) xst.Content;
						Union	newUnion = (Union) rst;

						// if the union is a list of SimpleTypes in-line, use them
						if (xUnion.BaseTypes.Count > 0)
						{
							foreach (object xsimpleType in xUnion.BaseTypes)
							{
								System.Xml.Schema.XmlSchemaSimpleType child = (System.Xml.Schema.XmlSchemaSimpleType) xsimpleType;

								newUnion.UnionChoices.Add(FollowSimpleTypeChain(child, depth + 1));
							}
						}
						else
						{
							// look up the union's member types
							foreach (System.Xml.XmlQualifiedName memberType in xUnion.MemberTypes)
							{
								// A member type that is not cached is treated as a built-in type,
								// named by its local name, with no facets.
								SimpleType	choice = (SimpleType) _xSimpleTypes[memberType.Name];

								// if this choice is undefined, it might be a built-in type
								if (choice == null)
								{
									choice = new SimpleType();
									choice.Name = memberType.Name;
									choice.RootType = memberType.Name;
									choice.ResolveRestrictions();
								}
								newUnion.UnionChoices.Add(choice);
							}
						}
					}
				} // end else if simple type
			} // end else if restriction

			// if this simple type is derived from another simple type, remember that
			//
			if (xst.BaseSchemaType as System.Xml.Schema.XmlSchemaSimpleType != null)
			{
				// This runs after the content branches, so for a list the BaseType set from the
				// item type is replaced by the base schema type.
				rst.BaseType = FollowSimpleTypeChain((System.Xml.Schema.XmlSchemaSimpleType) xst.BaseSchemaType, depth + 1);
			}
			else
			{
				// The root type name is taken from the runtime class name of the built-in datatype
				// with its namespace prefix stripped; this depends on the .NET Framework's
				// internal naming.
				rst.RootType = xst.BaseSchemaType.ToString().Replace("System.Xml.Schema.Datatype_", "");
			}

			rst.ResolveRestrictions();

			return rst;
		}

		/// <summary>
		/// Returns null unless the complex type has simple content given as an extension or a
		/// restriction.
		/// </summary>
		SimpleType FollowComplexSimpleTypeChain(System.Xml.Schema.XmlSchemaComplexType xct, int depth)
		{
			SimpleType	rst = null;
			
			System.Xml.Schema.XmlSchemaSimpleContent xSimpleContent = xct.ContentModel as System.Xml.Schema.XmlSchemaSimpleContent;
			
			if (xSimpleContent == null) 
			{
				return null;
			}
			
			System.Xml.Schema.XmlSchemaSimpleContentExtension	xSCext = null;
			System.Xml.Schema.XmlSchemaSimpleContentRestriction	xSCrestrict = null;
			string			basestring = "";

			if ((xSCext = xSimpleContent.Content as System.Xml.Schema.XmlSchemaSimpleContentExtension) != null)
			{
				basestring = xSCext.BaseTypeName.Name;
			}
			else
			{
				if ((xSCrestrict = xSimpleContent.Content as System.Xml.Schema.XmlSchemaSimpleContentRestriction) != null)
				{
					basestring = xSCrestrict.BaseTypeName.Name;
				}
				else
				{
					return null;
				}
			}

			// if we've already resolved the underlying type, grab the current resolved version
			//
			rst = (SimpleType) _xSimpleTypes[basestring];

			// if we didn't find the underlying type, look for the root type's simple type
			//
			if (rst == null)
			{
				System.Xml.Schema.XmlSchemaComplexType	xctBase = null;

				// The base is looked for first among cached simple types, then among complex types
				// with simple content, which are followed recursively with the same depth.
				if ((xctBase = (System.Xml.Schema.XmlSchemaComplexType) _xComplexSimpleTypes[basestring]) != null)
				{
					rst = FollowComplexSimpleTypeChain(xctBase, depth);
				}
			}

			// if it can't be resolved, then it must be of a built-in type
			//
			if (rst == null)
			{
				rst = new SimpleType();
				rst.Name = basestring;
				rst.RootType = basestring;
				rst.ResolveRestrictions();
			}

			// if the simple type was simply extended with attributes, then
			// return the rst that we just looked-up
			//
			if (xSCext != null)
			{
				// An extension only adds attributes, so the base simple type is returned shared
				// rather than copied.
				return rst;
			}
			
			// otherwise it was restricted; so create a new simple type that	
			// combines the base info from xctBase, with the restrictions from xct
			//

			SimpleType	stret = rst.Clone();
			stret.AddFacets(xSCrestrict.Facets);
			stret.ResolveRestrictions();
			return stret;
		}

		void GetAttrs(System.Xml.Schema.XmlSchemaObjectCollection xaryAttrs, Element xElement, int depth)
		{
			if (xaryAttrs != null)
			{
				foreach (object xAttr in xaryAttrs)
				{
					System.Xml.Schema.XmlSchemaAttribute	xAttrs = xAttr as System.Xml.Schema.XmlSchemaAttribute;

					// if this is a plain old attribute, one at a time
					if (xAttrs != null)
					{
						// The walk returns null for abstract or prohibited attributes, which are
						// then skipped.
						Attribute	a = (Attribute) WalkElement(xAttr, xElement, depth + 1);

						if (a != null)
						{
							a.XPath = xElement.XPath + "/@" + a.Name;
							xElement.Elements.Add(a);
							a.Parent = xElement;
						}
					}
					else
					{
						// look for reference of an ordered group of attributes
						System.Xml.Schema.XmlSchemaAttributeGroupRef	 xAttrGroup = xAttr as System.Xml.Schema.XmlSchemaAttributeGroupRef;

						if (xAttrGroup != null && _xAttributeGroups.Contains(xAttrGroup.RefName.Name))
						{
							ArrayList						xArrayOfAttrs = (ArrayList) _xAttributeGroups[xAttrGroup.RefName.Name];

							foreach (Attribute e in xArrayOfAttrs)
							{
								// The cached group entries are only used for their schema objects;
								// fresh Attribute nodes are walked each time so each element gets
								// its own copies with its own parent and XPath.
								xAttrs = (System.Xml.Schema.XmlSchemaAttribute) e.SchemaObject;

								Attribute	a = (Attribute) WalkElement(e.SchemaObject, xElement, depth + 1);

								// The walk result is not null-checked here, unlike the
								// single-attribute path above.
								a.XPath = xElement.XPath + "/@" + a.Name;
								xElement.Elements.Add(a);
								a.Parent = xElement;

								if (xAttrs.Name == "gMonthDay-gYearMonth-enumeration-5")
								{
									g_attr = a;
								}
							}
						}
					}
				}
			}
		}

		private Element WalkElement(object xso, Element xElement, int depth)
		{
			// The limit of 100 levels bounds recursive schemas; anything deeper is silently left
			// out of the tree.
			if (depth > 100)
			{
				// we're recursing too deep
				return null;
			}

			System.Xml.Schema.XmlSchemaElement	xse = xso as System.Xml.Schema.XmlSchemaElement;
			
			// if it's a plain old element, or a element reference, track it

			if (xse != null)
			{
				Element	e = new Element();
				// The node is tracked before the abstract and maxOccurs checks, so nodes returned
				// as null still stay in _xAllElements.
				_xAllElements.Add(e);

				e.SchemaObject = (System.Xml.Schema.XmlSchemaObject) xso;

				if (xse.IsNillable)
				{
					e.Nillable = true;
				}

				// if the element is abstract, it needs to be resolved in another step
				//
				if (xse.IsAbstract)
				{
					return null;
				}

				// see if the element is prohibited (maxOccurs = 0)
				//
				if (xse.MaxOccurs < 1) 
				{
					// there's no point in following this chain
					return null;
				}
				
				// The Specified flags record whether the schema wrote the bound; otherwise the
				// schema object's default values are kept out of the node.
				if (xse.MinOccursString != null) 
				{
					e.MinOccursSpecified = true;
					e.MinOccurs = xse.MinOccurs;
				}

				if (xse.MaxOccursString != null) 
				{
					e.MaxOccursSpecified = true;
					e.MaxOccurs = xse.MaxOccurs;
				}

				// remember any default values that we find
				//
				if (xse.DefaultValue != null)
				{
					e.DefaultValue = xse.DefaultValue;
				}

				// remember any fixed values that we find
				//
				if (xse.FixedValue != null)
				{
					e.FixedValue = xse.FixedValue;
				}

				if (xse.Name == null)
				{
					e.Name = xse.RefName.Name;
				}
				else
				{
					e.Name = xse.Name;
				}

				// only non-root elements have parents
				//
				if (xElement != null)
				{
					xElement.Elements.Add(e);

					// define the path in XPath syntax
					if (xElement as NestedParticle != null)
					{
						e.XPath = ((NestedParticle)xElement).ClosestElementAncestorXPath + "/" + e.Name;
					}
					else
					{
						e.XPath = xElement.XPath + "/" + e.Name;
					}

					// A trailing "[]" marks a repeatable element, for example maxOccurs="3" gives
					// "/order/item[]".
					if (e.MaxOccurs > 1)
					{
						e.XPath += "[]";
					}

					e.Parent = xElement;

					TraceMsg(e.XPath, depth);
				}
				else
				{
					// root elements have only themselves as ancestors
					e.XPath = "/" + e.Name;

					if (e.MaxOccurs > 1)
					{
						e.XPath += "[]";
					}
				}

				TraceMsg("element: " + e.Name, depth);

				// determine the element's type and recurse, if necessary
				//
				if (xse.ElementType as System.Xml.Schema.XmlSchemaComplexType != null)
				{
					// it's a complex type
					//
					WalkElement(xse.ElementType, e, depth + 1);
				}
					// Even simple types are inlined into elements, so handle them too
				else if (xse.ElementType as System.Xml.Schema.XmlSchemaSimpleType != null)
				{
					WalkElement(xse.ElementType, e, depth + 1);
				}
					// if the element is derived from a builtin W3C type, that's the end of the line
				else if (xse.ElementType != null)
				{
					SimpleType	st = new SimpleType();

					// this can happen when somebody derives a type from one of the W3C built in types
					// treat the W3C built in type as the element's type then

					st.RootType = xse.ElementType.ToString().Replace("System.Xml.Schema.Datatype_", "");
					st.ResolveRestrictions();
					e.Type = st;
				}

				return e;
			}

			// if it's an attribute, track the data type that's inside
			//
			System.Xml.Schema.XmlSchemaAttribute	xa = xso as System.Xml.Schema.XmlSchemaAttribute;

			if (xa != null)
			{
				Attribute	a = new Attribute();
				_xAllElements.Add(a);

				a.SchemaObject = (System.Xml.Schema.XmlSchemaObject) xso;

				// a prohibited attribute has no type, and is left out like an element with maxOccurs = 0
				//
				if (xa.Use == System.Xml.Schema.XmlSchemaUse.Prohibited)
				{
					return null;
				}

				// remember any default values that we find
				//
				if (xa.DefaultValue != null)
				{
					a.DefaultValue = xa.DefaultValue;
				}

				// remember any fixed values that we find
				//
				if (xa.FixedValue != null)
				{
					a.FixedValue = xa.FixedValue;
				}

				// Use is copied only when the schema stated it, so a missing use stays distinct
				// from an explicit optional.
				if (xa.Use != System.Xml.Schema.XmlSchemaUse.None)
				{
					// remember the Use whenever it was given explicitly
					//
					a.UseSpecified = true;
					a.Use = xa.Use;

					if (xa.Use == System.Xml.Schema.XmlSchemaUse.Required)
					{
						a.Required = true;
					}
				}

				if (xa.Name == null)
				{
					a.Name = xa.RefName.Name;
				}
				else
				{
					a.Name = xa.Name;
				}

				TraceMsg("attribute: " + a.Name, depth);

				// resolve the attribute's datatype

				if (xa.AttributeType as System.Xml.Schema.XmlSchemaSimpleType != null)
				{
					WalkElement(xa.AttributeType, a, depth + 1);
				}
				else
				{
					SimpleType	st = new SimpleType();
					st.RootType = xa.AttributeType.ToString().Replace("System.Xml.Schema.Datatype_", "");
					st.ResolveRestrictions();
					a.Type = st;
				}

				return a;
			}

			if (xso as System.Xml.Schema.XmlSchemaAttributeGroup != null)
			{
				System.Xml.Schema.XmlSchemaAttributeGroup	xgroup = (System.Xml.Schema.XmlSchemaAttributeGroup) xso;
				TraceMsg("attribute group: " + xgroup.Name, depth);

				// add the attributes in order to the attribute group
				foreach (object xattr in xgroup.Attributes)
				{
					WalkElement(xattr, xElement, depth + 1);
				}
			}
			else if (xso as System.Xml.Schema.XmlSchemaSimpleType != null)
			{
				System.Xml.Schema.XmlSchemaSimpleType		xst = (System.Xml.Schema.XmlSchemaSimpleType)xso;
				// Simple types do not make their own node; the result is set as the Type of the
				// element passed in.
				xElement.Type = FollowSimpleTypeChain(xst, depth);

			}
			else if (xso as System.Xml.Schema.XmlSchemaComplexType != null)
			{
				System.Xml.Schema.XmlSchemaComplexType		xct = (System.Xml.Schema.XmlSchemaComplexType) xso;

				ComplexType	c = new ComplexType();
				xElement.Type = c;

				c.SchemaObject = xct;
				c.Name = xct.Name;

				if (xct.IsAbstract)
				{
					c.Abstract = true;
				}

				TraceMsg("complex type: " + xct.Name, depth);

				// walk the tree of complex types that are derived from other types, adding
				// all of the attributes to the type
				//
				System.Xml.Schema.XmlSchemaComplexType	xctBase = xct;	// never null
					
				bool			bParsedContentType = false;

				// recursively wander the schema the get the general type for 
				// the complex element (an automatic Excel converter is the only
				// known circumstance where this has been needed)
				//
				bool	bResolveContentType = true;

				while (xctBase != null)
				{
					TraceMsg("base: " + xctBase.Name, depth);
						
					System.Xml.Schema.XmlSchemaSimpleContent xSimpleContent;

					if ((xSimpleContent = xctBase.ContentModel as System.Xml.Schema.XmlSchemaSimpleContent) != null)
					{
						TraceMsg("simple content...", depth);
						// Simple content is read once from the most derived type; base levels only
						// add their attributes.
						if (!bParsedContentType)
						{
							// pull up the content in the simple content section -- this should only
							// be attributes!

							// if it's a SimpleType...
							SimpleType 							stsc = FollowComplexSimpleTypeChain(xct, depth);
							
							if (stsc != null)
							{
								// The simple value of the element is shown as a child node with
								// the same name and XPath, flagged IsSimpleContentOfParent.
								Element 	eType = new Element();
								eType.Type = stsc;
								eType.Name = xElement.Name;
								eType.XPath = xElement.XPath;
								xElement.Elements.Add(eType);
								eType.Parent = xElement;
								eType.IsSimpleContentOfParent = true;
							}
							
							bParsedContentType = true;
						}

						// process the top part of the simple type -- the attributes
						System.Xml.Schema.XmlSchemaSimpleContentExtension 	xSCext	= null;
						System.Xml.Schema.XmlSchemaSimpleContentRestriction	xSCrestrict = null;

						if ((xSCext = xSimpleContent.Content as System.Xml.Schema.XmlSchemaSimpleContentExtension) != null)
						{
							GetAttrs(xSCext.Attributes, xElement, depth);

							xctBase = xctBase.BaseSchemaType as System.Xml.Schema.XmlSchemaComplexType;
						}
						
						if ((xSCrestrict = xSimpleContent.Content as System.Xml.Schema.XmlSchemaSimpleContentRestriction) != null)
						{
							GetAttrs(xSCrestrict.Attributes, xElement, depth);

							xctBase = null;
						}
					}
					else
					{
						System.Xml.Schema.XmlSchemaComplexContent	xComplexContent;

						if ((xComplexContent = xctBase.ContentModel as System.Xml.Schema.XmlSchemaComplexContent) != null)
						{
							TraceMsg("complex content...", depth);

							System.Xml.Schema.XmlSchemaComplexContentExtension	xCC = null;
							System.Xml.Schema.XmlSchemaComplexContentRestriction	xCCrestrict = null;
							
							if ((xCC = xComplexContent.Content as System.Xml.Schema.XmlSchemaComplexContentExtension) != null)
							{
								GetAttrs(xCC.Attributes, xElement, depth);

								xctBase = xctBase.BaseSchemaType as System.Xml.Schema.XmlSchemaComplexType;
							}
							else if ((xCCrestrict = xComplexContent.Content as System.Xml.Schema.XmlSchemaComplexContentRestriction) != null)
							{
								GetAttrs(xCCrestrict.Attributes, xElement, depth);

								// A complex restriction restates the whole content, so its own
								// particle is walked and the merged content particle is skipped
								// below.
								WalkElement(xCCrestrict.Particle, xElement, depth + 1);
								bResolveContentType = false;
								xctBase = null;
							}
						}
						else
						{
		
							// there's no simple or complex content so this is the bottom of the iheritance chain

							// look into the attributes of the complex type
							GetAttrs(xctBase.Attributes, xElement, depth);

							xctBase = xctBase.BaseSchemaType as System.Xml.Schema.XmlSchemaComplexType;
						}
					}
				}

				// handle the recursive definition of complex elements
				//
				
				// go through each of the complex element's subcomponents....

				if (bResolveContentType)
				{
					WalkElement(xct.ContentTypeParticle, xElement, depth + 1);
				}
			}// else if xmlschemacomplextype
				// if it's just a sequence, choice or all group
				//
			else if (xso as System.Xml.Schema.XmlSchemaGroupBase != null)
			{
				NestedParticle	nested = null;
				
				if (xso as System.Xml.Schema.XmlSchemaSequence != null)
				{
					nested = new Sequence();

					System.Xml.Schema.XmlSchemaSequence 	asSeq = (System.Xml.Schema.XmlSchemaSequence) xso;

					// remember any minOccurs bounds
					if (asSeq.MinOccursString != "") 
					{
						nested.MinOccursSpecified = true;
						nested.MinOccurs = asSeq.MinOccurs;
					}
					
					// if there's a maxOccurs param, remember that too
					if (asSeq.MinOccursString != "") 
					{
						nested.MaxOccursSpecified = true;
						nested.MaxOccurs = asSeq.MaxOccurs;
					}
					
					TraceMsg("sequence", depth);
				}
					
				else if (xso as System.Xml.Schema.XmlSchemaAll != null)
				{
					nested = new All();

					System.Xml.Schema.XmlSchemaAll	asAll = (System.Xml.Schema.XmlSchemaAll) xso;

					// remember any minOccurs bounds
					if (asAll.MinOccursString != "") 
					{
						nested.MinOccursSpecified = true;
						nested.MinOccurs = asAll.MinOccurs;
					}
					
					// if there's a maxOccurs param, remember that too
					if (asAll.MaxOccursString != "") 
					{
						nested.MaxOccursSpecified = true;
						nested.MaxOccurs = asAll.MaxOccurs;
					}

					TraceMsg("all", depth);
				}
					// a choice is just a select list...
				else if (xso as System.Xml.Schema.XmlSchemaChoice != null)
				{
					nested = new Choice();

					System.Xml.Schema.XmlSchemaChoice 	asChoice = (System.Xml.Schema.XmlSchemaChoice) xso;

					// remember any minOccurs bounds
					if (asChoice.MinOccursString != "") 
					{
						nested.MinOccursSpecified = true;
						nested.MinOccurs = asChoice.MinOccurs;
					}
					
					// if there's a maxOccurs param, remember that too
					if (asChoice.MaxOccursString != "") 
					{
						nested.MaxOccursSpecified = true;
						nested.MaxOccurs = asChoice.MaxOccurs;
					}
					
					TraceMsg("choice", depth);
				}
				
				xElement.Elements.Add(nested);
				nested.Parent = xElement;

				// grab the closest element ancestors XPath
				nested.ClosestElementAncestorXPath = xElement as NestedParticle != null ? ((NestedParticle)xElement).ClosestElementAncestorXPath : xElement.XPath;

				// loop through all of the children of the sequence
				//

				foreach (object xitem in ((System.Xml.Schema.XmlSchemaGroupBase)  xso).Items)
				{
					WalkElement(xitem, nested, depth + 1);
				}
			}
			
			// types and groups are attached to xElement, so there is nothing to return
			return null;

		}

		private void DiscoverAttributeGroups()
		{
			// walk the entire schema looking for attribute groups
			//
			foreach (object xso in _xSchema.Items)
			{
				if (xso as System.Xml.Schema.XmlSchemaAttributeGroup != null)
				{
					System.Xml.Schema.XmlSchemaAttributeGroup xAttrGroup = (System.Xml.Schema.XmlSchemaAttributeGroup) xso;
					ArrayList attributes = new ArrayList();
					foreach (object xAttr in xAttrGroup.Attributes)
					{
						System.Xml.Schema.XmlSchemaAttribute xAttribute = (System.Xml.Schema.XmlSchemaAttribute) xAttr;

						// Group attributes are walked with no parent only so their schema objects
						// can be reused later by GetAttrs.
						Attribute a = (Attribute) WalkElement(xAttribute, null, 0);

						// store each attribute in order to the grouped attribute; a prohibited one
						// walks to null and is left out
						if (a != null)
						{
							attributes.Add(a);
						}
					}

					// save the collection of attributes connected with the name of the group
					_xAttributeGroups.Add(xAttrGroup.Name, attributes);
				}
			}
		}

		private void DiscoverStandaloneSimpleTypes()
		{
			// walk the entire schema looking for simple types
			//
			foreach (object xso in _xSchema.Items)
			{
				if (xso as System.Xml.Schema.XmlSchemaSimpleType != null)
				{
					Element	e = new Element();

					WalkElement(xso, e, 0);
				}
				else if  (xso as System.Xml.Schema.XmlSchemaComplexType != null)
				{
					System.Xml.Schema.XmlSchemaComplexType	xct = (System.Xml.Schema.XmlSchemaComplexType) xso;
					
					if (xct.ContentModel as System.Xml.Schema.XmlSchemaSimpleContent != null)
					{
						// it's a complex type with simple content -- special handling needed
						_xComplexSimpleTypes.Add(xct.Name, xct);
					}
				} // end else if complextype
			}
		}

		// One of the problems with the .NET schema parser is that
		// it doesn't really implement the following element or attribute
		// definition:

		//<xs:complexType name="Shape" abstract="true"/>
		//<xs:complexType name="Ellipse">
		//  <xs:complexContent>
		//    <xs:extension base="Shape">
		//	    <xs:attribute name="radius" type="xs:positiveInteger" use="required"/>
		//    </xs:extension>
		//  </xs:complexContent>
		//</xs:complexType>

		// In particular, the "radius" attribute won't show up here because 
		// xs:extension does not cause the reader to follow the Ellipse side
		// of the inheritance chain at all.  In order to recognize that type 
		// derivation does in fact need to be supported, we walk the schema
		// one more time, this time looking for complex types whose own base 
		// is named as an abstract type.  Then we'll insert a "Choice" 
		// group in place within the actual type.  The choice list contains
		// the concrete type as a choice -- the abstract base re-directs to
		// the concrete type for a full XML representation.

		private Element HandleDerivedTypes(Element xRootElement)
		{
			TraceMsg("--- Handling derived types... ---", 0);

			// The list grows while it is walked, so nodes added here are visited in the same pass;
			// a count-based loop is needed because a foreach would throw on the change.
			for (int i = 0; i < _xAllElements.Count; i++)
			{
				Element e = (Element) _xAllElements[i];

				if (e.Type as ComplexType != null && ((ComplexType) e.Type).Name != null)
				{
					ComplexType cstype = (ComplexType) e.Type;
				
					if (cstype.Name != null)
					{
						// first, we create all of the choices for the derived types and put them in the choice type
						// then, we replace the "parent" element with the choice element

						Choice	testChoice = new Choice();
					
						//special hack for excel-derived types -- don't show choices for these types!
						testChoice.ArtificialChoice = true;

						foreach (object xso in _xSchema.Items)
						{
							if (xso as System.Xml.Schema.XmlSchemaComplexType != null)
							{
								System.Xml.Schema.XmlSchemaComplexType	xct = (System.Xml.Schema.XmlSchemaComplexType) xso;

								System.Xml.Schema.XmlSchemaComplexType	basetype = xct.BaseSchemaType as System.Xml.Schema.XmlSchemaComplexType;

								// Derivation is matched by base type name only, so any complex
								// type whose direct base has this name becomes a choice.
								if (basetype != null && basetype.Name == cstype.Name)
								{
									// lots of work required to handle derived types... if it has an abstract base...

									if (xct.IsAbstract == false)
									{
										Element newType = new Element();

										newType.Name = e.Name;
										newType.Parent = testChoice;
										newType.XPath = e.XPath;

										WalkElement(xct, newType, 0);

										testChoice.Choices.Add(newType);

										// preserve any optional restrictions on the element!
										if (e.MaxOccursSpecified)
										{
											testChoice.MaxOccursSpecified = true;
											testChoice.MaxOccurs = e.MaxOccurs;
										}
										if (e.MinOccursSpecified)
										{
											testChoice.MinOccursSpecified = true;
											testChoice.MinOccurs = e.MinOccurs;
										}


										_xAllElements.Add(newType);
										_xAllElements.Add(testChoice);
									}
								}
							}
						}

						// now, we add the actual element as a choice, and replace the actual element with the choice
						// element in the parent
						//
						if (testChoice.Choices.Count > 0)
						{
							// An abstract base cannot appear in a document, so only a concrete
							// base type is offered alongside its derived types.
							if (cstype.Abstract == false)
							{
								testChoice.Choices.Add(e);

								// preserve any optional restrictions on the element!
								if (e.MaxOccursSpecified)
								{
									testChoice.MaxOccursSpecified = true;
									testChoice.MaxOccurs = e.MaxOccurs;
								}

								if (e.MinOccursSpecified)
								{
									testChoice.MinOccursSpecified = true;
									testChoice.MinOccurs = e.MinOccurs;
								}
							}

							testChoice.Parent = e.Parent;
							testChoice.Name = e.Name;

							// The root has no parent to swap into, so the root reference itself is
							// replaced by the choice.
							if (e == xRootElement)
							{
								xRootElement = testChoice;
							}
							else
							{
								// do the replacement here.
								e.Parent.Elements[e.Parent.Elements.IndexOf(e)] = testChoice;

								e.Parent = testChoice;
							}
						}
					}
				}
				else if (e.Type as SimpleType != null)
				{
					SimpleType			stype = (SimpleType) e.Type;
					if (stype.Name != null)
					{
						// first, we create all of the choices for the derived types and put them in the choice type
						// then, we replace the "parent" element with the choice element

						Choice	testChoice = new Choice();

						//special hack for excel-derived types -- don't show choices for these types!
						testChoice.ArtificialChoice = true;

						foreach (object xso in _xSchema.Items)
						{
							if (xso as System.Xml.Schema.XmlSchemaSimpleType != null)
							{
								System.Xml.Schema.XmlSchemaSimpleType	xsit = (System.Xml.Schema.XmlSchemaSimpleType) xso;

								System.Xml.Schema.XmlSchemaSimpleType	basetype = xsit.BaseSchemaType as System.Xml.Schema.XmlSchemaSimpleType;

								if (basetype != null && basetype.Name == stype.Name)
								{
									Element newType = new Element();

									newType.Name = e.Name;
									newType.Parent = testChoice;
									newType.XPath = e.XPath;

									WalkElement(xsit, newType, 0);

									testChoice.Choices.Add(newType);

									// preserve any optional restrictions on the element!
									if (e.MaxOccursSpecified)
									{
										testChoice.MaxOccursSpecified = true;
										testChoice.MaxOccurs = e.MaxOccurs;
									}
									if (e.MinOccursSpecified)
									{
										testChoice.MinOccursSpecified = true;
										testChoice.MinOccurs = e.MinOccurs;
									}

									_xAllElements.Add(newType);
									_xAllElements.Add(testChoice);
								}
							}
						}

						// now, we add the actual element as a choice, and replace the actual element with the choice
						// element in the parent
						//
						if (testChoice.Choices.Count > 0)
						{
							// Unlike the complex case, simple base types are always kept as an
							// option, since there is no abstract check here.
							testChoice.Choices.Add(e);

							// preserve any optional restrictions on the element!
							if (e.MaxOccursSpecified)
							{
								testChoice.MaxOccursSpecified = true;
								testChoice.MaxOccurs = e.MaxOccurs;
							}

							if (e.MinOccursSpecified)
							{
								testChoice.MinOccursSpecified = true;
								testChoice.MinOccurs = e.MinOccurs;
							}

							testChoice.Parent = e.Parent;
							testChoice.Name = e.Name;

							// the root has no parent, as in the complex case above
							if (e == xRootElement)
							{
								xRootElement = testChoice;
							}
							else
							{
								// do the replacement here.
								e.Parent.Elements[e.Parent.Elements.IndexOf(e)] = testChoice;

								e.Parent = testChoice;
							}
						}
					}
				} // end else if simpletype
			}

			return xRootElement;
		}

		// there is a special case in excel-generated schemas where there are 
		// nested choices.  This function removes the bottom-most subchoices in the chain so 
		// that the XML layout matches what was in the authoritative schema.

		private void UndoNestedChoices()
		{
			// for each element
			//
			
			for (int i = 0; i < _xAllElements.Count; i++)
			{
				Element xe = (Element) _xAllElements[i];


				if (xe as Choice!= null)
				{
					Choice xc = (Choice) xe;
		
					if (xc.ArtificialChoice)
					{
						for (int j = 0; j < xc.Choices.Count; j++)
						{
							Element xSubChoice = (Element) xc.Choices[j];

							if (xSubChoice as Choice != null)
							{
								Choice xSubChoiceAsChoice = (Choice) xSubChoice;

								// The sub-choice's children are moved up into this choice, making
								// the nesting one level flatter.
								xc.Choices.Remove(xSubChoiceAsChoice);


								// now copy all of the grandchildren choices to our own choice list
								for (int k = 0; k < xSubChoiceAsChoice.Choices.Count; k++)
								{
									xc.Choices.Add(xSubChoiceAsChoice.Choices[k]);
									((Element) xSubChoiceAsChoice.Choices[k]).Parent = xc;
								}

								_xAllElements.Remove(xSubChoiceAsChoice);

								// recalculate the loop to redo children
								i = 0;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes one copy of the element per union member, each typed with the element's
		/// restriction chain ending in that member.
		/// </summary>
		Choice UnionToChoice(Element el)
		{
			// we have to make a deep copy of the element so that we can fan out the different types into the union

			Choice	c = new Choice();
			bool	unionComplete = false;

			int i = 0;

			c.Parent = el.Parent;
			c.Name = el.Name;
			c.ActuallyAUnion = true;

			// Each pass builds one choice; i picks the union member, so n members give n copies,
			// for example 3 members give choices 0, 1 and 2.
			while (unionComplete == false)
			{
				if (el.MinOccursSpecified)
				{
					c.MinOccursSpecified = true;
					c.MinOccurs = el.MinOccurs;
				}

				if (el.MaxOccursSpecified)
				{
					c.MaxOccursSpecified = true;
					c.MaxOccurs = el.MaxOccurs;
				}

				Element cel;

				if (el as Attribute != null)
				{
					cel = new Attribute();
					((Attribute) cel).Use = ((Attribute) el).Use;
					((Attribute) cel).UseSpecified = ((Attribute) el).UseSpecified;
					((Attribute) cel).Required = ((Attribute) el).Required;
				}
				else
				{
					cel = new Element();
				}
				cel.DefaultValue = el.DefaultValue;
				cel.FixedValue = el.FixedValue;
				cel.MaxOccurs = el.MaxOccurs;
				cel.MaxOccursSpecified = el.MaxOccursSpecified;
				cel.MinOccurs = el.MinOccurs;
				cel.MinOccursSpecified = el.MinOccursSpecified;
				cel.Name = el.Name;
				cel.XPath = el.XPath;
				cel.SchemaObject = el.SchemaObject;
					
				c.Choices.Add(cel);

				SimpleType	last = null;
				SimpleType	w = (SimpleType) el.Type;

				bool		walking = true;

				// walk the union choices, grab one at a time
				//

				while (walking)
				{
					if (w as Union != null)
					{
						Union	u = (Union) w;

						// we're at the end of this iteration, when we reach the union...
						if (last == null)
						{
							last = (SimpleType) u.UnionChoices[i];
							cel.Type = last;
						}
						else
						{
							last.BaseType = (SimpleType) u.UnionChoices[i];
							// resolving the copy's type resolves the chain beneath it
							((SimpleType) cel.Type).ResolveRestrictions();
						}

						walking = false;
						i++;

						// if we've reached the last case in the union, then we're done
						if (i == u.UnionChoices.Count)
						{
							unionComplete = true;
						}
					}
					else
					{
						// else just link a new simple type to the end of the chain
						//
						if (last == null)
						{
							last = new SimpleType();
							cel.Type = last;
						}
						else
						{
							SimpleType	newSimple = new SimpleType();
							last.BaseType = newSimple;
							last = newSimple;
						}

						last.Name = w.Name;
						// Facets are shared with the original type, not copied, so each copy keeps
						// the restrictions found above the union in the chain.
						last.Facets = w.Facets;

						w = w.BaseType;
					}
				}
			} // end while

			return c;
		}

		private void HandleUnions()
		{
			// Replacing an entry changes the child lists, not _xAllElements, so the foreach
			// over the tracked list stays valid.
			foreach (Element el in _xAllElements)
			{
				// Elements without a parent, including the root, are not replaced by a choice.
				if (el.Type as SimpleType != null && ((SimpleType) el.Type).ContainsUnion() == true && el.Parent != null)
				{
					Choice	c = UnionToChoice(el);

					c.Parent = el.Parent;

					el.Parent.Elements[el.Parent.Elements.IndexOf(el)] = c;
				}
			}
		}

		// This is the one that actually calls the parser with the name of the root element
		//
		public Element ParseSchema(string strRootName)
		{
			if (_bFailedParse)
			{
				return null;
			}

			Element		xRootElement = null;

			TraceMsg("--- START NEW TRACE ---", 0);
			
			// Attribute groups are collected before any element is walked, because GetAttrs looks
			// up group references by name in _xAttributeGroups.
			// A call that found no root left its groups there, so they are dropped first.
			_xAttributeGroups.Clear();
			DiscoverAttributeGroups();

			// Clearing here drops the Attribute nodes that DiscoverAttributeGroups just tracked,
			// so only nodes under the chosen root take part in the later passes.
			_xAllElements.Clear();

			// find the root node
			//
			foreach (object xchildelement in _xSchema.Items)
			{
				System.Xml.Schema.XmlSchemaElement	xse = xchildelement as System.Xml.Schema.XmlSchemaElement;

				if (xse != null)
				{
					// If several top-level elements share the name, the last one in schema order
					// wins.
					if (xse.Name == strRootName)
					{
						xRootElement = new Element();
						_xAllElements.Add(xRootElement);
						xRootElement.Name = xse.Name;
						xRootElement.SchemaObject = xse;
					}
				}
			}

			if (xRootElement == null)
			{
				return null;
			}

			// Named simple types and simple-content complex types are cached before the root walk,
			// so later references resolve through the tables rather than being rebuilt.
			DiscoverStandaloneSimpleTypes();

			// The root is rebuilt from its schema object here, so the placeholder built in the
			// search loop is dropped; only its SchemaObject is carried over.
			xRootElement = WalkElement(xRootElement.SchemaObject, null, 0);

			// Derived types must be expanded before nested choices are flattened, because
			// UndoNestedChoices only looks at choices marked ArtificialChoice, which
			// HandleDerivedTypes creates.
			xRootElement = HandleDerivedTypes(xRootElement);

			UndoNestedChoices();

			// Unions are handled last, after the derived-type replacements, so the parents they
			// detach from are the final ones in the tree.
			HandleUnions();

			// Parent and schema links are cut on every tracked node so the returned tree holds no
			// back references into the schema object model.
			foreach (Element xel in _xAllElements)
			{
				xel.SchemaObject = null;
				xel.Parent = null;
			}

			// The lookup tables are cleared so a later ParseSchema call on the same parser starts
			// from empty caches.
			_xAllElements.Clear();
			_xSimpleTypes.Clear();
			_xComplexSimpleTypes.Clear();
			_xAttributeGroups.Clear();
			_xElementGroups.Clear();

			return xRootElement;
		}

		public ArrayList RetrieveRootElementNames()
		{
			ArrayList ary = new ArrayList();

			// A schema that failed to parse gives an empty list rather than null.
			if (_bFailedParse)
			{
				// return the empty list, since we failed to parse
				return ary;
			}

			foreach (object xchildelement in _xSchema.Items)
			{
				System.Xml.Schema.XmlSchemaElement	xse = xchildelement as System.Xml.Schema.XmlSchemaElement;

				if (xse != null)
				{
					// Only top-level element declarations are listed, in schema order.
					ary.Add(xse.Name);
				}
			}

			return ary;
		}
	}
}
