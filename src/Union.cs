/*
 * Marks a simple type as a union and holds its member choices; ResolveRestrictions skips it and
 * ContainsUnion detects it.
 */
using System;
using System.Collections;
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	[Serializable]
	public class Union : SimpleType
	{
		public Union()
		{
		}

		private ArrayList _xUnionChoices = new ArrayList();
		public ArrayList UnionChoices
		{
			get
			{
				return _xUnionChoices;
			}
			set
			{
				_xUnionChoices = value;
			}
		}
	}
}
