// Small working replacement for iTween: a component that moves, rotates, scales, shakes or punches its object over time on the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutCubic,
		easeOutQuart,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeOutExpo,
		linear,
		easeOutBounce,
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	// Every tween component not yet stopped or finished.
	static readonly List<iTween> running = new List<iTween>();

	// What the tween does: type is move, rotate, scale, look, shake or punch; method is to, by, add,
	// position, rotation or scale. Stop(go, "MoveTo") matches the start of type + method.
	string type;
	string method;
	Dictionary<string, object> args;

	float time = 1f;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	Space space = Space.Self;
	bool isLocal;

	bool started;
	bool stopped;
	bool reverse;
	float percentage;

	// Values taken when the tween starts (its first Update).
	Vector3 from;
	Vector3 to;
	Vector3 lastOffset;
	Vector3 amount;

	#region Public calls
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "by");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "by");
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	public static void LookTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "look", "to");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "rotation");
	}

	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "punch", "position");
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, "punch", "scale");
	}

	/// <summary>
	/// Called every frame by its caller: moves the object a step of the way to position, reaching it in
	/// about time seconds. Adds no component.
	/// </summary>
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		Transform t = target.transform;
		float step = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
		t.position = t.position + (position - t.position) * step;
	}

	public static int Count()
	{
		running.RemoveAll(tween => tween == null);
		return running.Count;
	}

	public static int Count(GameObject target)
	{
		int count = 0;
		foreach (iTween tween in target.GetComponents<iTween>()) {
			if (!tween.stopped)
				count++;
		}
		return count;
	}

	public static void Stop()
	{
		foreach (iTween tween in running.ToArray()) {
			if (tween != null)
				tween.Dispose();
		}
		running.Clear();
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	/// <summary>
	/// Stops the tweens of the object whose kind starts with type, e.g. "rotate" or "MoveTo".
	/// </summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) {
			string kind = tween.type + tween.method;
			if (kind.StartsWith(type, StringComparison.OrdinalIgnoreCase))
				tween.Dispose();
		}
	}
	#endregion

	#region Setting up
	static void Launch(GameObject target, Hashtable hash, string type, string method)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in hash)
			args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		// A new tween replaces the running ones of the same kind on the object.
		foreach (iTween other in target.GetComponents<iTween>()) {
			if (other.type == type && other.method == method)
				other.Dispose();
		}

		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = args;
		tween.ReadArgs();
		running.Add(tween);
	}

	void ReadArgs()
	{
		if (args.ContainsKey("time"))
			time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("easetype")) {
			object value = args["easetype"];
			easeType = value is EaseType ? (EaseType)value : (EaseType)Enum.Parse(typeof(EaseType), value.ToString(), true);
		}
		if (args.ContainsKey("looptype")) {
			object value = args["looptype"];
			loopType = value is LoopType ? (LoopType)value : (LoopType)Enum.Parse(typeof(LoopType), value.ToString(), true);
		}
		if (args.ContainsKey("islocal"))
			isLocal = (bool)args["islocal"];
		if (args.ContainsKey("space"))
			space = (Space)args["space"];
	}

	// The Vector3 (or a Transform's position) under key, else the x, y, z keys over the given vector.
	Vector3 VectorArg(Vector3 vector, string key = null)
	{
		if (key != null && args.ContainsKey(key)) {
			object value = args[key];
			return value is Transform ? ((Transform)value).position : (Vector3)value;
		}
		if (args.ContainsKey("x"))
			vector.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y"))
			vector.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z"))
			vector.z = Convert.ToSingle(args["z"]);
		return vector;
	}

	Vector3 Position {
		get { return isLocal ? transform.localPosition : transform.position; }
		set {
			if (isLocal)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	Vector3 EulerAngles {
		get { return isLocal ? transform.localEulerAngles : transform.eulerAngles; }
		set {
			if (isLocal)
				transform.localRotation = Quaternion.Euler(value);
			else
				transform.rotation = Quaternion.Euler(value);
		}
	}

	// Takes the start and end values when the tween starts.
	void TweenStart()
	{
		started = true;
		lastOffset = Vector3.zero;
		switch (type) {
		case "move":
			if (method == "to") {
				from = Position;
				to = VectorArg(from, "position");
			} else {
				amount = VectorArg(Vector3.zero);
			}
			break;
		case "rotate":
			if (method == "to") {
				from = EulerAngles;
				to = ShortestTo(from, VectorArg(from));
			} else if (method == "by") {
				// RotateBy counts whole turns.
				amount = VectorArg(Vector3.zero, "amount") * 360f;
			} else {
				amount = VectorArg(Vector3.zero);
			}
			break;
		case "look":
			from = EulerAngles;
			to = ShortestTo(from, LookAngles(from));
			break;
		case "scale":
			from = transform.localScale;
			to = VectorArg(from);
			break;
		case "shake":
		case "punch":
			amount = VectorArg(Vector3.zero, "amount");
			from = method == "scale" ? transform.localScale : Vector3.zero;
			break;
		}

		// A speed gives the time from the distance to cover.
		if (args.ContainsKey("speed") && method == "to") {
			float speed = Convert.ToSingle(args["speed"]);
			if (speed > 0f)
				time = Vector3.Distance(from, to) / speed;
		}

		SendCallback("onstart");
	}

	// End angles that reach each axis the short way round.
	static Vector3 ShortestTo(Vector3 start, Vector3 end)
	{
		return new Vector3(start.x + Mathf.DeltaAngle(start.x, end.x), start.y + Mathf.DeltaAngle(start.y, end.y), start.z + Mathf.DeltaAngle(start.z, end.z));
	}

	// The euler angles that face looktarget; with an "axis" only that axis turns.
	Vector3 LookAngles(Vector3 current)
	{
		Vector3 dir = (Vector3)args["looktarget"] - transform.position;
		Vector3 angles = current;
		if (dir.sqrMagnitude > 0f) {
			angles.x = -Mathf.Atan2(dir.y, Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z)) * Mathf.Rad2Deg;
			angles.y = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
			angles.z = 0f;
		}
		if (args.ContainsKey("axis")) {
			switch (args["axis"].ToString().ToLowerInvariant()) {
			case "x":
				return new Vector3(angles.x, current.y, current.z);
			case "y":
				return new Vector3(current.x, angles.y, current.z);
			case "z":
				return new Vector3(current.x, current.y, angles.z);
			}
		}
		return angles;
	}
	#endregion

	#region Running
	void Update()
	{
		if (stopped)
			return;
		if (!started)
			TweenStart();

		float step = time <= 0f ? 1f : Time.deltaTime / time;
		percentage += reverse ? -step : step;
		// Time past the end, carried into the next loop.
		float over = reverse ? -percentage : percentage - 1f;
		bool ended = over > -1e-5f;
		if (ended)
			percentage = reverse ? 0f : 1f;
		Apply(percentage);
		if (!ended)
			return;

		over = Mathf.Max(0f, over);
		switch (loopType) {
		case LoopType.none:
			Dispose();
			break;
		case LoopType.loop:
			// A relative tween goes on from where it ended; one to fixed values starts over.
			lastOffset = Vector3.zero;
			percentage = Mathf.Min(over, 1f);
			Apply(percentage);
			break;
		case LoopType.pingPong:
			reverse = !reverse;
			percentage = reverse ? 1f - Mathf.Min(over, 1f) : Mathf.Min(over, 1f);
			Apply(percentage);
			break;
		}
		SendCallback("oncomplete");
	}

	void Apply(float t)
	{
		switch (type) {
		case "move":
			if (method == "to") {
				Position = Vector3.LerpUnclamped(from, to, Ease(t));
			} else {
				Vector3 offset = amount * Ease(t);
				Vector3 delta = offset - lastOffset;
				lastOffset = offset;
				transform.position = transform.position + (space == Space.Self ? transform.rotation * delta : delta);
			}
			break;
		case "rotate":
		case "look":
			if (method == "to") {
				EulerAngles = Vector3.LerpUnclamped(from, to, Ease(t));
			} else {
				RotateOffset(amount * Ease(t));
			}
			break;
		case "scale":
			transform.localScale = Vector3.LerpUnclamped(from, to, Ease(t));
			break;
		case "shake":
			// A random turn within amount, shrinking to nothing at the end.
			Vector3 shake = t >= 1f ? Vector3.zero : new Vector3(
				UnityEngine.Random.Range(-amount.x, amount.x),
				UnityEngine.Random.Range(-amount.y, amount.y),
				UnityEngine.Random.Range(-amount.z, amount.z)) * (1f - t);
			RotateOffset(shake);
			break;
		case "punch":
			Vector3 punch = new Vector3(Punch(amount.x, t), Punch(amount.y, t), Punch(amount.z, t));
			if (method == "scale") {
				transform.localScale = from + punch;
			} else {
				Vector3 delta = punch - lastOffset;
				lastOffset = punch;
				transform.position = transform.position + (space == Space.Self ? transform.rotation * delta : delta);
			}
			break;
		}
	}

	// Turns the object from the last offset angles to the new ones, leaving other turns alone.
	void RotateOffset(Vector3 offset)
	{
		Quaternion undo = Quaternion.Inverse(Quaternion.Euler(lastOffset));
		Quaternion turn = Quaternion.Euler(offset);
		lastOffset = offset;
		if (space == Space.Self)
			transform.localRotation = transform.localRotation * undo * turn;
		else
			transform.rotation = turn * undo * transform.rotation;
	}

	void SendCallback(string name)
	{
		if (!args.ContainsKey(name) || args[name] == null)
			return;
		object targetValue = args.ContainsKey(name + "target") ? args[name + "target"] : null;
		GameObject receiver = targetValue as GameObject;
		if (receiver == null)
			receiver = gameObject;
		object param = args.ContainsKey(name + "params") ? args[name + "params"] : null;
		if (param != null)
			receiver.SendMessage(args[name].ToString(), param, SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(args[name].ToString(), SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		if (stopped)
			return;
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}
	#endregion

	#region Easing
	float Ease(float t)
	{
		switch (easeType) {
		case EaseType.linear:
			return t;
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInOutSine:
			return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
		case EaseType.easeOutCubic:
			return 1f - Mathf.Pow(1f - t, 3f);
		case EaseType.easeOutQuart:
			return 1f - Mathf.Pow(1f - t, 4f);
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeOutBounce:
			return Bounce(t);
		case EaseType.easeOutElastic:
			if (t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		}
		return t;
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d)
			return n * t * t;
		if (t < 2f / d) {
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d) {
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	// A hit of size amplitude that swings back and forth and dies away, 0 at both ends.
	static float Punch(float amplitude, float t)
	{
		if (t <= 0f || t >= 1f)
			return 0f;
		const float period = 0.3f;
		return amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / period);
	}
	#endregion
}
