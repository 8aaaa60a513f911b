/*
 * Records the target's starting pose and, once the target is gone, spawns replace there as the new
 * target.
 */
using UnityEngine;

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
			if(replace != null) target = Instantiate(replace, posBuffer, rotBuffer) as Transform;
		}
}
}
