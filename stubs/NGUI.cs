// Replacement for the NGUI interface kit's widgets: plain holders of the members the game uses.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Color color = new Color(1, 1, 1);
}

public class UIButtonSound : MonoBehaviour
{
	public static bool isCollection;
}
