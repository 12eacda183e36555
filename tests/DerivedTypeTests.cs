/*
 * Checks that an element whose type has derived types is replaced by a Choice with one Element per
 * concrete type, while an element whose type has none stays a plain Element. The shared schema
 * gives Shape an extension (Circle), an abstract extension (Blob) and a restriction (Dot). It also
 * has an abstract Thing with one extension and a simple Size with one restriction, so each
 * assertion reads a different case.
 */
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 7: derived types become an artificial choice in the element's place
	public class DerivedTypeTests
	{
		const string Shapes =
			"<xs:complexType name=\"Shape\"><xs:sequence><xs:element name=\"label\" type=\"xs:string\"/></xs:sequence><xs:attribute name=\"id\" type=\"xs:string\"/></xs:complexType>" +
			"<xs:complexType name=\"Circle\"><xs:complexContent><xs:extension base=\"Shape\"><xs:attribute name=\"r\" type=\"xs:int\"/></xs:extension></xs:complexContent></xs:complexType>" +
			"<xs:complexType name=\"Blob\" abstract=\"true\"><xs:complexContent><xs:extension base=\"Shape\"/></xs:complexContent></xs:complexType>" +
			"<xs:complexType name=\"Dot\"><xs:complexContent><xs:restriction base=\"Shape\"><xs:sequence><xs:element name=\"label\" type=\"xs:string\" fixed=\".\"/></xs:sequence></xs:restriction></xs:complexContent></xs:complexType>" +
			"<xs:complexType name=\"Thing\" abstract=\"true\"/>" +
			"<xs:complexType name=\"Rock\"><xs:complexContent><xs:extension base=\"Thing\"/></xs:complexContent></xs:complexType>" +
			"<xs:simpleType name=\"Size\"><xs:restriction base=\"xs:int\"/></xs:simpleType>" +
			"<xs:simpleType name=\"SmallSize\"><xs:restriction base=\"Size\"><xs:maxInclusive value=\"9\"/></xs:restriction></xs:simpleType>" +
			"<xs:element name=\"size\" type=\"Size\"/>" +
			"<xs:element name=\"box\"><xs:complexType><xs:sequence>" +
			"<xs:element name=\"ext\" type=\"Circle\"/><xs:element name=\"base\" type=\"Shape\" minOccurs=\"0\"/><xs:element name=\"thing\" type=\"Thing\"/>" +
			"<xs:element name=\"n\" type=\"Size\"/><xs:element name=\"q\" type=\"xs:string\"/>" +
			"</xs:sequence></xs:complexType></xs:element>";

		[Fact]
		public void DerivedTypesBecomeChoiceInTheElementsPlace()
		{
			Element xSequence = Schemas.Child(Schemas.Parse(Shapes, "box"), 0);

			// The replaced elements still add their own names to the ID, so it reads as if nothing
			// had been replaced.
			Assert.Equal("extbasethingnq", xSequence.ID);
			// Circle has no derived types, so ext stays an Element; its own attribute r comes
			// before id, which is inherited from Shape.
			Assert.Equal("/box/ext/@r", Schemas.Child(xSequence, 0, 0).XPath);
			Assert.Equal("/box/ext/@id", Schemas.Child(xSequence, 0, 1).XPath);

			Choice xBase = (Choice) Schemas.Child(xSequence, 1);
			Assert.True(xBase.ArtificialChoice);
			// Three choices: Circle, Dot and Shape itself. The abstract Blob is left out, and
			// base's minOccurs moves onto the choice.
			Assert.Equal(3, xBase.Choices.Count);
			Assert.True(xBase.MinOccursSpecified);
			Assert.Equal(0m, xBase.MinOccurs);
			Element xCircle = Schemas.Child(xBase, 0);
			Assert.Equal("/box/base", xCircle.XPath);
			Assert.Equal("Circle", xCircle.Type.Name);
			// Under the Dot choice, the restricted label keeps its fixed value.
			Assert.Equal(".", Schemas.Child(xBase, 1, 0, 0).FixedValue);
			Assert.Equal("Shape", Schemas.Child(xBase, 2).Type.Name);

			Choice xThing = (Choice) Schemas.Child(xSequence, 2);
			// The abstract Thing offers no choice of its own, so Rock is the only one.
			Assert.Equal("Rock", ((Element) Assert.Single(xThing.Choices)).Type.Name);

			Choice xSize = (Choice) Schemas.Child(xSequence, 3);
			// The derived simple type comes before its base.
			Assert.Equal("SmallSize", ((Element) xSize.Choices[0]).Type.Name);
			Assert.Equal("Size", ((Element) xSize.Choices[1]).Type.Name);
		}

		[Fact]
		public void RootWithDerivedSimpleTypesBecomesChoice()
		{
			Choice xRoot = (Choice) Schemas.Parse(Shapes, "size");

			// A root is replaced the same way, and the Choice takes the element's name.
			Assert.Equal("size", xRoot.Name);
			Assert.Equal("SmallSize", ((Element) xRoot.Choices[0]).Type.Name);
			Assert.Equal("/size", ((Element) xRoot.Choices[1]).XPath);
		}
	}
}
