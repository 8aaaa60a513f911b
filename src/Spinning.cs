/*
 * Moves an object to the opposite side (local x ±0.62, y 0.4) over ten seconds while spinning it
 * once every ten seconds. It destroys the object once it is more than half a screen outside the
 * viewport.
 */
using UnityEngine;

[System.Serializable]
public class Spinning : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and reset to 0 by each Start. Every frame, 1 pauses this object's
    /// tweens and 2 resumes them.
    /// </summary>
    [System.NonSerialized]
    public static int state = 0;

    // Use this for initialization
    public virtual void Start()
    {
        state = 0;

        float posX;
        if (transform.localPosition.x < 0)
            posX = 0.62f;
        else
            posX = -0.62f;

        iTween.MoveTo(gameObject, iTween.Hash("x", posX, "y", 0.4f, "time", 10f, "islocal", true, "easetype", "linear"));
        iTween.RotateBy(gameObject, iTween.Hash("y", 360, "time", 10f, "LoopType", "loop", "easetype", "linear"));

    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (state == 1)
            iTween.Pause(gameObject);
        else if (state == 2)
            iTween.Resume(gameObject);

        Vector3 screenPos = Camera.main.WorldToViewportPoint(this.transform.position);


        if (screenPos.x < -0.5f || screenPos.x > 1.5f || screenPos.y < -0.5f || screenPos.y > 1.5f)
            Destroy(this.gameObject);

    }
}
