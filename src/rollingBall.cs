/*
 * Each physics step, arrow or WASD keys push the rigidbody along the camera's forward axis or turn
 * it.
 */
using UnityEngine;

public class rollingBall : MonoBehaviour
{
	void FixedUpdate ()
    {
        if( Input.GetKey("up") || Input.GetKey("w") )
        {
            rigidbody.AddForce( Camera.main.transform.forward * 450 );
        }
        if( Input.GetKey("down") || Input.GetKey("s")  )
        {
            rigidbody.AddForce( Camera.main.transform.forward * -250 );
        }
        if( Input.GetKey("right") || Input.GetKey("d")  )
        {
            // This overload treats the camera up vector as Euler angles, so a level camera turns
            // one degree per step.
            this.transform.Rotate(Camera.main.transform.up, Space.World);
        }
        if( Input.GetKey("left") || Input.GetKey("a") )
        {
           this.transform.Rotate(-Camera.main.transform.up, Space.World);
        }
    }
}
