using System.Collections.Generic;

/// <summary>
/// Hands out the game's tables by key. Each key names a tab-separated sheet under
/// Resources/ExcelData and is read once, on first request, through rcGenericDataLoader (one
/// sheet) or rcMultiTabDataLoader (a workbook of numbered sheets); later requests get the same
/// loader. A key with no sheet behind it answers null, which is how callers such as the
/// qualifying grids find the end of a numbered series.
/// </summary>
public class DataManager
{
	private static DataManager s_Instance;

	private Dictionary<string, rcGenericDataLoader> m_Tables = new Dictionary<string, rcGenericDataLoader>();
	private Dictionary<string, rcMultiTabDataLoader> m_Workbooks = new Dictionary<string, rcMultiTabDataLoader>();

	public static DataManager Instance()
	{
		if (s_Instance == null)
		{
			s_Instance = new DataManager();
		}
		return s_Instance;
	}

	/// <summary>
	/// The single sheet ExcelData/&lt;zKey&gt;, or null when there is none.
	/// </summary>
	public rcGenericDataLoader GetDataForKey(string zKey)
	{
		rcGenericDataLoader loader;
		if (!m_Tables.TryGetValue(zKey, out loader))
		{
			loader = new rcGenericDataLoader();
			loader.Load(zKey);
			if (loader.DataLoaded == null)
			{
				loader = null;
			}
			m_Tables[zKey] = loader;
		}
		return loader;
	}

	/// <summary>
	/// Multi-sheet keys are numbered per sheet: "CarUpgrades1", "CarUpgrades2", ... all name the
	/// one workbook "CarUpgrades" (files CarUpgrades1, CarUpgrades2, ...), and the caller reads
	/// sheet N-1 for key N. The workbook is returned for every N up to its number of sheets;
	/// past the last sheet, or when the workbook has no sheet at all, the answer is null.
	/// A key without a number is the workbook itself.
	/// </summary>
	public rcMultiTabDataLoader GetMultiTabDataForKey(string zKey)
	{
		int numberStart = zKey.Length;
		while (numberStart > 0 && char.IsDigit(zKey[numberStart - 1]))
		{
			numberStart--;
		}

		string workbookName = zKey.Substring(0, numberStart);
		int sheetNumber = 1;
		if (numberStart < zKey.Length)
		{
			sheetNumber = int.Parse(zKey.Substring(numberStart));
		}

		rcMultiTabDataLoader workbook;
		if (!m_Workbooks.TryGetValue(workbookName, out workbook))
		{
			workbook = new rcMultiTabDataLoader();
			workbook.Load(workbookName);
			m_Workbooks[workbookName] = workbook;
		}

		if (workbook.DataLoaded == null || sheetNumber < 1 || sheetNumber > workbook.DataLoaded.Count)
		{
			return null;
		}
		return workbook;
	}
}
