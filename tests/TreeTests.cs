/*
 * Builds the order element from a schema that mixes an element ref, a nested all, a maxOccurs of
 * zero, a group ref, an inline choice and an attribute group, then checks the shape and XPaths of
 * the result. The second test checks that one Parser gives the same tree after a failed lookup and
 * on repeated calls.
 */
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 3: the element tree of one root
	public class TreeTests
	{
		const string Order =
			"<xs:element name=\"note\" type=\"xs:string\"/>" +
			"<xs:group name=\"G\"><xs:sequence><xs:element name=\"g\" type=\"xs:string\" fixed=\"F\"/></xs:sequence></xs:group>" +
			"<xs:attributeGroup name=\"AG\"><xs:attribute name=\"p\" type=\"xs:string\"/></xs:attributeGroup>" +
			"<xs:element name=\"order\"><xs:complexType><xs:sequence>" +
			"<xs:element ref=\"note\" minOccurs=\"0\"/>" +
			"<xs:element name=\"item\" maxOccurs=\"3\"><xs:complexType><xs:all><xs:element name=\"name\" type=\"xs:string\"/><xs:element name=\"qty\" type=\"xs:int\" minOccurs=\"0\" default=\"1\" nillable=\"true\"/></xs:all></xs:complexType></xs:element>" +
			"<xs:element name=\"gone\" type=\"xs:string\" maxOccurs=\"0\"/>" +
			"<xs:group ref=\"G\"/>" +
			"<xs:choice><xs:element name=\"x\" type=\"xs:string\"/><xs:element name=\"y\" type=\"xs:string\"/></xs:choice>" +
			"</xs:sequence><xs:attributeGroup ref=\"AG\"/></xs:complexType></xs:element>";

		[Fact]
		public void BuildsTreeWithGroupsRefsAndOccurrences()
		{
			Element xOrder = Schemas.Parse(Order, "order");

			Assert.Equal("/order", xOrder.XPath);
			// Child 0 is the attribute p from AG, so the sequence is child 1.
			Sequence xSequence = (Sequence) Schemas.Child(xOrder, 1);
			// Four children, not five: gone, with maxOccurs 0, is dropped, the group's g is
			// inlined, and the unnamed choice is named <choice>.
			Assert.Equal("noteitemg<choice>", xSequence.ID);
			Assert.Equal(4, xSequence.Elements.Count);

			Element xNote = Schemas.Child(xSequence, 0);
			Assert.Equal("/order/note", xNote.XPath);
			Assert.True(xNote.MinOccursSpecified);
			Assert.Equal(0m, xNote.MinOccurs);
			// MinOccurs was written on the ref, so only that side counts as specified.
			Assert.False(xNote.MaxOccursSpecified);

			Element xItem = Schemas.Child(xSequence, 1);
			Assert.Equal(3m, xItem.MaxOccurs);
			All xAll = (All) Schemas.Child(xItem, 0);
			Assert.Equal("nameqty", xAll.ID);
			// item can repeat up to 3 times, so its step carries [], and paths below it keep that
			// mark.
			Assert.Equal("/order/item[]/name", Schemas.Child(xAll, 0).XPath);
			Element xQty = Schemas.Child(xAll, 1);
			Assert.Equal("1", xQty.DefaultValue);
			Assert.True(xQty.Nillable);

			Element xGroupChild = Schemas.Child(xSequence, 2);
			// The group adds no step of its own to the path.
			Assert.Equal("/order/g", xGroupChild.XPath);
			Assert.Equal("F", xGroupChild.FixedValue);

			Choice xChoice = (Choice) Schemas.Child(xSequence, 3);
			Assert.Equal("<choice>", xChoice.Name);
			Assert.Equal("xy", xChoice.ID);
			// Each branch of the choice sits directly under order in the XPath.
			Assert.Equal("/order/y", Schemas.Child(xChoice, 1).XPath);
		}

		[Fact]
		public void SameParserGivesSameTreeAfterAMissAndTwice()
		{
			Parser xParser = Schemas.Load(Order);
			// The reference dump comes from a second, fresh Parser, so any state left by earlier
			// calls on xParser would show as a difference.
			string strFresh = Schemas.Dump(Schemas.Load(Order).ParseSchema("order"));

			Assert.Null(xParser.ParseSchema("nope"));
			Assert.Equal(strFresh, Schemas.Dump(xParser.ParseSchema("order")));
			Assert.Equal(strFresh, Schemas.Dump(xParser.ParseSchema("order")));
		}
	}
}
