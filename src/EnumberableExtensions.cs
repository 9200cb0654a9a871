/*
 * Joins a sequence's items with " ; " between them and no separator after the last; an empty
 * sequence makes Last throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class EnumberableExtensions
{
	public static string MakeString<T>(this IEnumerable<T> col)
	{
		string s = string.Empty;

		for (int i = 0; i < col.Count() - 1; i++)
		{
			s += string.Format("{0} ; ", col.ElementAt(i).ToString());
		}

		s += col.Last().ToString();

		return s;
	}
}
