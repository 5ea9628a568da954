// Stand-in for iTween (iTween animation library): a tween is a component on its object that moves position, scale, rotation or a value over the frames and sends onupdate/oncomplete by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
		Value,
	}

	Kind m_kind;
	Hashtable m_args;
	float m_time;
	float m_delay;
	LoopType m_loop;
	bool m_started;
	bool m_reverse;
	float m_elapsed;
	Vector3 m_from;
	Vector3 m_to;
	float m_valueFrom;
	float m_valueTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	// Ends every tween on the object where it stands, without its oncomplete.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Halt();
	}

	// A new tween of the same kind replaces the one running on the object.
	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.m_kind == kind && kind != Kind.Value) running.Halt();
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = args;
		// A speed argument is not read here, while iTween would work out the duration from it.
		tween.m_time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.m_delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.m_loop = LoopTypeOf(args["looptype"]);
	}

	static LoopType LoopTypeOf(object value)
	{
		LoopType loop;
		if ((value is Enum || value is string) && Enum.TryParse(value.ToString(), true, out loop)) return loop;
		return LoopType.none;
	}

	bool m_halted;

	void Halt()
	{
		m_halted = true;
		Destroy(this);
	}

	void Update()
	{
		if (m_halted) return;
		float delta = Time.deltaTime;
		if (m_delay > 0)
		{
			m_delay -= delta;
			if (m_delay > 0) return;
			delta = -m_delay;
		}
		if (!m_started) Begin();

		m_elapsed += delta;
		float percentage = m_time > 0 ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(m_reverse ? 1f - percentage : percentage);
		if (percentage < 1f) return;

		switch (m_loop)
		{
			case LoopType.none:
				Send("oncomplete", "oncompletetarget", null);
				Halt();
				break;
			case LoopType.loop:
				m_elapsed = 0;
				break;
			case LoopType.pingPong:
				m_elapsed = 0;
				m_reverse = !m_reverse;
				break;
		}
	}

	void Begin()
	{
		m_started = true;
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.Move:
				m_from = t.position;
				m_to = (Vector3)m_args["position"];
				break;
			case Kind.Scale:
				m_from = t.localScale;
				m_to = (Vector3)m_args["scale"];
				break;
			case Kind.Rotate:
				m_from = t.eulerAngles;
				m_to = (Vector3)m_args["rotation"];
				// The shortest way round each axis.
				m_to = new Vector3(m_from.x + Mathf.DeltaAngle(m_from.x, m_to.x), m_from.y + Mathf.DeltaAngle(m_from.y, m_to.y), m_from.z + Mathf.DeltaAngle(m_from.z, m_to.z));
				break;
			case Kind.Value:
				m_valueFrom = Convert.ToSingle(m_args["from"]);
				m_valueTo = Convert.ToSingle(m_args["to"]);
				break;
		}
	}

	void Apply(float percentage)
	{
		// Any easetype argument is ignored and every tween eases out exponentially, while iTween
		// applies the easing named in the hash.
		float eased = EaseOutExpo(percentage);
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.Move:
				// This always sets the world position: the stub does not read iTween's islocal
				// option, which moves localPosition instead.
				t.position = m_from + (m_to - m_from) * eased;
				break;
			case Kind.Scale:
				t.localScale = m_from + (m_to - m_from) * eased;
				break;
			case Kind.Rotate:
				t.eulerAngles = m_from + (m_to - m_from) * eased;
				break;
			case Kind.Value:
				Send("onupdate", "onupdatetarget", m_valueFrom + (m_valueTo - m_valueFrom) * eased);
				break;
		}
	}

	// iTween's default easing.
	static float EaseOutExpo(float p)
	{
		return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
	}

	// Calls the named method on every script of the target object, as SendMessage does.
	void Send(string nameKey, string targetKey, object value)
	{
		string methodName = m_args[nameKey] as string;
		if (string.IsNullOrEmpty(methodName)) return;
		GameObject target = m_args[targetKey] as GameObject;
		UnityEngine.StandIn.Messages.Send(target != null ? target : gameObject, methodName, value);
	}
}
