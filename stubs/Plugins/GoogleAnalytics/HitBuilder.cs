// Stand-in for the Google Analytics v3 plug-in's common hit-builder part (headless stand-in): keeps the fields a hit carries so they can be printed.
using System.Collections.Generic;
using System.Text;

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
	private readonly List<KeyValuePair<string, object>> m_Fields = new List<KeyValuePair<string, object>>();
	private readonly SortedDictionary<int, string> m_Dimensions = new SortedDictionary<int, string>();

	public T SetCustomDimension(int zIndex, string zValue)
	{
		m_Dimensions[zIndex] = zValue;
		return (T)this;
	}

	protected T Set(string zName, object zValue)
	{
		for (int i = 0; i < m_Fields.Count; i++)
		{
			if (m_Fields[i].Key == zName)
			{
				m_Fields[i] = new KeyValuePair<string, object>(zName, zValue);
				return (T)this;
			}
		}
		m_Fields.Add(new KeyValuePair<string, object>(zName, zValue));
		return (T)this;
	}

	/// <summary>The hit's fields in the order they were set, then its custom dimensions.</summary>
	public string Describe()
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, object> field in m_Fields)
		{
			if (sb.Length > 0)
			{
				sb.Append(", ");
			}
			sb.Append(field.Key).Append('=').Append(field.Value);
		}
		foreach (KeyValuePair<int, string> dimension in m_Dimensions)
		{
			if (sb.Length > 0)
			{
				sb.Append(", ");
			}
			sb.Append("cd").Append(dimension.Key).Append('=').Append(dimension.Value);
		}
		return sb.ToString();
	}
}
