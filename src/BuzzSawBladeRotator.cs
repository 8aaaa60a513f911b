/*
 * Spins the object about its local x axis at speed degrees per second.
 */
using UnityEngine;

public class BuzzSawBladeRotator : MonoBehaviour
{
	public int speed = 10;
	void Update ()
    {
        transform.Rotate (Vector3.right * speed * Time.deltaTime);
    }
}
