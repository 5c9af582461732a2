/*
 * Text element built on UIRoot. The constructors build no object themselves; they store a CreateGO
 * factory that either creates a GameObject with a TextMesh and MeshRenderer, or wraps a given
 * GameObject and optionally renames it. Every property goes through Mesh. When there is no object
 * or no TextMesh, getters return defaults (null, 0, UpperLeft, Left) and setters do nothing.
 */
using UnityEngine;

public class UIText:UIRoot
{
	/// <summary>
	/// Defaults to Fixed, which leaves the new object's scale untouched.
	/// </summary>
	public UIText(Font iFont,Material iMaterial,Texture2D iTexture,string iName = null){
		SetUIText(iFont,iMaterial,iTexture,SCALE_RATIO.Fixed,iName);
	}
	
	public UIText(Font iFont,Material iMaterial,Texture2D iTexture,SCALE_RATIO iScaleType,string iName = null){
		SetUIText(iFont,iMaterial,iTexture,iScaleType,iName);
	}
	
	public UIText(GameObject iGO,string iName = null){
		// A null object leaves CreateGO unset.
		if(iGO == null){
			Debug.LogError("Con't set the Rect, because of the gameobject is null.");
			return;
		}
		
		CreateGO = 
			()=>{
				// The rename happens when the factory runs, not in the constructor.
				if(iName != null){
					iGO.name = iName;
				}
				return iGO;
			};
	}
	
	private void SetUIText(Font iFont,Material iMaterial,Texture2D iTexture,SCALE_RATIO iScaleType,string iName = null){
		// Any missing argument leaves CreateGO unset.
		if(iFont == null || iMaterial == null || iTexture == null){
			Debug.LogError("Con't set the Rect, because of no texture or no material.");
			return;
		}
		
		CreateGO = 
			()=>{
				GameObject tGO;
				if(iName == null){
					tGO = new GameObject();
				}else{
					tGO = new GameObject(iName);
				}
				
				TextMesh tMesh = tGO.AddComponent<TextMesh>();
				MeshRenderer tRenderer = tGO.AddComponent<MeshRenderer>();
				
				tMesh.font = iFont;
				tRenderer.material = iMaterial;
				// Renderer.material returns the renderer's own material instance, so the texture
				// does not change the passed material asset.
				tRenderer.material.mainTexture = iTexture;
				
				// Only NonFixed scales the object, using the GUIUtility rates at build time, so
				// SetScaleRate must have run first.
				if(iScaleType == SCALE_RATIO.NonFixed){
					tGO.transform.localScale = new Vector3(
						GUIUtility.ScaleRateNonFixed.x,
						GUIUtility.ScaleRateNonFixed.y,
						1);
				}
				
				return tGO;
			};
	}
	
	private TextMesh m_mesh = null;
	public TextMesh Mesh{
		get{
			if(CheckGOIsNull())
				return null;
			
			// Gets without adding and caches once found; a wrapped object lacking a TextMesh logs
			// a warning on every access.
			ResoureUtility.CheckGetComponent(GO,ref m_mesh);
			
			return m_mesh;
		}
	}
	
	public string Text{
		get{
			if(Mesh == null)
				return null;
			else
				return Mesh.text;
		}
		
		set{
			if(Mesh != null)
				Mesh.text = value;
		}
	}
	
	public float CharacterSize{
		get{
			if(Mesh == null)
				return 0;
			else
				return Mesh.characterSize;
		}
		
		set{
			if(Mesh != null)
				Mesh.characterSize = value;
		}
	}
	
	public TextAnchor Anchor{
		get{
			if(Mesh == null)
				return TextAnchor.UpperLeft;
			else
				return Mesh.anchor;
		}
		
		set{
			if(Mesh != null)
				Mesh.anchor = value;
		}
	}
	
	public TextAlignment Alignment{
		get{
			if(Mesh == null)
				return TextAlignment.Left;
			else
				return Mesh.alignment;
		}
		
		set{
			if(Mesh != null)
				Mesh.alignment = value;
		}
	}
}
