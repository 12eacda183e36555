/*
 * Extends an element with a settable XPath of its closest element ancestor, which stays null until
 * assigned.
 */
using System.Xml.Schema;

namespace TalroVel.MiForms.Schema
{
	public class NestedParticle : Element
	{
		private string _xClosestElementAncestorXPath = null;

		public string ClosestElementAncestorXPath
		{
			get
			{
				return _xClosestElementAncestorXPath;
			}
			set
			{
				_xClosestElementAncestorXPath = value;
			}
		}
	}
}
