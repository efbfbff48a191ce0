// Stand-in for HOTween's plug-ins: ABSTweenPlugin and PlugVector3Path (a tween along a path of points).
using UnityEngine;
using Holoville.HOTween.Path;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		internal abstract void Startup(object startValue);

		internal abstract object Evaluate(float t);
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path : Holoville.HOTween.Plugins.Core.ABSTweenPlugin
	{
		private readonly Vector3[] _points;
		private readonly PathType _pathType;
		private PathCurve _curve;

		public PlugVector3Path(Vector3[] p_path, PathType p_type)
		{
			_points = p_path == null ? new Vector3[0] : (Vector3[])p_path.Clone();
			_pathType = p_type;
		}

		internal override void Startup(object startValue)
		{
			// The path starts at the property's current value, then runs through the given points.
			Vector3 start = startValue is Vector3 ? (Vector3)startValue : (_points.Length > 0 ? _points[0] : new Vector3(0f, 0f, 0f));
			Vector3[] pts = new Vector3[_points.Length + 1];
			pts[0] = start;
			for (int i = 0; i < _points.Length; i++)
				pts[i + 1] = _points[i];
			_curve = new PathCurve(pts, _pathType == PathType.Curved);
		}

		internal override object Evaluate(float t)
		{
			return _curve.GetPoint(t);
		}
	}
}

namespace Holoville.HOTween.Path
{
	// A path through points, straight or Catmull-Rom, walked at constant speed.
	public class PathCurve
	{
		private const int SubdivisionsPerSegment = 16;

		private readonly Vector3[] _points;
		private readonly bool _curved;
		private readonly float[] _lengths;
		private readonly float _total;

		public PathCurve(Vector3[] points, bool curved)
		{
			_points = points;
			_curved = curved;
			int segments = System.Math.Max(0, points.Length - 1);
			_lengths = new float[segments];
			for (int i = 0; i < segments; i++)
			{
				float len = 0f;
				Vector3 prev = Segment(i, 0f);
				int steps = _curved ? SubdivisionsPerSegment : 1;
				for (int s = 1; s <= steps; s++)
				{
					Vector3 p = Segment(i, (float)s / steps);
					len += Distance(prev, p);
					prev = p;
				}
				_lengths[i] = len;
				_total += len;
			}
		}

		public Vector3 GetPoint(float t)
		{
			if (_points.Length == 0)
				return new Vector3(0f, 0f, 0f);
			if (_points.Length == 1 || _total <= 0f)
				return t < 1f ? _points[0] : _points[_points.Length - 1];
			float d = t * _total;
			for (int i = 0; i < _lengths.Length; i++)
			{
				if (d <= _lengths[i] || i == _lengths.Length - 1)
				{
					float u = _lengths[i] > 0f ? d / _lengths[i] : 1f;
					return Segment(i, u);
				}
				d -= _lengths[i];
			}
			return _points[_points.Length - 1];
		}

		private Vector3 Segment(int i, float u)
		{
			Vector3 p1 = _points[i];
			Vector3 p2 = _points[i + 1];
			if (!_curved)
				return new Vector3(p1.x + (p2.x - p1.x) * u, p1.y + (p2.y - p1.y) * u, p1.z + (p2.z - p1.z) * u);
			Vector3 p0 = i > 0 ? _points[i - 1] : p1;
			Vector3 p3 = i + 2 < _points.Length ? _points[i + 2] : p2;
			return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
		}

		private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
		{
			float u2 = u * u;
			float u3 = u2 * u;
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}

		private static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			float dz = a.z - b.z;
			return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}
}
