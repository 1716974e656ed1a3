using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track's sectors: m_Centers holds each sector's centre, by sector index. Only the sectors
/// within SectorDrawAheadBehindCount of the one nearest a position are wanted (counting round the
/// lap), and the loaded sector objects, siblings of this object named "Sector_NN", are shown or
/// hidden to match.
/// </summary>
public class rcRtmSectorsInfo : MonoBehaviour
{
	public Vector3[] m_Centers = new Vector3[0];

	public int SectorDrawAheadBehindCount = 2;

	const string cSectorPrefix = "Sector_";

	Dictionary<int, GameObject>	m_Sectors			= new Dictionary<int, GameObject>();
	int							m_NearestSector		= -1;

	public void Init()
	{
		m_NearestSector = -1;
		FindSectors();
	}

	/// <summary>
	/// After sectors were loaded or dropped: finds them again and shows the ones wanted for the
	/// last position.
	/// </summary>
	public void ReInit()
	{
		FindSectors();
		ApplyVisibility();
	}

	public int[] GetAllSectorsToLoad()
	{
		int[] lAll = new int[m_Centers.Length];
		for (int i = 0; i < lAll.Length; i++)
		{
			lAll[i] = i;
		}
		return lAll;
	}

	public int[] GetSectorsToLoadForPosition(Vector3 zPosition)
	{
		return GetSectorsAround(FindNearestSector(zPosition));
	}

	public void UpdateForPosition(Vector3 zPosition)
	{
		int lNearest = FindNearestSector(zPosition);
		if (lNearest == m_NearestSector)
		{
			return;
		}
		m_NearestSector = lNearest;
		ApplyVisibility();
	}

	int FindNearestSector(Vector3 zPosition)
	{
		int lNearest = -1;
		float lBestDistSq = float.MaxValue;
		for (int i = 0; i < m_Centers.Length; i++)
		{
			float lDistSq = (m_Centers[i] - zPosition).sqrMagnitude;
			if (lDistSq < lBestDistSq)
			{
				lBestDistSq = lDistSq;
				lNearest = i;
			}
		}
		return lNearest;
	}

	int[] GetSectorsAround(int zSector)
	{
		int lCount = m_Centers.Length;
		if (zSector < 0 || lCount == 0)
		{
			return new int[0];
		}

		List<int> lSectors = new List<int>();
		int lReach = Mathf.Max(SectorDrawAheadBehindCount, 0);
		for (int i = -lReach; i <= lReach; i++)
		{
			int lIndex = ((zSector + i) % lCount + lCount) % lCount;
			if (!lSectors.Contains(lIndex))
			{
				lSectors.Add(lIndex);
			}
		}
		return lSectors.ToArray();
	}

	void FindSectors()
	{
		m_Sectors.Clear();
		Transform lParent = transform.parent;
		if (lParent == null)
		{
			return;
		}

		foreach (Transform lChild in lParent)
		{
			int lIndex;
			if (lChild.name.StartsWith(cSectorPrefix) && int.TryParse(lChild.name.Substring(cSectorPrefix.Length), out lIndex))
			{
				m_Sectors[lIndex] = lChild.gameObject;
			}
		}
	}

	void ApplyVisibility()
	{
		if (m_NearestSector < 0)
		{
			return;
		}

		int[] lWanted = GetSectorsAround(m_NearestSector);
		foreach (KeyValuePair<int, GameObject> lSector in m_Sectors)
		{
			if (lSector.Value == null)
			{
				continue;
			}
			lSector.Value.SetActive(System.Array.IndexOf(lWanted, lSector.Key) >= 0);
		}
	}
}
