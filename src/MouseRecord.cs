/*
 * Replaces the system cursor with a drawn texture. Update hides the cursor every frame and tracks
 * the left button. OnGUI draws cur2 while the button is held and cur1 otherwise.
 */
using UnityEngine;

public class MouseRecord : MonoBehaviour {

	public Texture cur1;
	public Texture cur2;



	protected bool isDown ;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Screen.showCursor = false ;

		if(Input.GetMouseButtonDown(0)){
			isDown = true;
			Debug.Log ("FUCK!!!");

		}
		if(Input.GetMouseButtonUp(0)){
			isDown =false;
		}



	}

	void OnGUI(){
		if(isDown){
			// GUI coordinates grow downward, so the mouse y is flipped against Screen.height, and
			// the 32-pixel texture is offset 8 pixels from the pointer.
			GUI.DrawTexture(new Rect(Input.mousePosition.x-8,Screen.height-(Input.mousePosition.y+8),32,32),cur2);
		}else{

			GUI.DrawTexture(new Rect(Input.mousePosition.x-8,Screen.height-(Input.mousePosition.y+8),32,32),cur1);
		}
	}

	

	
}
