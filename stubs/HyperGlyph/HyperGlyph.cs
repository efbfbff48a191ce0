// Stand-in for HyperGlyph: a unistroke recogniser (resample, rotate, scale, translate, path distance to each template).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HyperGlyph
{
	private const int SampleCount = 64;
	private const float SquareSize = 250f;
	private const float AngleRange = 45f * Mathf.Deg2Rad;
	private const float AnglePrecision = 2f * Mathf.Deg2Rad;
	private static readonly float Phi = 0.5f * (-1f + Mathf.Sqrt(5f));

	private static GestureSet _set;
	private static List<string> _names;
	private static List<Vector2> _points = new List<Vector2>();

	// Starts a new stroke matched against the set's templates named in glyphNames (or their numbered variants).
	public static void Init(GestureSet set, List<string> glyphNames)
	{
		_set = set;
		_names = glyphNames;
		_points.Clear();
	}

	public static void AddPoint(Vector2 point)
	{
		if (_points.Count > 0 && _points[_points.Count - 1].x == point.x && _points[_points.Count - 1].y == point.y)
			return;
		_points.Add(point);
	}

	public static bool HasPoints()
	{
		return _points.Count > 0;
	}

	public static HyperGlyphResult Recognize()
	{
		HyperGlyphResult result = new HyperGlyphResult();
		result.glyphname = string.Empty;
		result.bounds = Bounds(_points);
		if (_set == null || _points.Count < 2)
			return result;

		bool rotate = _set.rotationInvariant;
		List<Vector2> stroke = Normalize(_points, rotate);
		if (stroke == null)
			return result;
		float halfDiagonal = 0.5f * Mathf.Sqrt(2f * SquareSize * SquareSize);
		float best = float.MaxValue;
		foreach (KeyValuePair<string, Vector2[]> template in _set.templates)
		{
			if (!IsWanted(template.Key))
				continue;
			List<Vector2> points = Normalize(new List<Vector2>(template.Value), rotate);
			float distance = rotate ? DistanceAtBestAngle(stroke, points) : PathDistance(stroke, points);
			if (distance < best)
			{
				best = distance;
				result.glyphname = template.Key;
			}
		}
		if (best < float.MaxValue)
			result.score = Mathf.Max(0f, 1f - best / halfDiagonal);
		return result;
	}

	private static bool IsWanted(string templateName)
	{
		if (_names == null)
			return true;
		foreach (string name in _names)
		{
			if (templateName == name)
				return true;
			if (templateName.StartsWith(name, StringComparison.Ordinal))
			{
				if (int.TryParse(templateName.Substring(name.Length), out _))
					return true;
			}
		}
		return false;
	}

	private static Rect Bounds(List<Vector2> points)
	{
		if (points.Count == 0)
			return new Rect(0f, 0f, 0f, 0f);
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (Vector2 p in points)
		{
			minX = Mathf.Min(minX, p.x);
			minY = Mathf.Min(minY, p.y);
			maxX = Mathf.Max(maxX, p.x);
			maxY = Mathf.Max(maxY, p.y);
		}
		return new Rect(minX, minY, maxX - minX, maxY - minY);
	}

	// Resampled to SampleCount points, optionally turned to its indicative angle, scaled (keeping aspect) into the square, centred on 0.
	private static List<Vector2> Normalize(List<Vector2> source, bool rotate)
	{
		List<Vector2> points = Resample(source);
		if (points == null)
			return null;
		if (rotate)
		{
			Vector2 c = Centroid(points);
			points = RotateBy(points, -Mathf.Atan2(points[0].y - c.y, points[0].x - c.x));
		}
		Rect box = Bounds(points);
		float scale = SquareSize / Mathf.Max(box.width, box.height);
		Vector2 centre = Centroid(points);
		for (int i = 0; i < points.Count; ++i)
			points[i] = new Vector2((points[i].x - centre.x) * scale, (points[i].y - centre.y) * scale);
		return points;
	}

	private static List<Vector2> Resample(List<Vector2> source)
	{
		float length = 0f;
		for (int i = 1; i < source.Count; ++i)
			length += Distance(source[i - 1], source[i]);
		if (length <= 0f)
			return null;
		float step = length / (SampleCount - 1);
		List<Vector2> points = new List<Vector2>(SampleCount);
		points.Add(source[0]);
		float walked = 0f;
		Vector2 previous = source[0];
		for (int i = 1; i < source.Count; ++i)
		{
			Vector2 next = source[i];
			float d = Distance(previous, next);
			while (walked + d >= step && points.Count < SampleCount)
			{
				float t = (step - walked) / d;
				Vector2 q = new Vector2(previous.x + t * (next.x - previous.x), previous.y + t * (next.y - previous.y));
				points.Add(q);
				d = Distance(q, next);
				previous = q;
				walked = 0f;
			}
			walked += d;
			previous = next;
		}
		while (points.Count < SampleCount)
			points.Add(source[source.Count - 1]);
		return points;
	}

	private static float DistanceAtBestAngle(List<Vector2> stroke, List<Vector2> template)
	{
		float a = -AngleRange, b = AngleRange;
		float x1 = Phi * a + (1f - Phi) * b;
		float f1 = PathDistance(RotateBy(stroke, x1), template);
		float x2 = (1f - Phi) * a + Phi * b;
		float f2 = PathDistance(RotateBy(stroke, x2), template);
		while (Mathf.Abs(b - a) > AnglePrecision)
		{
			if (f1 < f2)
			{
				b = x2;
				x2 = x1;
				f2 = f1;
				x1 = Phi * a + (1f - Phi) * b;
				f1 = PathDistance(RotateBy(stroke, x1), template);
			}
			else
			{
				a = x1;
				x1 = x2;
				f1 = f2;
				x2 = (1f - Phi) * a + Phi * b;
				f2 = PathDistance(RotateBy(stroke, x2), template);
			}
		}
		return Mathf.Min(f1, f2);
	}

	private static List<Vector2> RotateBy(List<Vector2> points, float radians)
	{
		Vector2 c = Centroid(points);
		float cos = Mathf.Cos(radians), sin = Mathf.Sin(radians);
		List<Vector2> rotated = new List<Vector2>(points.Count);
		foreach (Vector2 p in points)
		{
			float dx = p.x - c.x, dy = p.y - c.y;
			rotated.Add(new Vector2(dx * cos - dy * sin + c.x, dx * sin + dy * cos + c.y));
		}
		return rotated;
	}

	private static float PathDistance(List<Vector2> a, List<Vector2> b)
	{
		float sum = 0f;
		for (int i = 0; i < a.Count; ++i)
			sum += Distance(a[i], b[i]);
		return sum / a.Count;
	}

	private static Vector2 Centroid(List<Vector2> points)
	{
		float x = 0f, y = 0f;
		foreach (Vector2 p in points)
		{
			x += p.x;
			y += p.y;
		}
		return new Vector2(x / points.Count, y / points.Count);
	}

	private static float Distance(Vector2 a, Vector2 b)
	{
		float dx = b.x - a.x, dy = b.y - a.y;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}
}
