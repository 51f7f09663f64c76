using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Reads a CSV sheet item by item: GetItem takes the next cell of the current line, NextLine goes
/// to the first cell of the next one.
/// </summary>
public class CsvReader
{
	private ss_ParserCsv	m_csv = new ss_ParserCsv();
	private int				m_line;
	private int				m_item;

	/// <summary>Opens the TextAsset at a Resources path; false when there is none.</summary>
	public bool Open(string path)
	{
		return Open(Resources.Load(path) as TextAsset);
	}

	public bool Open(TextAsset text)
	{
		if (text == null)
		{
			return false;
		}
		m_csv.Parse(text.text);
		m_line = 0;
		m_item = 0;
		return true;
	}

	public void NextLine()
	{
		m_line++;
		m_item = 0;
	}

	public bool IsEOF()
	{
		return m_line >= m_csv.GetSizeY();
	}

	/// <summary>The next cell as T; past the line's end, or an empty or text cell for a number, gives default(T).</summary>
	public T GetItem<T>()
	{
		int x = m_item++;
		if (x >= m_csv.GetSizeX(m_line))
		{
			return default(T);
		}
		string item = m_csv.GetString(x, m_line);
		if (typeof(T) == typeof(string))
		{
			return (T)(object)item;
		}
		if (item.Trim().Length == 0)
		{
			return default(T);
		}
		try
		{
			return (T)Convert.ChangeType(item.Trim(), typeof(T), CultureInfo.InvariantCulture);
		}
		catch (FormatException)
		{
			return default(T);
		}
	}
}
