/*
 * Loads segment shapes at Start, reading each CSV row's pointData entries as "x:y" pairs with
 * invariant-culture parsing. x is passed through the Line singleton's magnitude.GetValue and y is
 * kept as it is.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LineSegments : MonoBehaviour
{
	public string segmentDataFile;

	private CSVReader segmentData;
	private List<Vector2[]> segmentList;

	void Start()
	{
		if (segmentDataFile != string.Empty)
		{
			segmentData = new CSVReader(segmentDataFile);
		}
		else
		{
			segmentData = new CSVReader();
		}

		segmentList = new List<Vector2[]>();

		for (int i = 0; i < segmentData.GetDataCount(); ++i)
		{
			string[] pointList = segmentData.GetParameter<string[]>(i, "pointData", new string[0]);

			Vector2[] points = new Vector2[pointList.Length];

			for (int j = 0; j < pointList.Length; ++j)
			{
				string[] coords = pointList[j].Split(':');

				points[j] = new Vector2(Singleton<Line>.Instance.magnitude.GetValue(float.Parse(coords[0], CultureInfo.InvariantCulture)), float.Parse(coords[1], CultureInfo.InvariantCulture));
			}

			segmentList.Add(points);
		}
	}

	/// <summary>
	/// Returns the stored array itself; throws if no segments were loaded.
	/// </summary>
	public Vector2[] GetRandomSegment()
	{
		return segmentList[Random.Range(0, segmentList.Count)];
	}
}
