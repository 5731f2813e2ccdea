// Replacement for the iTween tweening plug-in, which no registry here serves: MoveTo and RotateBy move
// an object over the "time" given, eased as asked. Keys are read in any case ("easetype", "easeType").
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutSine, easeInOutQuad }

	Vector3 from, to;
	float turns, startY, time, elapsed;
	bool rotate;
	EaseType ease;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[((string)args[i]).ToLower()] = args[i + 1];
		return h;
	}

	// to the x, y and z given; an axis not given stays
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Add(target, args);
		Vector3 p = target.transform.position;
		t.from = p;
		t.to = new Vector3(Get(args, "x", p.x), Get(args, "y", p.y), Get(args, "z", p.z));
	}

	// about y by the whole turns given
	public static void RotateBy(GameObject target, Hashtable args)
	{
		iTween t = Add(target, args);
		t.rotate = true;
		t.startY = target.transform.eulerAngles.y;
		t.turns = Get(args, "y", 0);
	}

	static iTween Add(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.time = Get(args, "time", 1);
		object e = args["easetype"];
		t.ease = e is EaseType k ? k : Enum.Parse<EaseType>((string)e ?? "easeInOutSine");
		return t;
	}

	static float Get(Hashtable args, string key, float otherwise) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise; }

	void Update()
	{
		elapsed = MathF.Min(elapsed + Time.deltaTime, time);
		float s = elapsed / time;
		s = ease == EaseType.easeInOutSine ? (1 - MathF.Cos(MathF.PI * s)) / 2 : s < 0.5f ? 2 * s * s : 1 - 2 * (1 - s) * (1 - s);
		if (rotate)
		{
			Vector3 e = transform.eulerAngles;
			transform.eulerAngles = new Vector3(e.x, startY + 360 * turns * s, e.z);
		}
		else
			transform.position = from + (to - from) * s;
		if (elapsed >= time)
			Destroy(this);
	}
}
