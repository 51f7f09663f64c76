using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A CSV sheet held as rows of cells, read by column x and row y. Cells are split at commas; a
/// missing cell reads as empty.
/// </summary>
public class ss_ParserCsv
{
	private List<string[]> m_rows = new List<string[]>();

	/// <summary>Reads the TextAsset at a Resources path; false when there is none.</summary>
	public bool ReadCsv(string path)
	{
		TextAsset text = Resources.Load(path) as TextAsset;
		if (text == null)
		{
			return false;
		}
		Parse(text.text);
		return true;
	}

	/// <summary>Splits the text into rows; a last line break does not make an extra row.</summary>
	public void Parse(string text)
	{
		m_rows.Clear();
		string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		int count = (lines[lines.Length - 1].Length == 0) ? lines.Length - 1 : lines.Length;
		for (int i = 0; i < count; i++)
		{
			m_rows.Add(lines[i].Split(','));
		}
	}

	public int GetSizeY()
	{
		return m_rows.Count;
	}

	public int GetSizeX(int y)
	{
		return (y >= 0 && y < m_rows.Count) ? m_rows[y].Length : 0;
	}

	public string GetString(int x, int y)
	{
		return (x >= 0 && x < GetSizeX(y)) ? m_rows[y][x] : string.Empty;
	}

	/// <summary>An empty or non-numeric cell reads as 0.</summary>
	public int GetInt(int x, int y)
	{
		int val;
		int.TryParse(GetString(x, y).Trim(), out val);
		return val;
	}
}
