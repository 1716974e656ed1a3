/*
 * Checks the tab-separated table loaders against text files written into a fresh temporary
 * resources folder. One test covers the single-table loader's header, line endings, blank lines,
 * short rows and a missing table; the other covers the multi-tab loader's scan over numbered
 * files.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DataLoaderTests
	{
		/// <summary>
		/// Each call makes a new uniquely named root and points Host.ResourcesRoot at it, so no
		/// test sees another's tables; any extra files for the same test must be written under
		/// Host.ResourcesRoot after this call.
		/// </summary>
		static void WriteTable(string zName, string zText)
		{
			string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "ExcelData"));
			Host.ResourcesRoot = root;
			File.WriteAllText(Path.Combine(root, "ExcelData", zName + ".txt"), zText);
		}

		[Fact]
		public void GenericLoaderReadsHeaderCrlfAndShortRows()
		{
			// Mixes CRLF and LF endings, has an empty line, and gives the second row no Price
			// cell. The asserts expect the blank line to be skipped, leaving two rows, and the
			// missing cell to read as "0".
			WriteTable("Cars", "Id\tName\tPrice\r\n1\tCompact\t1500\r\n\n2\tSaloon\n");

			rcGenericDataLoader loader = new rcGenericDataLoader();
			loader.Load("Cars");

			Assert.Equal(2, loader.DataLoaded.Count);
			Assert.Equal("1500", loader.DataLoaded[0].GetValueForKey("Price"));
			Assert.Equal("Saloon", loader.DataLoaded[1].GetValueForKey("Name"));
			Assert.Equal("0", loader.DataLoaded[1].GetValueForKey("Price"));
			// A key that is not in the header returns the given default.
			Assert.Equal("none", loader.DataLoaded[0].GetValueForKey("Colour", "none"));

			// Loading a table with no file leaves the two rows already loaded in place.
			loader.Load("NoSuchTable");
			Assert.Equal(2, loader.DataLoaded.Count);
		}

		[Fact]
		public void MultiTabLoaderStopsAtFirstMissingTab()
		{
			WriteTable("Upgrades1", "Level\tCost\n1\t100\n2\t200\n");
			File.WriteAllText(Path.Combine(Host.ResourcesRoot, "ExcelData", "Upgrades2.txt"), "Level\tCost\n1\t300\n");
			File.WriteAllText(Path.Combine(Host.ResourcesRoot, "ExcelData", "Upgrades4.txt"), "Level\tCost\n1\t900\n");

			rcMultiTabDataLoader loader = new rcMultiTabDataLoader();
			int result = loader.Load("Upgrades");

			// Upgrades4 is not read because Upgrades3 is missing. Even so, the return value is
			// expected to be 4, so it is not the count of tabs kept.
			Assert.Equal(2, loader.DataLoaded.Count);
			Assert.Equal(2, loader.DataLoaded[0].Count);
			Assert.Equal("300", loader.DataLoaded[1][0].GetValueForKey("Cost"));
			Assert.Equal(4, result);
		}
	}
}
