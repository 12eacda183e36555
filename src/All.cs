/*
 * Builds an all-group's ID by joining its child element names in order, so children A and B give
 * "AB".
 */
namespace TalroVel.MiForms.Schema
{
	public class All : NestedParticle
	{
		public override string ID 
		{
			get 
			{
				if (Elements.Count > 0)
				{
					string id = "";
					foreach (Element element in Elements)
					{
						id += element.Name;
					}
					return id;
				}
				else
				{
					// With no children, falls back to the inherited ID, which is Name.
					return base.ID;
				}
			}
		}
	}
}
