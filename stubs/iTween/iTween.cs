// Plain stand-in for the iTween tweening library: a component on the target that eases its position or punches its scale over time on the frame loop, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, PunchScale }

	Kind kind;
	bool configured, begun, stopped, isLocal, hasBase;
	float duration = 1f, delay, elapsed;
	string easeType = "easeoutexpo";
	Hashtable args;
	Vector3 from, to, amount, baseScale;

	public static Hashtable Hash(params object[] pairs)
	{
		var table = new Hashtable();
		if (pairs.Length % 2 != 0) Debug.LogError("iTween.Hash needs key/value pairs; the last key has no value");
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.PunchScale, args); }

	public static void Stop(GameObject target, bool includechildren)
	{
		if (!target) return;
		foreach (iTween t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>()) t.Halt();
	}

	static void Launch(GameObject target, Kind kind, Hashtable raw)
	{
		if (!target) return;
		var args = new Hashtable();
		if (raw != null) foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		Vector3 keepScale = target.transform.localScale;
		bool keep = false;
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.stopped || old.kind != kind) continue;
			if (kind == Kind.PunchScale && old.begun) { keepScale = old.baseScale; keep = true; target.transform.localScale = keepScale; }
			old.Halt();
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.configured = true;
		// Only time, delay, islocal and easetype are read here, with position, amount, x, y and z
		// read in Begin; iTween's other arguments, such as speed, looptype and the oncomplete
		// callbacks, are ignored.
		if (args.ContainsKey("time")) t.duration = Mathf.Max(0f, Number(args["time"]));
		if (args.ContainsKey("delay")) t.delay = Mathf.Max(0f, Number(args["delay"]));
		if (args.ContainsKey("islocal")) t.isLocal = Convert.ToBoolean(args["islocal"]);
		if (args["easetype"] != null) t.easeType = args["easetype"].ToString().ToLowerInvariant();
		if (keep) { t.baseScale = keepScale; t.hasBase = true; }
	}

	static float Number(object o) { return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture); }

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	void Begin()
	{
		begun = true;
		if (kind == Kind.Move)
		{
			from = isLocal ? transform.localPosition : transform.position;
			to = from;
			if (args["position"] is Transform p) to = isLocal ? p.localPosition : p.position;
			else if (args["position"] is Vector3 v) to = v;
			if (args.ContainsKey("x")) to.x = Number(args["x"]);
			if (args.ContainsKey("y")) to.y = Number(args["y"]);
			if (args.ContainsKey("z")) to.z = Number(args["z"]);
		}
		else
		{
			if (!hasBase) { baseScale = transform.localScale; hasBase = true; }
			if (args["amount"] is Vector3 a) amount = a;
			if (args.ContainsKey("x")) amount.x = Number(args["x"]);
			if (args.ContainsKey("y")) amount.y = Number(args["y"]);
			if (args.ContainsKey("z")) amount.z = Number(args["z"]);
		}
	}

	void Update()
	{
		if (!configured || stopped) { if (!stopped) Halt(); return; }
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		Apply(t);
		if (t >= 1f) Halt();
	}

	void Apply(float t)
	{
		if (kind == Kind.Move)
		{
			Vector3 p = from + (to - from) * (t >= 1f ? 1f : Ease(easeType, t));
			if (isLocal) transform.localPosition = p; else transform.position = p;
		}
		else transform.localScale = baseScale + amount * (t >= 1f ? 0f : Punch(t));
	}

	// A punch jumps out and swings back about the start with a shrinking swing, ending at rest.
	static float Punch(float t) { return (1f - t) * Mathf.Sin(t * Mathf.PI * 6f); }

	static float Ease(string type, float t)
	{
		const float twoPi = Mathf.PI * 2f;
		switch (type)
		{
			case "easeoutexpo": return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case "easeoutelastic": return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * twoPi / 3f) + 1f;
			// Any other ease name, such as linear, falls back to easeoutexpo here, while iTween
			// has a curve of its own for each of its ease types.
			default: return Ease("easeoutexpo", t);
		}
	}
}
