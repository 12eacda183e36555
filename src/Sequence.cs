using System;

namespace TalroVel.MiForms.Schema
{
	[Serializable]
	public class Sequence : NestedParticle
	{
		public Sequence()
		{
		}

		public override string ID
		{
			get
			{
				// Array factory should override ID - otherwise, do default string id
				if (Elements.Count > 0)
				{
					string id = "";
					foreach (Element e in Elements)
					{
						id += e.Name;
					}
					return id;
				}
				return base.ID;
			}
		}
	}
}
