// Stand-in for the iTween tweening library (global class iTween), written from the callers. Each
// tween is an iTween component added to the target; it starts in Start (or after its "delay"),
// runs over the frame loop by Time.deltaTime with the given "time" (or "speed"), "easetype" and
// "looptype", and calls its "onstart" / "onupdate" / "oncomplete" methods by name with SendMessage
// on the target or on "on...target", passing "on...params" (a ValueTo passes its current value to
// "onupdate"). Keys are read case-insensitively; int and double values count as float. A tween that
// starts stops any running tween of the same kind on the same object (value tweens excepted).
// With "ignoretimescale" a tween runs by Time.realtimeSinceStartup instead.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeOutCubic,
		easeInQuint,
		easeInOutQuart,
		easeOutExpo,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeOutBounce,
		easeInOutBounce,
		linear,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind
	{
		Value,
		MoveTo,
		MoveAdd,
		ScaleTo,
		RotateTo,
		RotateBy,
		ColorTo,
		PunchScale,
		ShakePosition,
		ShakeScale,
		ShakeRotation,
	}

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	Hashtable m_args;
	Kind m_kind;
	string m_type;
	string m_name;
	float m_time;
	float m_delay;
	EaseType m_ease;
	LoopType m_loop;
	bool m_isLocal;
	bool m_ignoreTimeScale;
	float m_lastRealTime;

	bool m_waiting;
	float m_delayLeft;
	bool m_running;
	bool m_reverse;
	bool m_targetsMade;
	bool m_disposed;
	float m_runningTime;
	float m_percentage;

	// from/to values, by kind
	object m_valueFrom, m_valueTo, m_value;
	Vector3 m_from, m_to, m_lastAdded;
	Vector3[] m_path;
	Color m_colorFrom, m_colorTo;
	Renderer m_renderer;

	#region building a tween

	/// <summary>Pairs of key and value into a Hashtable.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (!args.Contains("from") || !args.Contains("to") || !args.Contains("onupdate"))
		{
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		Launch(target, args, Kind.Value, "value");
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args), Kind.MoveTo, "move");
	}

	/// <summary>Places the target at the given position and moves it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool isLocal = GetBool(args, "islocal", false);
		Vector3 original = isLocal ? target.transform.localPosition : target.transform.position;
		Vector3 from = ReadVector(args, "position", original, target.transform, isLocal ? Space.Local : Space.World);
		if (isLocal)
		{
			target.transform.localPosition = from;
		}
		else
		{
			target.transform.position = from;
		}
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		args["position"] = original;
		Launch(target, args, Kind.MoveTo, "move");
	}

	/// <summary>Moves the target by "amount" (or "x"/"y"/"z") along its own axes.</summary>
	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args), Kind.MoveAdd, "move");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args), Kind.ScaleTo, "scale");
	}

	/// <summary>Sets the target to the given scale and scales it back to what it was.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = ReadVector(args, "scale", original, target.transform, Space.Scale);
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		args["scale"] = original;
		Launch(target, args, Kind.ScaleTo, "scale");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args), Kind.RotateTo, "rotate");
	}

	/// <summary>Sets the target to the given rotation and turns it back to what it was.</summary>
	public static void RotateFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool isLocal = GetBool(args, "islocal", false);
		Vector3 original = isLocal ? target.transform.localEulerAngles : target.transform.eulerAngles;
		Vector3 from = ReadVector(args, "rotation", original, target.transform, isLocal ? Space.LocalEuler : Space.WorldEuler);
		if (isLocal)
		{
			target.transform.localEulerAngles = from;
		}
		else
		{
			target.transform.eulerAngles = from;
		}
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		args["rotation"] = original;
		Launch(target, args, Kind.RotateTo, "rotate");
	}

	/// <summary>Turns the target by "amount" (or "x"/"y"/"z") whole turns.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, Clean(args), Kind.RotateBy, "rotate");
	}

	/// <summary>Tweens the colour of the target's renderer (and its children's, unless "includechildren" is false).</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (GetBool(args, "includechildren", true))
		{
			foreach (Transform child in target.transform)
			{
				// Children follow without callbacks, so each callback runs once.
				var childArgs = (Hashtable)args.Clone();
				childArgs.Remove("onstart");
				childArgs.Remove("onupdate");
				childArgs.Remove("oncomplete");
				ColorTo(child.gameObject, childArgs);
			}
		}
		Launch(target, args, Kind.ColorTo, "color");
	}

	/// <summary>Tweens only the alpha of the colours ColorTo would change, to "alpha".</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (args.Contains("alpha"))
		{
			args["a"] = args["alpha"];
		}
		args.Remove("color");
		args.Remove("r");
		args.Remove("g");
		args.Remove("b");
		ColorTo(target, args);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	/// <summary>Pushes the scale out by "amount" and lets it swing back to where it was.</summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		args = Clean(args);
		args["easetype"] = EaseType.linear;
		Launch(target, args, Kind.PunchScale, "punch");
	}

	/// <summary>Shakes the position by up to "amount" (or "x"/"y"/"z"), dying down over the time.</summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		args = Clean(args);
		args["easetype"] = EaseType.linear;
		Launch(target, args, Kind.ShakePosition, "shake");
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		args = Clean(args);
		args["easetype"] = EaseType.linear;
		Launch(target, args, Kind.ShakeScale, "shake");
	}

	/// <summary>Shakes the rotation by up to "amount" (or "x"/"y"/"z") degrees.</summary>
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		args = Clean(args);
		args["easetype"] = EaseType.linear;
		Launch(target, args, Kind.ShakeRotation, "shake");
	}

	#endregion

	#region stopping

	/// <summary>Stops every tween on the target.</summary>
	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	/// <summary>Stops the tweens on the target whose kind ("value", "move", "moveto", "scale"...) starts with type.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			string full = tween.m_type + MethodName(tween.m_kind);
			if (full.StartsWith(type, StringComparison.OrdinalIgnoreCase))
			{
				tween.Dispose();
			}
		}
	}

	/// <summary>Stops every tween anywhere that was given this "name".</summary>
	public static void StopByName(string name)
	{
		foreach (iTween tween in FindObjectsOfType(typeof(iTween)))
		{
			if (tween.m_name == name)
			{
				tween.Dispose();
			}
		}
	}

	/// <summary>Stops the tweens on the target that were given this "name".</summary>
	public static void StopByName(GameObject target, string name)
	{
		foreach (var tween in target.GetComponents<iTween>())
		{
			if (tween.m_name == name)
			{
				tween.Dispose();
			}
		}
	}

	#endregion

	#region running

	static void Launch(GameObject target, Hashtable args, Kind kind, string type)
	{
		if (target == null)
		{
			return;
		}
		var tween = target.AddComponent<iTween>();
		tween.Setup(args, kind, type);
	}

	void Setup(Hashtable args, Kind kind, string type)
	{
		m_args = args;
		m_kind = kind;
		m_type = type;
		m_name = args["name"] as string;
		m_time = GetFloat(args, "time", DefaultTime);
		m_delay = GetFloat(args, "delay", 0f);
		m_ease = GetEnum(args, "easetype", DefaultEase);
		m_loop = GetEnum(args, "looptype", LoopType.none);
		m_isLocal = GetBool(args, "islocal", false);
		m_ignoreTimeScale = GetBool(args, "ignoretimescale", false);
	}

	void Start()
	{
		if (m_disposed)
		{
			return;
		}
		m_lastRealTime = Time.realtimeSinceStartup;
		BeginOrWait();
	}

	float FrameDelta()
	{
		if (!m_ignoreTimeScale)
		{
			return Time.deltaTime;
		}
		float now = Time.realtimeSinceStartup;
		float delta = now - m_lastRealTime;
		m_lastRealTime = now;
		return delta;
	}

	void BeginOrWait()
	{
		if (m_delay > 0f)
		{
			m_waiting = true;
			m_delayLeft = m_delay;
		}
		else
		{
			TweenStart();
		}
	}

	void Update()
	{
		if (m_disposed)
		{
			return;
		}
		float delta = FrameDelta();
		if (m_waiting)
		{
			m_delayLeft -= delta;
			if (m_delayLeft <= 0f)
			{
				m_waiting = false;
				TweenStart();
			}
			return;
		}
		if (!m_running)
		{
			return;
		}
		if (!m_reverse ? m_percentage < 1f : m_percentage > 0f)
		{
			TweenUpdate(delta);
		}
		else
		{
			TweenComplete();
		}
	}

	void TweenStart()
	{
		CallBack("onstart");
		if (m_disposed)
		{
			return;
		}
		if (!m_targetsMade)
		{
			StopConflicts();
			MakeTargets();
			m_targetsMade = true;
		}
		m_running = true;
	}

	void TweenUpdate(float delta)
	{
		Apply();
		CallBack("onupdate");
		m_runningTime += delta;
		float done = m_time > 0f ? m_runningTime / m_time : 1f;
		m_percentage = m_reverse ? 1f - done : done;
	}

	void TweenComplete()
	{
		m_running = false;
		m_percentage = m_percentage > 0.5f ? 1f : 0f;
		Apply();
		if (m_kind == Kind.Value)
		{
			CallBack("onupdate");
		}
		if (m_loop == LoopType.none)
		{
			Dispose();
		}
		else
		{
			if (m_loop == LoopType.loop)
			{
				m_percentage = 0f;
				m_runningTime = 0f;
				Apply();
			}
			else
			{
				m_reverse = !m_reverse;
				m_runningTime = 0f;
			}
			BeginOrWait();
		}
		CallBack("oncomplete");
	}

	void Dispose()
	{
		m_disposed = true;
		m_running = false;
		m_waiting = false;
		Destroy(this);
	}

	/// <summary>A tween that starts ends the running tweens of its kind on the same object.</summary>
	void StopConflicts()
	{
		if (m_kind == Kind.Value)
		{
			return;
		}
		foreach (var other in GetComponents<iTween>())
		{
			if (other != this && !other.m_disposed && other.m_running && other.m_kind == m_kind)
			{
				other.Dispose();
			}
		}
	}

	void CallBack(string callbackType)
	{
		if (m_disposed && callbackType != "oncomplete")
		{
			return;
		}
		string method = m_args[callbackType] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject receiver = m_args[callbackType + "target"] as GameObject;
		if (!m_args.Contains(callbackType + "target"))
		{
			receiver = gameObject;
		}
		if (receiver == null)
		{
			return;
		}
		object parameter = (m_kind == Kind.Value && callbackType == "onupdate") ? m_value : m_args[callbackType + "params"];
		receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region targets and applying

	void MakeTargets()
	{
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.Value:
				m_valueFrom = m_args["from"];
				m_valueTo = m_args["to"];
				if (m_args.Contains("speed") && m_valueFrom is float && m_valueTo is float)
				{
					m_time = Mathf.Abs((float)m_valueTo - (float)m_valueFrom) / GetFloat(m_args, "speed", 1f);
				}
				break;
			case Kind.MoveTo:
				m_from = m_isLocal ? t.localPosition : t.position;
				if (m_args.Contains("path"))
				{
					m_path = ReadPath(m_from);
					if (m_args.Contains("speed"))
					{
						float length = 0f;
						for (int i = 1; i < m_path.Length; i++)
						{
							length += Vector3.Distance(m_path[i - 1], m_path[i]);
						}
						m_time = length / GetFloat(m_args, "speed", 1f);
					}
				}
				else
				{
					m_to = ReadVector(m_args, "position", m_from, t, m_isLocal ? Space.Local : Space.World);
					if (m_args.Contains("speed"))
					{
						m_time = Vector3.Distance(m_from, m_to) / GetFloat(m_args, "speed", 1f);
					}
				}
				break;
			case Kind.MoveAdd:
				m_from = Vector3.zero;
				m_to = ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount);
				m_lastAdded = Vector3.zero;
				break;
			case Kind.ScaleTo:
				m_from = t.localScale;
				m_to = ReadVector(m_args, "scale", m_from, t, Space.Scale);
				break;
			case Kind.RotateTo:
				m_from = m_isLocal ? t.localEulerAngles : t.eulerAngles;
				m_to = ReadVector(m_args, "rotation", m_from, t, m_isLocal ? Space.LocalEuler : Space.WorldEuler);
				// Each axis turns the short way round.
				m_to = new Vector3(
					m_from.x + Mathf.DeltaAngle(m_from.x, m_to.x),
					m_from.y + Mathf.DeltaAngle(m_from.y, m_to.y),
					m_from.z + Mathf.DeltaAngle(m_from.z, m_to.z));
				break;
			case Kind.RotateBy:
				m_from = t.localEulerAngles;
				m_to = m_from + ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount) * 360f;
				break;
			case Kind.ColorTo:
				m_renderer = GetComponent<Renderer>();
				m_colorFrom = m_renderer != null ? m_renderer.material.color : Color.white;
				m_colorTo = m_colorFrom;
				if (m_args["color"] is Color)
				{
					m_colorTo = (Color)m_args["color"];
				}
				m_colorTo.r = GetFloat(m_args, "r", m_colorTo.r);
				m_colorTo.g = GetFloat(m_args, "g", m_colorTo.g);
				m_colorTo.b = GetFloat(m_args, "b", m_colorTo.b);
				m_colorTo.a = GetFloat(m_args, "a", m_colorTo.a);
				break;
			case Kind.PunchScale:
				m_from = t.localScale;
				m_to = ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount);
				break;
			case Kind.ShakePosition:
				m_from = m_isLocal ? t.localPosition : t.position;
				m_to = ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount);
				break;
			case Kind.ShakeScale:
				m_from = t.localScale;
				m_to = ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount);
				break;
			case Kind.ShakeRotation:
				m_from = t.localEulerAngles;
				m_to = ReadVector(m_args, "amount", Vector3.zero, null, Space.Amount);
				break;
		}
	}

	void Apply()
	{
		Transform t = transform;
		float p = m_percentage;
		switch (m_kind)
		{
			case Kind.Value:
				m_value = EaseValue(m_valueFrom, m_valueTo, p);
				break;
			case Kind.MoveTo:
				Vector3 position = m_path != null ? PointOnPath(m_path, Ease(m_ease, 0f, 1f, p)) : EaseVector(m_from, m_to, p);
				if (m_isLocal)
				{
					t.localPosition = position;
				}
				else
				{
					t.position = position;
				}
				break;
			case Kind.MoveAdd:
				Vector3 added = EaseVector(m_from, m_to, p);
				t.position += t.rotation * (added - m_lastAdded);
				m_lastAdded = added;
				break;
			case Kind.ScaleTo:
				t.localScale = EaseVector(m_from, m_to, p);
				break;
			case Kind.RotateTo:
				if (m_isLocal)
				{
					t.localEulerAngles = EaseVector(m_from, m_to, p);
				}
				else
				{
					t.eulerAngles = EaseVector(m_from, m_to, p);
				}
				break;
			case Kind.RotateBy:
				t.localEulerAngles = EaseVector(m_from, m_to, p);
				break;
			case Kind.ColorTo:
				if (m_renderer != null)
				{
					m_renderer.material.color = new Color(
						Ease(m_ease, m_colorFrom.r, m_colorTo.r, p),
						Ease(m_ease, m_colorFrom.g, m_colorTo.g, p),
						Ease(m_ease, m_colorFrom.b, m_colorTo.b, p),
						Ease(m_ease, m_colorFrom.a, m_colorTo.a, p));
				}
				break;
			case Kind.PunchScale:
				float swing = Punch(p);
				t.localScale = m_from + m_to * swing;
				break;
			case Kind.ShakePosition:
				Vector3 shaken = m_from + Shake(m_to, p);
				if (m_isLocal)
				{
					t.localPosition = shaken;
				}
				else
				{
					t.position = shaken;
				}
				break;
			case Kind.ShakeScale:
				t.localScale = m_from + Shake(m_to, p);
				break;
			case Kind.ShakeRotation:
				t.localEulerAngles = m_from + Shake(m_to, p);
				break;
		}
	}

	Vector3 EaseVector(Vector3 from, Vector3 to, float p)
	{
		return new Vector3(Ease(m_ease, from.x, to.x, p), Ease(m_ease, from.y, to.y, p), Ease(m_ease, from.z, to.z, p));
	}

	object EaseValue(object from, object to, float p)
	{
		if (from is float && to is float)
		{
			return Ease(m_ease, (float)from, (float)to, p);
		}
		if (from is Vector3 && to is Vector3)
		{
			return EaseVector((Vector3)from, (Vector3)to, p);
		}
		if (from is Vector2 && to is Vector2)
		{
			Vector2 a = (Vector2)from, b = (Vector2)to;
			return new Vector2(Ease(m_ease, a.x, b.x, p), Ease(m_ease, a.y, b.y, p));
		}
		if (from is Color && to is Color)
		{
			Color a = (Color)from, b = (Color)to;
			return new Color(Ease(m_ease, a.r, b.r, p), Ease(m_ease, a.g, b.g, p), Ease(m_ease, a.b, b.b, p), Ease(m_ease, a.a, b.a, p));
		}
		if (from is Rect && to is Rect)
		{
			Rect a = (Rect)from, b = (Rect)to;
			return new Rect(Ease(m_ease, a.x, b.x, p), Ease(m_ease, a.y, b.y, p), Ease(m_ease, a.width, b.width, p), Ease(m_ease, a.height, b.height, p));
		}
		Debug.LogError("iTween Error: ValueTo() 'from' and 'to' must be two floats, Vector2s, Vector3s, Colors or Rects.");
		return from;
	}

	/// <summary>A swing that starts at 0, overshoots to 1 quickly and dies down to 0 at the end.</summary>
	static float Punch(float p)
	{
		if (p <= 0f || p >= 1f)
		{
			return 0f;
		}
		return Mathf.Sin(p * Mathf.PI * 3f) * (1f - p);
	}

	/// <summary>A random offset within +-amount on each axis, shrinking to nothing at the end.</summary>
	static Vector3 Shake(Vector3 amount, float p)
	{
		if (p >= 1f)
		{
			return Vector3.zero;
		}
		float left = 1f - p;
		return new Vector3(
			UnityEngine.Random.Range(-amount.x, amount.x) * left,
			UnityEngine.Random.Range(-amount.y, amount.y) * left,
			UnityEngine.Random.Range(-amount.z, amount.z) * left);
	}

	Vector3[] ReadPath(Vector3 start)
	{
		Vector3[] points;
		object value = m_args["path"];
		if (value is Transform[])
		{
			var transforms = (Transform[])value;
			points = new Vector3[transforms.Length];
			for (int i = 0; i < transforms.Length; i++)
			{
				points[i] = m_isLocal ? transforms[i].localPosition : transforms[i].position;
			}
		}
		else
		{
			points = (Vector3[])value;
		}
		// The path runs from where the target is now through every given point.
		var path = new Vector3[points.Length + 1];
		path[0] = start;
		Array.Copy(points, 0, path, 1, points.Length);
		return path;
	}

	/// <summary>A point of a smooth curve through every point of the path (u from 0 to 1).</summary>
	static Vector3 PointOnPath(Vector3[] path, float u)
	{
		int segments = path.Length - 1;
		if (segments < 1)
		{
			return path[0];
		}
		float scaled = Mathf.Clamp(u, 0f, 1f) * segments;
		int i = Mathf.Min(Mathf.FloorToInt(scaled), segments - 1);
		float s = scaled - i;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)];
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p3 = path[Mathf.Min(i + 2, segments)];
		// Catmull-Rom: passes through p1 at s = 0 and p2 at s = 1.
		float s2 = s * s;
		float s3 = s2 * s;
		return 0.5f * ((2f * p1) + (-p0 + p2) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s2 + (-p0 + 3f * p1 - 3f * p2 + p3) * s3);
	}

	#endregion

	#region easing

	static float Ease(EaseType ease, float start, float end, float p)
	{
		float d = end - start;
		switch (ease)
		{
			case EaseType.linear:
				return start + d * p;
			case EaseType.easeInQuad:
				return start + d * p * p;
			case EaseType.easeOutQuad:
				return start + d * p * (2f - p);
			case EaseType.easeInOutQuad:
				return start + d * (p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p));
			case EaseType.easeOutCubic:
				{
					float q = 1f - p;
					return start + d * (1f - q * q * q);
				}
			case EaseType.easeInQuint:
				return start + d * p * p * p * p * p;
			case EaseType.easeInOutQuart:
				{
					if (p < 0.5f)
					{
						return start + d * 8f * p * p * p * p;
					}
					float q = 1f - p;
					return start + d * (1f - 8f * q * q * q * q);
				}
			case EaseType.easeOutExpo:
				return start + d * (p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p));
			case EaseType.easeInBack:
				return start + d * BackIn(p);
			case EaseType.easeOutBack:
				return start + d * (1f - BackIn(1f - p));
			case EaseType.easeInOutBack:
				return start + d * (p < 0.5f ? 0.5f * BackIn(2f * p) : 1f - 0.5f * BackIn(2f - 2f * p));
			case EaseType.easeOutBounce:
				return start + d * BounceOut(p);
			case EaseType.easeInOutBounce:
				return start + d * (p < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * p)) : 0.5f + 0.5f * BounceOut(2f * p - 1f));
			default:
				return start + d * p;
		}
	}

	/// <summary>Pulls back a little before going forward (overshoot 1.70158).</summary>
	static float BackIn(float p)
	{
		const float s = 1.70158f;
		return p * p * ((s + 1f) * p - s);
	}

	/// <summary>Falls to 1 and bounces three times, each bounce lower.</summary>
	static float BounceOut(float p)
	{
		const float k = 7.5625f;
		if (p < 1f / 2.75f)
		{
			return k * p * p;
		}
		if (p < 2f / 2.75f)
		{
			p -= 1.5f / 2.75f;
			return k * p * p + 0.75f;
		}
		if (p < 2.5f / 2.75f)
		{
			p -= 2.25f / 2.75f;
			return k * p * p + 0.9375f;
		}
		p -= 2.625f / 2.75f;
		return k * p * p + 0.984375f;
	}

	#endregion

	#region arguments

	enum Space
	{
		World,
		Local,
		WorldEuler,
		LocalEuler,
		Scale,
		Amount,
	}

	/// <summary>A copy of the arguments with lower-case keys and int / double values as float.</summary>
	static Hashtable Clean(Hashtable args)
	{
		var clean = new Hashtable(args != null ? args.Count : 0);
		if (args == null)
		{
			return clean;
		}
		foreach (DictionaryEntry entry in args)
		{
			string key = entry.Key.ToString().ToLowerInvariant();
			object value = entry.Value;
			if (value is int || value is double || value is long || value is short || value is decimal)
			{
				value = Convert.ToSingle(value);
			}
			clean[key] = value;
		}
		return clean;
	}

	static string MethodName(Kind kind)
	{
		switch (kind)
		{
			case Kind.MoveAdd:
			case Kind.RotateBy:
				return kind == Kind.MoveAdd ? "add" : "by";
			case Kind.PunchScale:
			case Kind.ShakeScale:
				return "scale";
			case Kind.ShakePosition:
				return "position";
			case Kind.ShakeRotation:
				return "rotation";
			default:
				return "to";
		}
	}

	/// <summary>
	/// The vector under key (a Vector3, or a Transform's position / rotation / scale), then any "x",
	/// "y", "z" replacing single axes of it.
	/// </summary>
	static Vector3 ReadVector(Hashtable args, string key, Vector3 current, Transform self, Space space)
	{
		Vector3 v = current;
		object value = args[key];
		if (value is Vector3)
		{
			v = (Vector3)value;
		}
		else if (value is Vector2)
		{
			v = (Vector2)value;
		}
		else if (value is Transform)
		{
			var other = (Transform)value;
			switch (space)
			{
				case Space.Local: v = other.localPosition; break;
				case Space.WorldEuler: v = other.eulerAngles; break;
				case Space.LocalEuler: v = other.localEulerAngles; break;
				case Space.Scale: v = other.localScale; break;
				default: v = other.position; break;
			}
		}
		v.x = GetFloat(args, "x", v.x);
		v.y = GetFloat(args, "y", v.y);
		v.z = GetFloat(args, "z", v.z);
		return v;
	}

	static float GetFloat(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		return value is float ? (float)value : fallback;
	}

	static bool GetBool(Hashtable args, string key, bool fallback)
	{
		object value = args[key];
		return value is bool ? (bool)value : fallback;
	}

	static T GetEnum<T>(Hashtable args, string key, T fallback) where T : struct
	{
		object value = args[key];
		if (value is T)
		{
			return (T)value;
		}
		var text = value as string;
		T parsed;
		if (text != null && Enum.TryParse(text, true, out parsed))
		{
			return parsed;
		}
		return fallback;
	}

	#endregion
}
