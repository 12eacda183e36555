/*
 * Covers building a Parser from a path: a main schema including a file from a subfolder by
 * relative location, two unreadable schemas whose errors must surface in the thrown message, and
 * the order of root names. Each constructor call is bracketed by reading
 * Environment.CurrentDirectory, to show that the working directory is unchanged afterwards,
 * whether loading succeeds or throws.
 */
using System;
using System.IO;
using Xunit;

namespace TalroVel.MiForms.Schema.Tests
{
	// Job 1: loading a schema; job 2: the root names
	public class LoadTests
	{
		[Fact]
		public void LoadsSchemaAndIncludeFromAnotherDirectory()
		{
			string strFolder = Schemas.NewFolder();
			Schemas.Write(strFolder, Path.Combine("sub", "types.xsd"), "<xs:simpleType name=\"Code\"><xs:restriction base=\"xs:string\"><xs:pattern value=\"[A-Z]+\"/></xs:restriction></xs:simpleType>");
			string strMain = Schemas.Write(strFolder, "main.xsd", "<xs:include schemaLocation=\"sub/types.xsd\"/><xs:element name=\"code\" type=\"Code\"/>");
			string strOld = Environment.CurrentDirectory;

			Parser xParser = new Parser(strMain);

			Assert.True(xParser.Ready);
			Assert.Equal(strOld, Environment.CurrentDirectory);
			SimpleType xType = (SimpleType) xParser.ParseSchema("code").Type;
			Assert.Equal("Code", xType.Name);
			// The pattern from the included file reaches the element's type, so the relative
			// include was found from main.xsd's folder rather than the test's working directory.
			Assert.Equal("[A-Z]+", xType.Patterns[0]);
		}

		[Theory]
		[InlineData("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"a\" type=\"Nope\"/></xs:schema>", "'Nope' is not declared")]
		[InlineData("not a schema", "Data at the root level is invalid")]
		public void BrokenSchemaThrowsWithItsMessage(string strText, string strMessage)
		{
			string strPath = Path.Combine(Schemas.NewFolder(), "broken.xsd");
			File.WriteAllText(strPath, strText);
			string strOld = Environment.CurrentDirectory;

			// ThrowsAny accepts any exception type. Only the message text is compared.
			Exception ex = Assert.ThrowsAny<Exception>(() => new Parser(strPath));

			Assert.Contains(strMessage, ex.Message);
			Assert.Equal(strOld, Environment.CurrentDirectory);
		}

		[Fact]
		public void ListsTopLevelElementsInSchemaOrder()
		{
			Parser xParser = Schemas.Load("<xs:element name=\"b\" type=\"xs:string\"/><xs:complexType name=\"T\"/><xs:element name=\"a\" type=\"T\"/>");

			// Only xs:element declarations are listed; the complex type T between them is skipped.
			Assert.Equal(new object[] { "b", "a" }, xParser.RetrieveRootElementNames().ToArray());
		}
	}
}
