using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps a running text log of what happens during a race (laps, who waits for which micro game,
/// results) so a race can be checked afterwards. The race day manager clears it when a race is
/// set up and saves it under the persistent data path when the race ends.
/// </summary>
public class rcRaceLoggerUtil
{
	private const string c_LogFolder = "RaceLogs";

	private static rcRaceLoggerUtil s_Instance = null;

	private List<string> m_Lines = new List<string>();

	public static rcRaceLoggerUtil Instance()
	{
		if (s_Instance == null)
		{
			s_Instance = new rcRaceLoggerUtil();
		}
		return s_Instance;
	}

	public void ClearLog()
	{
		m_Lines.Clear();
	}

	public void WriteLog(string zLine)
	{
		m_Lines.Add(zLine != null ? zLine : string.Empty);
	}

	/// <summary>
	/// Writes the log to RaceLogs/&lt;zName&gt;.txt under the persistent data path, replacing an
	/// earlier log of that name. A failure to write is reported and the log is kept.
	/// </summary>
	public void SaveLog(string zName)
	{
		try
		{
			string folder = Path.Combine(Application.persistentDataPath, c_LogFolder);
			Directory.CreateDirectory(folder);
			File.WriteAllLines(Path.Combine(folder, zName + ".txt"), m_Lines.ToArray());
		}
		catch (Exception e)
		{
			Debug.LogWarning("rcRaceLoggerUtil: could not save race log " + zName + ": " + e.Message);
		}
	}
}
