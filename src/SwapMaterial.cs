/*
 * Gives one object switchable looks. At start it records each distinct material on the object's
 * renderers, keyed by name. For every base material it also builds a copy that keeps the
 * original's name and main texture. Switch moves each renderer slot to the copy for the chosen
 * index, and Reset moves it back to the recorded original. Both look materials up by name.
 */
using UnityEngine;
using System.Collections;

//Replaced built in materials with custom materials
// Just add the script to an object and assign the new materials

public class SwapMaterial : MonoBehaviour
{	
	public Material[]	_replaceBaseMaterial;

	//These are private so the inspector doesnt start serializing all the objects in the hashtable
	Renderer[]    _renderers;
	Hashtable     _defaultMatList = new Hashtable();		
	/// <summary>
	/// Holds one table per look, each mapping an original material name to its replacement copy,
	/// indexed by the number passed to Switch.
	/// </summary>
	Hashtable[]	  _replaceMatList = new Hashtable[ 7 ];

	//---------------------------------------------------
	// Find every material. Duplicate each material and save the duplicates for later
	//---------------------------------------------------
	void Start ()
	{
		_defaultMatList = new Hashtable();
		
		//Create new replacement lists for each base material
		_replaceMatList = new Hashtable[ _replaceBaseMaterial.Length ];
		for ( int i = 0; i < _replaceMatList.Length; i++ )
			_replaceMatList[i] = new Hashtable();

		//Each material we find is copied into the _defaultMatList and _replaceMatList lists
		_renderers = GetComponents<Renderer>();
		foreach ( Renderer rendr in _renderers )
			foreach ( Material mat in rendr.sharedMaterials )
				if(mat != null)
					if ( !_defaultMatList.ContainsKey( mat.name ) )
					{
						_defaultMatList.Add( mat.name, mat );
						
						
						//Create a new replacement material for each of the base materials
						for(int matIndex = 0; matIndex < _replaceBaseMaterial.Length; matIndex++)
						{
							Material newMat		= new Material(_replaceBaseMaterial[matIndex]);
							// Keeping the original name lets a later Switch or Reset find the slot
							// again. For example, a slot holding the index-0 copy of "Brick" still
							// looks up "Brick" in table 2.
							newMat.name			= mat.name;
							
							// Only the main texture is carried over, and every other property
							// comes from the base material.
							newMat.SetTexture("_MainTex", mat.GetTexture("_MainTex"));
							
							_replaceMatList[matIndex].Add( mat.name, newMat );
						}
					}
	}

	//---------------------------------------------------
	//Switch materials to the replacements for the given base material
	//---------------------------------------------------
	public void Switch( int matIndex )
	{
		foreach( Renderer rendr in _renderers )
		{
			//Another unity fix here:  http://answers.unity3d.com/questions/510747/material-array-element-wont-stick.html
			//Again, grab a whole bunch of materials, change them all, then set them back together!
			Material[] mats = rendr.sharedMaterials;
			for ( int i = 0; i < mats.Length; i++ )
			{
				// Slots whose name was not recorded at Start are left unchanged.
				if ( mats[i] != null && _replaceMatList[matIndex].ContainsKey(mats[i].name))
					mats[i] = _replaceMatList[matIndex][mats[i].name] as Material;
			}
			
			rendr.sharedMaterials = mats;
		}
	}
	
	//---------------------------------------------------
	// Set the materials  back to their initial values
	//---------------------------------------------------
	public void Reset()
	{
		foreach( Renderer rendr in _renderers )
		{
			//Another unity fix here:  http://answers.unity3d.com/questions/510747/material-array-element-wont-stick.html
			//Again, grab a whole bunch of materials, change them all, then set them back together!
			Material[] mats = rendr.sharedMaterials;
			for ( int i = 0; i < mats.Length; i++ )
			{
				if ( mats[i] != null && _defaultMatList.ContainsKey(mats[i].name))
					mats[i] = _defaultMatList[mats[i].name] as Material;
			}

			rendr.sharedMaterials = mats;
		}
	}
}
