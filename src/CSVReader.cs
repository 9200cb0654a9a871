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
		List<string> list = textAsset.text.Split(new char[]
		{
			"\n"[0]
		}).ToList<string>();
		// A file needs a header line and at least one more line to hold data.
		if (list.Count < 2)
		{
			return;
		}
		List<string> list2 = list[0].Split(new char[]
		{
			","[0]
		}).ToList<string>();
		this.data = new List<Dictionary<string, object>>();
		for (int i = 1; i < list.Count; i++)
		{
			// This skips '#' comment lines and near-empty lines, such as a lone '\r'.
			if (list[i].Length >= 2 && !list[i].StartsWith("#"))
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				List<string> list3 = list[i].Split(new char[]
			    {
				    ","[0]
			    }).ToList<string>();
				// A row with fewer cells than the header throws, and extra cells are ignored.
				for (int j = 0; j < list2.Count; j++)
				{
					string text = list3[j].Trim();
					// A value such as "a;;b" is stored as the string[] {"a","b"}.
					if (text.Contains(";;"))
					{
						// Duplicate header names make Add throw.
						dictionary.Add(list2[j].Trim(), Regex.Split(text, ";;"));
					}
					else
					{
						dictionary.Add(list2[j].Trim(), text);
					}
				}
				this.data.Add(dictionary);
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
        // The index must be below GetDataCount().
        if (this.data[index].ContainsKey(key))
        {
            if (this.data[index][key] != null)
            {
                return (T)Convert.ChangeType(this.data[index][key], typeof(T));
            }
            return defaultValue;
        }
        return defaultValue;
    }
}
