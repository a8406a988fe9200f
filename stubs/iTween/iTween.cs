// Replacement of iTween: one component per tween moving, rotating or scaling its object in game time, then sending oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string method;
	string kind;
	Hashtable args;
	float waited;
	float elapsed;
	bool running;
	bool stopped;
	bool onlyY;
	Vector3 from;
	Vector3 to;
	Vector3 end;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is silently dropped here, unlike iTween, which logs an error
		// and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "MoveTo");
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Hash("rotation", rotation, "time", time), "RotateTo");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "RotateTo");
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "RotateBy");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "ScaleTo");
	}

	public static void ScaleBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "ScaleBy");
	}

	// Removes every tween on target; none of them sends oncomplete.
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Kill();
		}
	}

	static void Launch(GameObject target, Hashtable args, string method)
	{
		if (target == null)
		{
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.method = method;
		tween.kind = method.Substring(0, method.Length - 2);
		tween.args = args ?? new Hashtable();
	}

	float Number(string key, float fallback)
	{
		return args[key] == null ? fallback : Convert.ToSingle(args[key]);
	}

	Vector3 Vector(string key, Vector3 fallback)
	{
		return args[key] is Vector3 ? (Vector3)args[key] : fallback;
	}

	void Update()
	{
		if (stopped || args == null)
		{
			return;
		}
		if (!running)
		{
			waited += Time.deltaTime;
			if (waited < Number("delay", 0f))
			{
				return;
			}
			Begin();
		}
		else
		{
			elapsed += Time.deltaTime;
		}
		float time = Number("time", 1f);
		// Only pingPong given as a string loops here; iTween also has loop and accepts LoopType
		// values.
		if ("pingPong".Equals(args["looptype"] as string, StringComparison.OrdinalIgnoreCase))
		{
			// Back and forth until Stop, never completing.
			int leg = time > 0f ? (int)(elapsed / time) : 0;
			float e = time > 0f ? Ease((elapsed - leg * time) / time) : 1f;
			Apply(Value(leg % 2 == 0 ? e : 1f - e));
		}
		else if (elapsed >= time)
		{
			Apply(end);
			Finish();
		}
		else
		{
			Apply(Value(Ease(elapsed / time)));
		}
	}

	// Reads the start value and replaces a running tween of the same kind (Move, Rotate, Scale) on this object.
	void Begin()
	{
		running = true;
		foreach (iTween other in gameObject.GetComponents<iTween>())
		{
			if (other != this && other.running && other.kind == kind)
			{
				other.Kill();
			}
		}
		Transform t = transform;
		Vector3 one = new Vector3(1f, 1f, 1f);
		switch (method)
		{
			case "MoveTo":
				from = IsLocal() ? t.localPosition : t.position;
				to = Vector("position", from);
				if (args["path"] is Vector3[] points && points.Length > 0)
				{
					// Like iTween's movetopath, start from where the object is when that is not the first point.
					bool atFirst = points[0].x == from.x && points[0].y == from.y && points[0].z == from.z;
					path = new Vector3[points.Length + (atFirst ? 0 : 1)];
					path[0] = from;
					Array.Copy(points, 0, path, path.Length - points.Length, points.Length);
					to = path[path.Length - 1];
				}
				else if (args["position"] == null && args["y"] != null)
				{
					to.y = Number("y", 0f);
					onlyY = true;
				}
				end = to;
				break;
			case "RotateTo":
				from = t.eulerAngles;
				end = Vector("rotation", from);
				to = new Vector3(from.x + Shortest(end.x - from.x), from.y + Shortest(end.y - from.y), from.z + Shortest(end.z - from.z));
				break;
			case "RotateBy":
				from = t.localEulerAngles;
				to = end = from + Vector("amount", new Vector3(0f, 0f, 0f)) * 360f;
				break;
			case "ScaleTo":
				from = t.localScale;
				to = end = Vector("scale", from);
				break;
			default:
				from = t.localScale;
				Vector3 amount = Vector("amount", one);
				to = end = new Vector3(from.x * amount.x, from.y * amount.y, from.z * amount.z);
				break;
		}
	}

	bool IsLocal()
	{
		return args["islocal"] is bool && (bool)args["islocal"];
	}

	static float Shortest(float delta)
	{
		delta %= 360f;
		return delta > 180f ? delta - 360f : (delta < -180f ? delta + 360f : delta);
	}

	Vector3 Value(float e)
	{
		if (path == null || path.Length < 2)
		{
			return from + (to - from) * e;
		}
		// Catmull-Rom spline through every point, each segment an equal share of the time.
		int segments = path.Length - 1;
		int i = Math.Clamp((int)(e * segments), 0, segments - 1);
		float u = e * segments - i;
		Vector3 b = path[i];
		Vector3 c = path[i + 1];
		Vector3 a = i > 0 ? path[i - 1] : b + (b - c);
		Vector3 d = i + 2 < path.Length ? path[i + 2] : c + (c - b);
		return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
	}

	void Apply(Vector3 value)
	{
		Transform t = transform;
		switch (method)
		{
			case "MoveTo":
				if (onlyY)
				{
					Vector3 current = IsLocal() ? t.localPosition : t.position;
					value = new Vector3(current.x, value.y, current.z);
				}
				if (IsLocal())
				{
					t.localPosition = value;
				}
				else
				{
					t.position = value;
				}
				break;
			case "RotateTo":
				t.eulerAngles = value;
				break;
			case "RotateBy":
				t.localEulerAngles = value;
				break;
			default:
				t.localScale = value;
				break;
		}
	}

	float Ease(float t)
	{
		// Other names fall back to easeOutExpo here; iTween knows all its ease types, by name or
		// as an EaseType value.
		switch (args["easetype"] as string)
		{
			case "linear":
				return t;
			case "easeInOutQuint":
				t *= 2f;
				return t < 1f ? 0.5f * t * t * t * t * t : 0.5f * ((t - 2f) * (t - 2f) * (t - 2f) * (t - 2f) * (t - 2f) + 2f);
			case "easeOutCubic":
				return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
			case "easeInExpo":
				return MathF.Pow(2f, 10f * (t - 1f));
			case "easeInSine":
				return 1f - MathF.Cos(t * MathF.PI / 2f);
			case "easeInOutSine":
				return 0.5f * (1f - MathF.Cos(MathF.PI * t));
			default:
				// easeOutExpo, iTween's default.
				return 1f - MathF.Pow(2f, -10f * t);
		}
	}

	void Kill()
	{
		if (!stopped)
		{
			stopped = true;
			Destroy(this);
		}
	}

	// Ends the tween, then sends oncomplete (with oncompleteparams, if any) to oncompletetarget or this object.
	void Finish()
	{
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if ((object)receiver == null)
		{
			receiver = gameObject;
		}
		Kill();
		string message = args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(message) && receiver != null)
		{
			receiver.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
