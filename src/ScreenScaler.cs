/*
 * Scales each listed transform's x and y by the screen width divided by 800, capped at 1, and
 * leaves z unchanged. A 480-pixel-wide screen gives 0.6, while 800 pixels or wider keeps the
 * original size.
 */
using UnityEngine;

[System.Serializable]
public class ScreenScaler : MonoBehaviour
{
    public Transform[] scaleObj;
    private float scale;
    private float defaultW;
    private float defaultH;

    // Use this for initialization
    public virtual void Start()
    {
        defaultW = 800;
        float screenW = UnityEngine.Screen.width;
        if (screenW > defaultW)
            scale = 1;
        else
            scale = screenW / defaultW;

        for (int i = 0; i < scaleObj.Length; i++)
            scaleObj[i].localScale = new Vector3(scaleObj[i].localScale.x * scale, scaleObj[i].localScale.y * scale, scaleObj[i].localScale.z);
    }
}
