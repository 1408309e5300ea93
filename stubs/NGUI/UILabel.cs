// Stand-in for NGUI's UILabel: only the members the game calls.
public class UILabel : UIWidget
{
	public string text = "";

	// NGUI re-lays out the printed text here; nothing is printed in this stand-in.
	public void UpdateNGUIText() { }
}
