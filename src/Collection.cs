/// <summary>
/// Shows sixteen child item sprites lit or dark according to saved PlayerPrefs flags; SetItem
/// lights one later and works only after Start has filled the shared static array.
/// </summary>
[System.Serializable]
public class Collection : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	public static UISprite[] items;
	public UnityEngine.GameObject[] pickels;
	public virtual void  Start ()
	{
		items = new UISprite[16];
		for (var p = 0; p < items.Length; p++)
		{
			items[p] = (UISprite)transform.FindChild("Sprite (item" + (p + 1) + ")").gameObject.GetComponent("UISprite");
			if (UnityEngine.PlayerPrefs.GetInt("Item" + (p + 1), 0) > 0)
			{
				items[p].color = new UnityEngine.Color(255, 255, 255);
			}
			else
			{
				items[p].color = new UnityEngine.Color(0, 0, 0);
			}
		}
	}
	
	/// <summary>
	/// no is 1-based, so SetItem(1) changes items[0]; values outside 1 to 16 throw.
	/// </summary>
	public static void  SetItem (int no)
	{
		items[no - 1].color = new UnityEngine.Color(255, 255, 255);
	}
	
	public virtual void  Update ()
	{
	}
}
