// Replacement for the iTween tweening script, written from the game's calls: each tween is a
// component on the tweened object, run by the engine's frame on game time. Linear easing only.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Rotate, RotateBy, Scale, Shake }

	Kind kind;
	Hashtable args;
	string loop;
	float time, delay, elapsed;
	bool paused, stopped, begun;
	Vector3 from, to;

	/// <summary>The argument table of key, value pairs; keys are matched ignoring case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd count drops the last argument here, while iTween itself logs an error and returns
		// null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
	/// <summary>Turns by the degrees given for each axis.</summary>
	public static void RotateBy(GameObject target, Hashtable args) => Launch(target, Kind.RotateBy, args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
	/// <summary>Random offsets up to x and y in size, back where it started at the end.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, Kind.Shake, args);

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		var tween = (iTween)target.AddComponent(typeof(iTween));
		tween.kind = kind;
		tween.args = args;
		tween.time = Number("time", args, 1);
		tween.delay = Number("delay", args, 0);
		tween.loop = (args["looptype"] as string)?.ToLowerInvariant();
	}

	static float Number(string key, Hashtable args, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

	static iTween[] Tweens(GameObject target) => target.components.OfType<iTween>().Where(t => !t.stopped).ToArray();

	public static void Pause(GameObject target)
	{
		foreach (var tween in Tweens(target))
			tween.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (var tween in Tweens(target))
			tween.paused = false;
	}

	public static void Stop(GameObject target)
	{
		foreach (var tween in Tweens(target))
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	Vector3 Axes(Vector3 v) => new Vector3(Number("x", args, v.x), Number("y", args, v.y), Number("z", args, v.z));

	bool local => args["islocal"] is bool islocal && islocal;

	Vector3 Value
	{
		get => kind == Kind.Scale ? transform.localScale : kind == Kind.Rotate || kind == Kind.RotateBy ? transform.localRotation.eulerAngles : local ? transform.localPosition : transform.position;
		set
		{
			if (kind == Kind.Scale)
				transform.localScale = value;
			else if (kind == Kind.Rotate || kind == Kind.RotateBy)
				transform.localRotation.eulerAngles = value;
			else if (local)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	void Update()
	{
		if (paused || stopped)
			return;
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!begun)
		{
			begun = true;
			from = Value;
			to = kind == Kind.RotateBy || kind == Kind.Shake ? Axes(Vector3.zero) : Axes(from);
			if (kind == Kind.RotateBy)
				to += from;
		}
		elapsed += Time.deltaTime;
		float cycles = elapsed / time + 0.0001f, part = Math.Min(cycles, 1);
		bool ends = loop != "loop" && loop != "pingpong";
		if (!ends)
			part = loop == "pingpong" && (int)cycles % 2 == 1 ? 1 - cycles % 1 : cycles % 1;
		if (kind == Kind.Shake)
			Value = part >= 1 ? from : from + new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
		else
			Value = from + (to - from) * part;
		if (ends && part >= 1)
		{
			stopped = true;
			Destroy(this);
			// Only oncomplete and oncompletetarget are read here. iTween also acts on
			// oncompleteparams, onstart and onupdate, which this stub ignores.
			if (args["oncomplete"] is string message)
				(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(message);
		}
	}
}
