/*
 * Checks that a complex type's attributes become Attribute children of the element, with XPaths of
 * the form /box/@name. That includes one brought in by ref and one brought in by attributeGroup
 * ref. Their use setting decides MinOccurs.
 */
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 4: attributes
	public class AttributeTests
	{
		[Fact]
		public void AttributesFollowTheirUse()
		{
			Element xBox = Schemas.Parse(
				"<xs:attribute name=\"g\" type=\"xs:int\"/>" +
				"<xs:attributeGroup name=\"AG\"><xs:attribute name=\"p\" type=\"xs:string\"/><xs:attribute name=\"q\" type=\"xs:string\" use=\"prohibited\"/></xs:attributeGroup>" +
				"<xs:element name=\"box\"><xs:complexType>" +
				"<xs:attribute name=\"a\" type=\"xs:string\" use=\"required\"/>" +
				"<xs:attribute name=\"b\" type=\"xs:string\" use=\"optional\"/>" +
				"<xs:attribute name=\"c\" type=\"xs:string\"/>" +
				"<xs:attribute name=\"d\" type=\"xs:string\" use=\"prohibited\"/>" +
				"<xs:attribute ref=\"g\"/>" +
				"<xs:attributeGroup ref=\"AG\"/>" +
				"</xs:complexType></xs:element>",
				"box");

			// Five children, in schema order: a, b, c, the referenced g, then p from the group.
			// The prohibited d and q are left out.
			Assert.Equal(5, xBox.Elements.Count);
			Attribute xA = (Attribute) Schemas.Child(xBox, 0);
			Attribute xB = (Attribute) Schemas.Child(xBox, 1);
			Attribute xC = (Attribute) Schemas.Child(xBox, 2);
			Assert.Equal("/box/@a", xA.XPath);
			Assert.True(xA.Required);
			Assert.Equal(1m, xA.MinOccurs);
			Assert.True(xB.UseSpecified);
			Assert.Equal(System.Xml.Schema.XmlSchemaUse.Optional, xB.Use);
			// Optional use and unspecified use both give MinOccurs 0. Only required gives 1.
			Assert.Equal(0m, xB.MinOccurs);
			Assert.False(xC.UseSpecified);
			Assert.Equal(0m, xC.MinOccurs);
			Assert.Equal(1m, xC.MaxOccurs);
			Assert.Equal("/box/@g", Schemas.Child(xBox, 3).XPath);
			Assert.Equal("/box/@p", Schemas.Child(xBox, 4).XPath);
		}
	}
}
