/*
 * Sets up the demo's look switching. At start it attaches a SwapMaterial to every rendered object
 * except the background and keeps them in swapMaterials. Each GUI frame then draws a Default
 * button and one button per entry in mats. A material button sends that index to every swapper and
 * gives the terrain and background the matching look, while Default restores the original
 * materials.
 */
using System.Collections;
using UnityEngine;


public class Menu : MonoBehaviour
{
	public Material[]   mats;				//The materials for the block to swap between
	public GameObject   background;
	public Terrain      terrain;
	public Material[]   backgroundMats;
	
	//Save swapping materials for later
    public ArrayList swapMaterials = new ArrayList();
	
	// Use this for initialization
	void Start () 
	{
		//clear here to avoid clearing it later when one of the shaders is loaded!
		Handheld.ClearShaderCache();

		//For each renderer except the background, add on a material swapper.
		Renderer[] meshes = (Renderer[]) FindObjectsOfType (typeof (Renderer));
		foreach(Renderer mesh in meshes)
		{
			GameObject meshObj = mesh.gameObject;
			// Skipping objects that already carry a swapper means each object gets at most one.
			if(meshObj != background && meshObj.GetComponent<SwapMaterial>() == null)
			{
				SwapMaterial swap       = meshObj.AddComponent<SwapMaterial>();
				// This is assigned right after AddComponent and before the component's own Start
				// runs, which reads it to build the replacement copies.
				swap._replaceBaseMaterial  = mats;
				swapMaterials.Add( swap );
			}
		}
	}

	void  OnGUI ()
	{
		GUI.contentColor = Color.black;
		GUI.Label(new Rect(10, Screen.height - 30, 400, 30), "Unity Hand-Drawn Shader Demo. (c) 2014 Robin Sample");
		GUI.contentColor = Color.white;

		//Reset all materials to their saved defaults
		if(GUI.Button (new Rect(Screen.width - 100,10,90,50),  "Default"))
		{
			foreach(SwapMaterial swapMat in swapMaterials)
				swapMat.Reset();
		}
		
		//Create a button with the name of the material. If pressed, change the materials
		for(int i = 0; i < mats.Length; i++)
		{
			// The button index i is passed to Switch and also used for backgroundMats, so
			// backgroundMats must list backgrounds in the same order as mats.
			if(GUI.Button (new Rect(10 + (i*100),10,90,50),  mats[i].name))
			{
				foreach(SwapMaterial swapMat in swapMaterials)
					swapMat.Switch(i);
				
				if(terrain)
					terrain.materialTemplate = mats[i];
				
				background.renderer.sharedMaterial = backgroundMats[i];
			}
		}
	}
}
