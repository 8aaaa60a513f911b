using UnityEngine;

[System.Serializable]
public class Floor : MonoBehaviour
{
    [System.NonSerialized]
    public static bool audioPlayed = false;

    // Use this for initialization
    public virtual void Start()
    {
        // Reset on each Start so the sound can play once again after a scene load, since the
        // static flag outlives the scene.
        audioPlayed = false;

    }

    // Update is called once per frame
    public virtual void Update()
    {

    }

    public virtual void PainSound()
    {
        // Static guard makes the clip play only once across all Floor instances until the next
        // Start.
        if (!audioPlayed)
        {
            audioPlayed = true;
            audio.Play();
        }
    }
}
