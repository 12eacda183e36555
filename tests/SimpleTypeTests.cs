/*
 * Tests SimpleType.ResolveRestrictions, which folds the facets of a type and its BaseType chain
 * into flat properties. It is exercised both through whole schemas and on hand-built SimpleType
 * objects. The last schema test checks how a complex type with simple content becomes a child
 * element beside its attributes.
 */
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 5: simple types and their restrictions; job 6: complex types with simple content
	public class SimpleTypeTests
	{
		[Fact]
		public void ResolvesRestrictionsAlongTheBaseChain()
		{
			Element xBox = Schemas.Parse(
				"<xs:simpleType name=\"Code\"><xs:restriction base=\"xs:string\"><xs:enumeration value=\"a\"/><xs:enumeration value=\"b\"/><xs:enumeration value=\"c\"/><xs:pattern value=\"[a-c]\"/><xs:maxLength value=\"1\"/></xs:restriction></xs:simpleType>" +
				"<xs:simpleType name=\"ShortCode\"><xs:restriction base=\"Code\"><xs:enumeration value=\"a\"/><xs:enumeration value=\"b\"/><xs:pattern value=\"a\"/><xs:pattern value=\"b\"/><xs:whiteSpace value=\"collapse\"/></xs:restriction></xs:simpleType>" +
				"<xs:simpleType name=\"Count\"><xs:restriction base=\"xs:unsignedShort\"><xs:maxExclusive value=\"100\"/><xs:totalDigits value=\"2\"/></xs:restriction></xs:simpleType>" +
				"<xs:simpleType name=\"SmallCount\"><xs:restriction base=\"Count\"><xs:minInclusive value=\"1\"/></xs:restriction></xs:simpleType>" +
				"<xs:simpleType name=\"Codes\"><xs:list itemType=\"Code\"/></xs:simpleType>" +
				"<xs:element name=\"box\"><xs:complexType><xs:sequence><xs:element name=\"code\" type=\"ShortCode\"/><xs:element name=\"count\" type=\"SmallCount\"/><xs:element name=\"codes\" type=\"Codes\"/></xs:sequence></xs:complexType></xs:element>",
				"box");

			SimpleType xCode = (SimpleType) Schemas.Child(xBox, 0, 0).Type;
			Assert.Equal("ShortCode", xCode.Name);
			Assert.Equal("string", xCode.RootType);
			// Enumerations replace the base's options rather than add to them: ShortCode keeps a
			// and b, while its BaseType still lists a, b and c.
			Assert.Equal(new object[] { "a", "b" }, xCode.Options.ToArray());
			// Patterns from each level stay as separate entries. Several patterns on one level are
			// joined as alternatives, so a and b become (a)|(b).
			Assert.Equal(new object[] { "[a-c]", "(a)|(b)" }, xCode.Patterns.ToArray());
			// ShortCode sets no maxLength, so it inherits 1 from Code.
			Assert.Equal(1, xCode.MaxLength);
			Assert.True(xCode.WhitespaceSpecified);
			Assert.Equal(new object[] { "a", "b", "c" }, xCode.BaseType.Options.ToArray());

			SimpleType xCount = (SimpleType) Schemas.Child(xBox, 0, 1).Type;
			// SmallCount resolves to a discrete decimal. The range of unsignedShort supplies
			// MaxInclusive 65535, and Count's maxExclusive 100 is kept separately. SmallCount's
			// minInclusive 1 replaces the unsignedShort minimum of 0.
			Assert.Equal("decimal", xCount.RootType);
			Assert.True(xCount.Discrete);
			Assert.Equal("1", xCount.MinInclusive);
			Assert.Equal("65535", xCount.MaxInclusive);
			Assert.Equal("100", xCount.MaxExclusive);
			Assert.Equal(2, xCount.TotalDigits);
			// FractionDigits 0 comes from the integer root type; no facet in the schema sets it.
			Assert.Equal(0, xCount.FractionDigits);

			SimpleType xCodes = (SimpleType) Schemas.Child(xBox, 0, 2).Type;
			// A list type holds its item type as BaseType.
			Assert.True(xCodes.IsList);
			Assert.Equal("Code", xCodes.BaseType.Name);
		}

		/// <summary>
		/// Each built-in integer type becomes decimal with FractionDigits 0 and its own inclusive
		/// bounds. An empty expected bound means none, which is checked through its Specified flag
		/// being false, as with integer, which has neither bound.
		/// </summary>
		[Theory]
		[InlineData("integer", "", "")]
		[InlineData("nonPositiveInteger", "", "0")]
		[InlineData("negativeInteger", "", "-1")]
		[InlineData("long", "-9223372036854775808", "9223372036854775807")]
		[InlineData("int", "-2147483648", "2147483647")]
		[InlineData("short", "-32768", "32767")]
		[InlineData("byte", "-128", "127")]
		[InlineData("nonNegativeInteger", "0", "")]
		[InlineData("unsignedLong", "0", "18446744073709551615")]
		[InlineData("unsignedInt", "0", "4294967295")]
		[InlineData("unsignedShort", "0", "65535")]
		[InlineData("unsignedByte", "0", "255")]
		[InlineData("positiveInteger", "1", "")]
		public void IntegerTypesBecomeDiscreteDecimalRanges(string strRootType, string strMin, string strMax)
		{
			SimpleType xType = new SimpleType();
			xType.RootType = strRootType;

			xType.ResolveRestrictions();

			Assert.Equal("decimal", xType.RootType);
			Assert.True(xType.Discrete);
			Assert.Equal(0, xType.FractionDigits);
			Assert.Equal(strMin, xType.MinInclusive);
			Assert.Equal(strMin != "", xType.MinInclusiveSpecified);
			Assert.Equal(strMax, xType.MaxInclusive);
			Assert.Equal(strMax != "", xType.MaxInclusiveSpecified);
		}

		/// <summary>
		/// The base's MaxLength 5 is marked fixed, so it wins over the derived 3. The derived
		/// MinLength 2, which the base lacks, still applies.
		/// </summary>
		[Fact]
		public void FixedFacetOfTheBaseIsKept()
		{
			SimpleType xBase = new SimpleType();
			xBase.RootType = "string";
			xBase.Facets.Add(NewFacet(FacetType.MaxLength, "5", true));
			SimpleType xDerived = new SimpleType();
			xDerived.BaseType = xBase;
			xDerived.Facets.Add(NewFacet(FacetType.MaxLength, "3", false));
			xDerived.Facets.Add(NewFacet(FacetType.MinLength, "2", false));

			xDerived.ResolveRestrictions();

			Assert.Equal(5, xDerived.MaxLength);
			Assert.True(xDerived.MaxLengthFixed);
			Assert.Equal(2, xDerived.MinLength);
		}

		[Fact]
		public void SimpleContentBecomesChildBesideTheAttributes()
		{
			Element xBox = Schemas.Parse(
				"<xs:simpleType name=\"Amount\"><xs:restriction base=\"xs:decimal\"><xs:totalDigits value=\"5\"/></xs:restriction></xs:simpleType>" +
				"<xs:complexType name=\"Weight\"><xs:simpleContent><xs:extension base=\"Amount\"><xs:attribute name=\"unit\" type=\"xs:string\"/></xs:extension></xs:simpleContent></xs:complexType>" +
				"<xs:complexType name=\"Price\"><xs:simpleContent><xs:extension base=\"Amount\"/></xs:simpleContent></xs:complexType>" +
				"<xs:complexType name=\"SmallPrice\"><xs:simpleContent><xs:restriction base=\"Price\"><xs:maxInclusive value=\"10\"/></xs:restriction></xs:simpleContent></xs:complexType>" +
				"<xs:element name=\"box\"><xs:complexType><xs:sequence><xs:element name=\"w\" type=\"Weight\"/><xs:element name=\"sp\" type=\"SmallPrice\"/></xs:sequence></xs:complexType></xs:element>",
				"box");

			// Weight extends Amount with an attribute, so w's first child stands for its text: it
			// is flagged IsSimpleContentOfParent and shares w's name and XPath. The unit attribute
			// follows it.
			Element xWeight = Schemas.Child(xBox, 0, 0);
			Element xContent = Schemas.Child(xWeight, 0);
			Assert.True(xContent.IsSimpleContentOfParent);
			Assert.Equal("w", xContent.Name);
			Assert.Equal("/box/w", xContent.XPath);
			Assert.Equal("Amount", xContent.Type.Name);
			// Amount stays without a maxInclusive, even though SmallPrice, also built on Amount,
			// adds one.
			Assert.False(((SimpleType) xContent.Type).MaxInclusiveSpecified);
			Assert.Equal("/box/w/@unit", Schemas.Child(xWeight, 1).XPath);

			// SmallPrice restricts Price, which extends Amount. Its content type therefore gathers
			// decimal and totalDigits 5 from Amount, and maxInclusive 10 from its own restriction.
			SimpleType xSmall = (SimpleType) Schemas.Child(xBox, 0, 1, 0).Type;
			Assert.Equal("decimal", xSmall.RootType);
			Assert.Equal(5, xSmall.TotalDigits);
			Assert.Equal("10", xSmall.MaxInclusive);
		}

		/// <summary>
		/// Builds a facet for the hand-made types above; bFixed marks it as one a derived type
		/// cannot override.
		/// </summary>
		static Facet NewFacet(FacetType xType, string strValue, bool bFixed)
		{
			Facet xFacet = new Facet();
			xFacet.Type = xType;
			xFacet.Value = strValue;
			xFacet.Fixed = bFixed;
			return xFacet;
		}
	}
}
