/*
 * Loads the schema named by the first argument into a Parser, prints the names from
 * RetrieveRootElementNames, then builds the tree for the root named by the second argument, or
 * else the first listed name, and prints it depth first through the recursive Print. Exit code 2
 * means no arguments, 1 means the Parser constructor threw, and 0 means either a printed tree or a
 * root for which ParseSchema gave null.
 */
using System;
using System.Collections;

namespace TalroVel.MiForms.Schema.Example
{
	// Does a forms program's part: loads a schema, lists its roots and prints the tree of one
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Example <schema.xsd> [root]");
				return 2;
			}

			Parser xParser;
			try
			{
				xParser = new Parser(args[0]);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("cannot load " + args[0] + ": " + ex.Message);
				return 1;
			}

			ArrayList xNames = xParser.RetrieveRootElementNames();
			Console.WriteLine("roots: " + String.Join(", ", (string[]) xNames.ToArray(typeof(string))));

			// With no second argument and no listed roots the name is empty; ParseSchema is still
			// called, and a null result is handled below.
			string strRoot = args.Length > 1 ? args[1] : (xNames.Count > 0 ? (string) xNames[0] : "");
			Element xRoot = xParser.ParseSchema(strRoot);
			if (xRoot == null)
			{
				Console.WriteLine("no root element named '" + strRoot + "'");
				return 0;
			}

			Print(xRoot, 0);
			return 0;
		}

		// One node a line: kind, name, XPath, occurrence limits and the simple type
		static void Print(Element xElement, int nDepth)
		{
			// Two spaces of indent per level, so a grandchild of the root starts at column 4.
			string strLine = new String(' ', nDepth * 2) + xElement.GetType().Name + " " + xElement.Name;
			if (xElement.XPath != "")
			{
				strLine += " " + xElement.XPath;
			}
			// Decimal.MaxValue prints as *, any other limit as its number, giving for example
			// [0..3].
			strLine += " [" + xElement.MinOccurs + ".." + (xElement.MaxOccurs == Decimal.MaxValue ? "*" : xElement.MaxOccurs.ToString()) + "]";

			SimpleType xType = xElement.Type as SimpleType;
			if (xType != null)
			{
				strLine += " : " + (xType.Name != "" ? xType.Name + " " : "") + "(" + xType.RootType + ")";
				if (xType.Options.Count > 0)
				{
					strLine += " {" + String.Join("|", (string[]) xType.Options.ToArray(typeof(string))) + "}";
				}
			}
			Console.WriteLine(strLine);

			foreach (Element xChild in xElement.Elements)
			{
				Print(xChild, nDepth + 1);
			}
		}
	}
}
