/*
 * Reads a text asset from Unity Resources as comma-separated lines and keeps each data row as a
 * dictionary keyed by the trimmed header names. Cells holding ";;" are stored as string arrays and
 * other cells as strings. GetParameter then reads a cell by row index and key, converting it to
 * the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CSVReader
{
	private List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();

	public CSVReader()
	{
	}

	public CSVReader(string resourceFile)
	{
		this.LoadResources(resourceFile);
	}

	public void LoadResources(string resourceFile)
	{
		TextAsset textAsset = Resources.Load(resourceFile) as TextAsset;
		if (!textAsset)
		{
			Debug.LogError("Failed to load resource file: " + resourceFile);
			return;
		}
		List<string> lines = textAsset.text.Split(new char[]
		{
			"\n"[0]
		}).ToList<string>();
		// A file needs a header line and at least one more line to hold data.
		if (lines.Count < 2)
		{
			return;
		}
		List<string> headers = lines[0].Split(new char[]
		{
			","[0]
		}).ToList<string>();
		// Rows from an earlier load are discarded here, but an early return above leaves them in
		// place.
		this.data = new List<Dictionary<string, object>>();
		for (int i = 1; i < lines.Count; i++)
		{
			// Skips lines shorter than two characters, such as blank lines, and lines that start
			// with '#'.
			if (lines[i].Length >= 2 && !lines[i].StartsWith("#"))
			{
				Dictionary<string, object> row = new Dictionary<string, object>();
				List<string> cells = lines[i].Split(new char[]
			    {
				    ","[0]
			    }).ToList<string>();
				// Each kept row needs at least as many cells as there are headers, and any extra
				// cells are ignored.
				for (int j = 0; j < headers.Count; j++)
				{
					string cell = cells[j].Trim();
					if (cell.Contains(";;"))
					{
						// For example, "a;;b" is stored as the array {"a", "b"}.
						row.Add(headers[j].Trim(), Regex.Split(cell, ";;"));
					}
					else
					{
						row.Add(headers[j].Trim(), cell);
					}
				}
				this.data.Add(row);
			}
		}
	}

	public int GetDataCount()
	{
		return this.data.Count;
	}

    public T GetParameter<T>(int index, string key, T defaultValue)
    {
        if (this.data == null)
        {
            return defaultValue;
        }
        if (this.data[index].ContainsKey(key))
        {
            if (this.data[index][key] != null)
            {
                // For example, the cell "12" with T as int gives 12, while a cell that can't be
                // converted throws instead of returning defaultValue.
                return (T)Convert.ChangeType(this.data[index][key], typeof(T));
            }
            return defaultValue;
        }
        return defaultValue;
    }
}
