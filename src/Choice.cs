using System;
using System.Collections;

namespace TalroVel.MiForms.Schema
{
	/// <summary>
	/// This class contains all the information about a choice in a schema
	/// </summary>
	[Serializable]
	public class Choice : NestedParticle
	{
		private bool _bArtificialChoice = false;
		private bool _bActuallyAUnion = false;

		/// <summary>
		/// The u.i. readable name of this choice.  Some choices are artificially created, so they don't have normal ids.
		/// </summary>
		public override string ID
		{
			get
			{
				// The generated ID is used only while Name falls back to the literal "<choice>".
				// An artificial choice or a union with children already takes its name from the
				// first child.
				if (Name == "<choice>" && Elements.Count > 0)
				{
					string id = "";
					foreach(Element element in Elements)
					{
						// Names are joined with no separator, so different sets of children can
						// produce the same ID.
						id += element.Name;
					}
					return id;
				}
				else
				{
					return base.ID;
				}
			}
		}


		/// <summary>
		/// Whether or not this choice was artificially created
		/// </summary>
		public bool ArtificialChoice
		{
			get
			{
				return _bArtificialChoice;
			}
			set
			{
				_bArtificialChoice = value;
			}
		}


		/// <summary>
		/// Whether or not this is actually a union
		/// </summary>
		public bool ActuallyAUnion
		{
			get
			{
				return _bActuallyAUnion;
			}
			set
			{
				_bActuallyAUnion = value;
			}
		}


        /// <summary>
        /// The choices that make up this choice, or the unioned elements
        /// </summary>
		public ArrayList Choices
		{
			get
			{
				// This is the same list as Elements, so changes made through either property show
				// up in both.
				return Elements;
			}
			set
			{
				Elements = value;
			}
		}

		/// <summary>
		/// The name of this choice as it shows up in the xoml file.  The name of the first element if the choice is an artificial container
		/// for a bunch of elements or a union, &lt;union&gt; for an empty union, otherwise &lt;choice&gt;
		/// </summary>
		public override string Name
		{
			get
			{
				// The Name setter stores a value, but this getter never reads it, so a choice can
				// only be named "<choice>", "<union>" or the name of its first child.
				if (ActuallyAUnion || ArtificialChoice)
				{
					if (Choices.Count > 0)
					{
						Element element = (Element)Choices[0];
						return element.Name;
					}
					else if (ActuallyAUnion)
						return "<union>";
				}
				return "<choice>";
			}
			set
			{
				base.Name = value;
			}
		}
	}
}
