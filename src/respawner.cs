using UnityEngine;

/// <summary>
/// Recreates replace at target's starting pose whenever target is gone.
/// </summary>
public class respawner : MonoBehaviour
{
	public Transform target;
	public Transform replace;
	private Vector3 posBuffer;
	private Quaternion rotBuffer;
	void Start ()
	{
		posBuffer = target.position;
		rotBuffer = target.rotation;
	}
	
	void Update ()
	{
		if(target == null)
		{
			Vector3 pos = posBuffer;
			if(replace != null) target = Instantiate(replace, pos, rotBuffer) as Transform;
		}
}
}
