using System;
using System.IO;
using System.Text;
using Xunit;

// Parser points the process's current directory at the schema's folder, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalroVel.MiForms.Schema.Tests
{
	// Writes the tests' own small schemas to a fresh temporary folder and loads them
	static class Schemas
	{
		public static string Write(string strFolder, string strFile, string strBody)
		{
			string strPath = Path.Combine(strFolder, strFile);
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			File.WriteAllText(strPath, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" + strBody + "</xs:schema>");
			return strPath;
		}

		public static string NewFolder()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "miforms-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		public static Parser Load(string strBody)
		{
			return new Parser(Write(NewFolder(), "schema.xsd", strBody));
		}

		public static Element Parse(string strBody, string strRoot)
		{
			return Load(strBody).ParseSchema(strRoot);
		}

		public static Element Child(Element xElement, params int[] aPath)
		{
			foreach (int n in aPath)
			{
				xElement = (Element) xElement.Elements[n];
			}
			return xElement;
		}

		// One line a node, to compare whole trees
		public static string Dump(Element xElement)
		{
			StringBuilder xText = new StringBuilder();
			xText.Append(xElement.GetType().Name + " " + xElement.ID + " " + xElement.XPath + " " + xElement.MinOccurs + " " + xElement.MaxOccurs + "\n");
			foreach (Element xChild in xElement.Elements)
			{
				xText.Append(Dump(xChild));
			}
			return xText.ToString();
		}
	}
}
