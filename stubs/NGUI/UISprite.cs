// Stand-in for NGUI's UISprite: only the members the game calls.
public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}
