/*
 * Rectangle with several visual states, kept either as one texture per state or as one texture
 * with a UV set per state. SetToggleRect fixes the state count and stores a CreateGO factory that
 * builds a quad from Get2DMesh, applies the first UV set and texture, and scales it by the size
 * times the GUIUtility rates. Both CurrentState and ChangeState raise ChangeStateEvent, whose
 * first handler, ChangeStateTexture, swaps Texture or UV for the new state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIToggleRect:UIRect
{	
	public UIToggleRect(Material iMaterial,Texture2D[] iTextures,SCALE_RATIO iScaleType ,string iName = null)
	{
		SetToggleRect(iMaterial,iTextures,null,new Vector2(),iScaleType,iName);
	}
	
	public UIToggleRect(Material iMaterial,Texture2D[] iTextures,Vector2 iSize,SCALE_RATIO iScaleType,string iName = null)
	{
		SetToggleRect(iMaterial,iTextures,null,iSize,iScaleType,iName);
	}
	
	public UIToggleRect(Material iMaterial, Texture2D iTexture, List<Vector2[]> iUVs, SCALE_RATIO iScaleType,string iName = null)
	{ 
		SetToggleRect(iMaterial,new Texture2D[]{iTexture},iUVs,new Vector2(),iScaleType,iName);
	}
	
	public UIToggleRect(Material iMaterial, Texture2D iTexture, List<Vector2[]> iUVs, Vector2 iSize, SCALE_RATIO iScaleType, string iName = null)
	{
		SetToggleRect(iMaterial,new Texture2D[]{iTexture},iUVs,iSize,iScaleType,iName);
	}
	
	private void SetToggleRect(Material iMaterial,Texture2D[] iTextures,List<Vector2[]> iUVs,Vector2 iSize,SCALE_RATIO iScaleType ,string iName){
		if(iTextures == null || iMaterial == null){
			Debug.LogError("Con't set the Rect, because of no texture or no material");
			return;
		}
		
		if(iUVs != null){
			m_uvs = iUVs;
			m_totalState = iUVs.Count;
		}
		
		// More than one texture, or no UV list, sets the count from the textures and overrides any
		// count taken from the UVs.
		if(iTextures.Length > 1 || iUVs == null){
			m_textures = iTextures;
			m_totalState = iTextures.Length;
		}
		
		CreateGO = 
			()=>{
				GameObject tGO;
				if(iName == null){
					tGO = new GameObject();
				}else{
					tGO = new GameObject(iName);
				}
				
				MeshFilter tMeshFilter = tGO.AddComponent<MeshFilter>();
				MeshRenderer tRenderer = tGO.AddComponent<MeshRenderer>();
		
				tMeshFilter.mesh = Get2DMesh();
				// The first UV set is shown until the state changes.
				if(m_uvs != null)
					tMeshFilter.mesh.uv = m_uvs[0];
				
				tRenderer.material = iMaterial;
				tRenderer.material.mainTexture = iTextures[0];
				
				
				// A zero size is derived from the first texture and the UVs; on a 256x256 texture
				// with uv[0]=(0.5,1), uv[1]=(0,1) and uv[2]=(0.5,0.5) it gives 128x128.
				if(new Vector2().Equals(iSize)){
					iSize.x = iTextures[0].width * (tMeshFilter.mesh.uv[0].x - tMeshFilter.mesh.uv[1].x);
					iSize.y = iTextures[0].height * (tMeshFilter.mesh.uv[0].y - tMeshFilter.mesh.uv[2].y);
				}
				
				// Fixed applies one factor to both axes and keeps the aspect ratio: a size of
				// 100x50 at rate 1.5 becomes 150x75. NonFixed scales each axis separately.
				if(iScaleType == SCALE_RATIO.Fixed){
					tGO.transform.localScale = new Vector3(
						iSize.x * GUIUtility.ScaleRateFixed,
						iSize.y * GUIUtility.ScaleRateFixed,
						1);
				}else{
					tGO.transform.localScale = new Vector3(
						iSize.x * GUIUtility.ScaleRateNonFixed.x,
						iSize.y * GUIUtility.ScaleRateNonFixed.y,
						1);	
				}
				
				return tGO;
			};
				
		// Subscribed here first, so it runs before handlers added by subclasses.
		ChangeStateEvent += ChangeStateTexture;
	}
	
	private int m_totalState = 0;
	public int TotalState{
		get{
			if(CheckGOIsNull())
				return 0;
			
			return m_totalState;
		}
	}
	
	private int m_currentState = 0;
	public int CurrentState{
		get{
			if(CheckGOIsNull())
				return 0;
			
			return m_currentState;
		}
		
		set{
			if(CheckGOIsNull())
				return;
			
			// Valid states are 0 to TotalState-1; an out-of-range value logs and leaves the state
			// unchanged without raising the event.
			if(value > m_totalState - 1 || value < 0){
				Debug.LogWarning("The state is out of the range.");
				return;
			}
			
			m_currentState = value;
			ChangeStateEvent(value);
		}
	}
	
	protected event Action<int> ChangeStateEvent = null;
	
	/// <summary>
	/// Wraps to 0 past the last state: with 3 states, 2 goes to 0.
	/// </summary>
	public void ChangeState(){
		m_currentState ++;
		if(m_currentState > m_totalState - 1 || m_currentState < 0)
			m_currentState = 0;
		ChangeStateEvent(m_currentState);
	}

	private List<Vector2[]> m_uvs = null;
	private Texture2D[] m_textures = null;
	/// <summary>
	/// Reads m_currentState rather than iState; both callers assign the field before raising the
	/// event, so the two agree.
	/// </summary>
	private void ChangeStateTexture(int iState){
		if(m_uvs == null){
			Texture = m_textures[m_currentState];
		}else{
			UV = m_uvs[m_currentState];
		}
	}
}
