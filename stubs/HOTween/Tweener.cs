// Stand-in for Holoville.HOTween.ABSTweenComponent and Tweener: a tween of named fields or properties of one target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponent
	{
		internal bool isPaused;
		internal bool isComplete;
		internal bool autoKillOnComplete = true;
		private bool _destroyed;

		public bool destroyed
		{
			get { return _destroyed; }
		}

		public void Play()
		{
			if (_destroyed)
				return;
			isPaused = false;
		}

		public void Kill()
		{
			if (_destroyed)
				return;
			_destroyed = true;
			HOTween.Remove(this);
		}

		// Length of one run, delay included.
		internal abstract float TotalDuration { get; }

		internal abstract void Update(float deltaTime);

		internal abstract void GotoLocal(float localTime);

		internal abstract bool HasTarget(object target);
	}

	public class Tweener : ABSTweenComponent
	{
		private readonly object _target;
		private readonly float _duration;
		private readonly float _delay;
		private readonly EaseType _ease;
		private readonly List<PropTween> _props = new List<PropTween>();
		private readonly TweenDelegate.TweenCallback _onComplete;
		private readonly TweenDelegate.TweenCallbackWParms _onCompleteWParms;
		private readonly object[] _onCompleteParms;
		private readonly TweenDelegate.TweenCallback _onUpdate;
		private bool _started;
		private bool _completeFired;
		private float _elapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			_target = target;
			_duration = Math.Max(0f, duration);
			_delay = Math.Max(0f, parms.delay);
			_ease = parms.easeType;
			autoKillOnComplete = parms.autoKill;
			_onComplete = parms.onComplete;
			_onCompleteWParms = parms.onCompleteWParms;
			_onCompleteParms = parms.onCompleteParms;
			_onUpdate = parms.onUpdate;
			if (target != null)
			{
				foreach (KeyValuePair<string, object> p in parms.props)
				{
					PropTween pt = PropTween.Create(target, p.Key, p.Value);
					if (pt != null)
						_props.Add(pt);
					else
						Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property named " + p.Key);
				}
			}
		}

		public bool IsTweening(object p_target)
		{
			return !destroyed && !isComplete && !isPaused && ReferenceEquals(_target, p_target);
		}

		internal override float TotalDuration
		{
			get { return _delay + _duration; }
		}

		internal bool TargetGone
		{
			get
			{
				if (_target == null)
					return true;
				UnityEngine.Object uo = _target as UnityEngine.Object;
				return !ReferenceEquals(uo, null) && uo == null;
			}
		}

		internal override bool HasTarget(object target)
		{
			return ReferenceEquals(_target, target);
		}

		internal override void Update(float deltaTime)
		{
			if (isPaused || isComplete)
				return;
			_elapsed += deltaTime;
			GotoLocal(_elapsed);
			if (_elapsed >= TotalDuration && !destroyed)
			{
				isComplete = true;
				if (autoKillOnComplete)
					Kill();
			}
		}

		internal override void GotoLocal(float localTime)
		{
			if (TargetGone)
				return;
			if (localTime < _delay && !_started)
				return;
			if (!_started)
			{
				_started = true;
				for (int i = 0; i < _props.Count; i++)
					_props[i].Startup(_target);
			}
			float t = _duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, (localTime - _delay) / _duration));
			float eased = Holoville.HOTween.Core.Ease.Evaluate(_ease, t);
			for (int i = 0; i < _props.Count; i++)
				_props[i].Apply(_target, eased, t >= 1f);
			if (_onUpdate != null)
				_onUpdate();
			if (t >= 1f)
			{
				if (!_completeFired)
				{
					_completeFired = true;
					if (_onComplete != null)
						_onComplete();
					if (_onCompleteWParms != null)
						_onCompleteWParms(new TweenEvent(_onCompleteParms));
				}
			}
			else
			{
				_completeFired = false;
			}
		}
	}

	// One named field or property of a target, tweened from its value at start to an end value or along a plug-in.
	internal class PropTween
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private FieldInfo _field;
		private PropertyInfo _property;
		private Type _type;
		private object _end;
		private ABSTweenPlugin _plugin;
		private object _start;

		internal static PropTween Create(object target, string name, object endValOrPlugin)
		{
			PropTween pt = new PropTween();
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo pi = t.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
				if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
				{
					pt._property = pi;
					pt._type = pi.PropertyType;
					break;
				}
				FieldInfo fi = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
				if (fi != null)
				{
					pt._field = fi;
					pt._type = fi.FieldType;
					break;
				}
			}
			if (pt._type == null)
				return null;
			pt._plugin = endValOrPlugin as ABSTweenPlugin;
			pt._end = pt._plugin == null ? Convert(endValOrPlugin, pt._type) : null;
			return pt;
		}

		internal void Startup(object target)
		{
			_start = Get(target);
			if (_plugin != null)
				_plugin.Startup(_start);
		}

		internal void Apply(object target, float t, bool atEnd)
		{
			object value;
			if (_plugin != null)
				value = _plugin.Evaluate(t);
			else if (atEnd && t == 1f)
				value = _end;
			else
				value = Lerp(_start, _end, t);
			if (value != null)
				Set(target, value);
		}

		private object Get(object target)
		{
			return _field != null ? _field.GetValue(target) : _property.GetValue(target, null);
		}

		private void Set(object target, object value)
		{
			if (_field != null)
				_field.SetValue(target, value);
			else
				_property.SetValue(target, value, null);
		}

		private static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type == typeof(float) || type == typeof(int) || type == typeof(double))
				return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}

		private static float L(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		private static object Lerp(object start, object end, float t)
		{
			if (end is float)
				return L(System.Convert.ToSingle(start), (float)end, t);
			if (end is int)
				return (int)Math.Round(L(System.Convert.ToSingle(start), (int)end, t));
			if (end is double)
				return (double)L(System.Convert.ToSingle(start), (float)(double)end, t);
			if (end is Vector3)
			{
				Vector3 a = (Vector3)start;
				Vector3 b = (Vector3)end;
				return new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t));
			}
			if (end is Vector2)
			{
				Vector2 a = (Vector2)start;
				Vector2 b = (Vector2)end;
				return new Vector2(L(a.x, b.x, t), L(a.y, b.y, t));
			}
			if (end is Vector4)
			{
				Vector4 a = (Vector4)start;
				Vector4 b = (Vector4)end;
				return new Vector4(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t), L(a.w, b.w, t));
			}
			if (end is Color)
			{
				Color a = (Color)start;
				Color b = (Color)end;
				return new Color(L(a.r, b.r, t), L(a.g, b.g, t), L(a.b, b.b, t), L(a.a, b.a, t));
			}
			if (end is Rect)
			{
				Rect a = (Rect)start;
				Rect b = (Rect)end;
				return new Rect(L(a.x, b.x, t), L(a.y, b.y, t), L(a.width, b.width, t), L(a.height, b.height, t));
			}
			if (end is Quaternion)
				return Slerp((Quaternion)start, (Quaternion)end, t);
			// Types with no case above, such as strings, keep their start value and then jump to
			// the end value at the end in this stub, unlike HOTween, which tweens strings with its
			// own plug-in.
			return t >= 1f ? end : start;
		}

		private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float bx = b.x, by = b.y, bz = b.z, bw = b.w;
			if (dot < 0)
			{
				dot = -dot;
				bx = -bx; by = -by; bz = -bz; bw = -bw;
			}
			double wa, wb;
			if (dot > 0.9995)
			{
				wa = 1 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = Math.Sin((1 - t) * theta) / sin;
				wb = Math.Sin(t * theta) / sin;
			}
			double x = wa * a.x + wb * bx, y = wa * a.y + wb * by, z = wa * a.z + wb * bz, w = wa * a.w + wb * bw;
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			if (n <= 0)
				return b;
			return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
		}
	}
}
