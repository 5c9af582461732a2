/*
 * Toggle rect that cycles its state on each click. It lazily ensures a BoxCollider and an OnMouse
 * component, and hooks OnMouse's UpEvent to ChangeState. Each state change runs the action at the
 * new state's index. The base texture swap subscribes first, so the visual changes before the
 * action runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIToggleButton:UIToggleRect
{	
	public UIToggleButton(Material iMaterial, Texture2D[] iTextures, List<Action> iActions, SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTextures,iScaleType,iName)
	{
		SetStateActions(iActions);
	}
	
	public UIToggleButton(Material iMaterial, Texture2D[] iTextures, Vector2 iSize, List<Action> iActions,SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTextures,iSize,iScaleType,iName)
	{
		SetStateActions(iActions);
	}
	
	public UIToggleButton(Material iMaterial, Texture2D iTexture, List<Vector2[]> iUVs, List<Action> iActions,SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTexture,iUVs,iScaleType,iName)
	{
		SetStateActions(iActions);
	}
	
	public UIToggleButton(Material iMaterial, Texture2D iTexture, List<Vector2[]> iUVs, Vector2 iSize, List<Action> iActions, SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTexture,iUVs,iSize,iScaleType,iName)
	{
		SetStateActions(iActions);
	}
	
	/// <summary>
	/// iStateActions is indexed by state and needs at least TotalState entries; a shorter list
	/// throws when a missing state is reached.
	/// </summary>
	private void SetStateActions(List<Action> iStateActions){
		ChangeStateEvent += 
			(iCurrentState)=>{
				iStateActions[iCurrentState]();
			};
		
		// Reading OnMouse here adds the collider and the OnMouse component during construction.
		OnMouse.UpEvent += ChangeState;
	}
	
	private BoxCollider m_collider = null;
	public BoxCollider Collider{
		get{
			if(CheckGOIsNull())
				return null;
			
			ResoureUtility.CheckAddComponent(GO,ref m_collider);
			return m_collider;
		}
	}
	
	private OnMouse m_onMouse = null;
	public OnMouse OnMouse{
		get{
			// The collider is ensured first, so OnMouse is only added to an object that has one.
			if(Collider == null)
				return null;
			
			ResoureUtility.CheckAddComponent(GO,ref m_onMouse);
			return m_onMouse;
		}
	}
}
