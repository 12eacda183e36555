/*
 * Checks that an element or attribute whose type is a union is replaced by a Choice flagged
 * ActuallyAUnion, holding one copy of the element per member type. Facets of restrictions built on
 * the union are applied to each copy's type, alongside that member type's own range.
 */
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 8: unions become a choice of one copy per member type
	public class UnionTests
	{
		[Fact]
		public void UnionBecomesChoiceOfMemberCopiesInTheElementsPlace()
		{
			Element xBox = Schemas.Parse(
				"<xs:simpleType name=\"Size\"><xs:restriction base=\"xs:int\"/></xs:simpleType>" +
				"<xs:simpleType name=\"U\"><xs:union memberTypes=\"Size xs:date\"/></xs:simpleType>" +
				"<xs:simpleType name=\"RU\"><xs:restriction base=\"U\"><xs:pattern value=\"[0-9-]+\"/></xs:restriction></xs:simpleType>" +
				"<xs:simpleType name=\"RRU\"><xs:restriction base=\"RU\"><xs:pattern value=\"[0-9]+\"/></xs:restriction></xs:simpleType>" +
				"<xs:element name=\"box\"><xs:complexType><xs:sequence>" +
				"<xs:element name=\"u\" type=\"U\" maxOccurs=\"2\" default=\"7\"/><xs:element name=\"rru\" type=\"RRU\"/><xs:element name=\"last\" type=\"xs:string\"/>" +
				"</xs:sequence><xs:attribute name=\"ua\" type=\"U\" use=\"required\"/></xs:complexType></xs:element>",
				"box");

			// Child 0 holds the attribute ua, so the sequence is child 1.
			Element xSequence = Schemas.Child(xBox, 1);
			Assert.Equal("urrulast", xSequence.ID);

			Choice xRru = (Choice) Schemas.Child(xSequence, 1);
			// RRU restricts RU, which restricts U, so the union is reached through two restriction
			// levels.
			Assert.True(xRru.ActuallyAUnion);
			Assert.Equal(2, xRru.Choices.Count);
			Element xFirst = Schemas.Child(xRru, 0);
			Assert.Equal("/box/rru", xFirst.XPath);
			SimpleType xType = (SimpleType) xFirst.Type;
			Assert.Equal("decimal", xType.RootType);
			Assert.True(xType.Discrete);
			Assert.Equal("-2147483648", xType.MinInclusive);
			// The Size copy gets int's discrete range, plus the patterns from RU and RRU in that
			// order.
			Assert.Equal(new object[] { "[0-9-]+", "[0-9]+" }, xType.Patterns.ToArray());
			Assert.Equal("date", ((SimpleType) Schemas.Child(xRru, 1).Type).RootType);

			// u's type has derived types, so each copy of the artificial choice is a union in turn
			Choice xU = (Choice) Schemas.Child(xSequence, 0);
			foreach (Choice xCopies in xU.Choices)
			{
				Assert.True(xCopies.ActuallyAUnion);
			}
			Element xUCopy = Schemas.Child(xU, 0, 0);
			// Each copy keeps the element's occurrence limits and default, and maxOccurs 2 gives
			// the XPath its [] mark.
			Assert.Equal("/box/u[]", xUCopy.XPath);
			Assert.Equal(2m, xUCopy.MaxOccurs);
			Assert.Equal("7", xUCopy.DefaultValue);

			// As with u, the attribute copy lies two choice levels below box.
			Attribute xUa = (Attribute) Schemas.Child(xBox, 0, 0, 0);
			Assert.Equal("/box/@ua", xUa.XPath);
			Assert.True(xUa.UseSpecified);
			Assert.True(xUa.Required);
			Assert.Equal(1m, xUa.MinOccurs);
		}
	}
}
