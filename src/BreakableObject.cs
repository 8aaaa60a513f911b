/*
 * Moves an object across the view with iTween until a hard enough collision, contact with a
 * trigger named Hand, or an optional click breaks it. Breaking removes the intact child, collider
 * and rigidbody, then spawns a fragments prefab whose pieces get random force and torque;
 * coroutines later strip their parts and destroy everything.
 */
using UnityEngine;
using System.Collections;

public class BreakableObject : MonoBehaviour
{

	public Transform fragments;
	public float waitForRemoveCollider = 1;
	public float waitForRemoveRigid = 10;
	public float waitForDestroy = 2;
	public float explosiveForce = 350;
	public float durability = 5;
	public ParticleSystem breakParticles;
	public bool mouseClickDestroy = false;
	private Transform fragmentd;
	private bool broken = false;
	/// <summary>
	/// Shared by every instance: 1 pauses and 2 resumes all their tweens each frame, and each Start
	/// resets it to 0.
	/// </summary>
	public static int state = 0;


	void Start()
	{
	state = 0;
	// Objects starting at or right of their parent's origin head for local x -0.62, the rest for
	// 0.62, over 10 seconds.
	if(gameObject.transform.localPosition.x >= 0){
	iTween.MoveTo(gameObject, iTween.Hash("x", -0.62f, "y", 0.4f, "time", 10f, "islocal",true,"easetype", "linear"));		}
	else{
	iTween.MoveTo(gameObject, iTween.Hash("x", 0.62f, "y", 0.4f, "time", 10f, "islocal",true,"easetype", "linear"));	
	}
	iTween.RotateTo(gameObject,iTween.Hash("x",310,"y",300,"z",280,"time",10f,"easetype","linear"));}

	void OnCollisionEnter(Collision collision)
	{
		
		// With the default durability of 5, an impact of exactly 5 does not break it.
		if (collision.relativeVelocity.magnitude > durability)
		{
			triggerBreak();
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.name == "Hand")
		{
			triggerBreak();
		}

	}
	void OnMouseDown()
	{
		if(mouseClickDestroy)
			triggerBreak();
	}
	void triggerBreak()
	{
		Destroy(transform.FindChild("object").gameObject);
		iTween.Stop(gameObject);
		Destroy(transform.collider);
		Destroy(transform.rigidbody);
		StartCoroutine(breakObject());
	}

	IEnumerator breakObject()
	{
		if (!broken)
		{
			broken = true;
			if (breakParticles != null)
			{
				ParticleSystem ps = Instantiate(breakParticles, transform.position, transform.rotation) as ParticleSystem;
				Destroy(ps.gameObject, 2f);
			}
			fragmentd = Instantiate(fragments, transform.position, transform.rotation) as Transform;
			// Fragments last at least 2 seconds: a waitForDestroy of 1 still gives 2, and 5 gives
			// 5.
			Destroy(fragmentd.gameObject, waitForDestroy > 2 ? waitForDestroy : 2f);
			fragmentd.localScale = transform.localScale;
			Transform frags = fragmentd.FindChild("fragments");
			foreach (Transform child in frags)
			{
				// Each force and torque axis is drawn between minus and plus explosiveForce, -350
				// to 350 by default.
				child.rigidbody.AddForce(Random.Range(-explosiveForce, explosiveForce), Random.Range(-explosiveForce, explosiveForce), Random.Range(-explosiveForce, explosiveForce));
				child.rigidbody.AddTorque(Random.Range(-explosiveForce, explosiveForce), Random.Range(-explosiveForce, explosiveForce), Random.Range(-explosiveForce, explosiveForce));
			}
			if (transform.FindChild("particles") != null)
				transform.FindChild("particles").particleEmitter.emit = false;
			StartCoroutine(removeColliders());
			StartCoroutine(removeRigids());
			// With a positive wait this object and the fragments go together; otherwise this
			// object goes after 1 second and the fragments rely on the earlier timed Destroy.
			if (waitForDestroy > 0)
			{
				yield return new WaitForSeconds(waitForDestroy);
				Destroy(fragmentd.gameObject);
				Destroy(transform.gameObject);
			}
			else if (waitForDestroy <= 0)
			{
				yield return new WaitForSeconds(1);
				Destroy(transform.gameObject);
			}
		}
	}

	IEnumerator removeRigids()
	{
		if (waitForRemoveRigid > 0 && waitForRemoveRigid != waitForDestroy)
		{
			yield return new WaitForSeconds(waitForRemoveRigid);
			foreach (Transform child in fragmentd.FindChild("fragments"))
			{
				Destroy(child.GetComponent(typeof(Rigidbody)));
			}
		}

	}

	IEnumerator removeColliders()
	{
		if (waitForRemoveCollider > 0)
		{
			yield return new WaitForSeconds(waitForRemoveCollider);
			foreach (Transform child in fragmentd.FindChild("fragments"))
			{
				Destroy(child.GetComponent(typeof(Collider)));
			}
		}
	}
	void Update()
	{
	if (state == 1)
	iTween.Pause(gameObject);
	else if (state == 2)
	iTween.Resume(gameObject);

			Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
			// Viewport coordinates span 0 to 1 across the screen, so the object is removed once it
			// is half a screen beyond any edge.
			if(screenPos.x < -0.5 || screenPos.x > 1.5 || screenPos.y < -0.5 || screenPos.y > 1.5){
			Destroy(this.gameObject);
	}
	}
}
