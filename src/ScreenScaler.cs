using UnityEngine;

[System.Serializable]
public class ScreenScaler : MonoBehaviour
{
    public Transform[] scaleObj;
    private float width;
    private float defaultW;
    private float defaultH;

    // Use this for initialization
    public virtual void Start()
    {
        // Scale is screen width over 800, capped at 1: a 480-pixel screen gives 0.6, while wider
        // screens keep original size.
        defaultW = 800;
        float screenW = UnityEngine.Screen.width;
        if (screenW > 800)
            width = 1;
        else
            width = screenW / defaultW;

        for (int i = 0; i < scaleObj.Length; i++)
            scaleObj[i].localScale = new Vector3(scaleObj[i].localScale.x * width, scaleObj[i].localScale.y * width, scaleObj[i].localScale.z);
    }
}
