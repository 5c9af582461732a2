/*
 * Frame animation over the states of UIToggleRect. At construction it builds one action per state
 * that sets CurrentState, which swaps the texture or UV set, and hands the list and the per-frame
 * time to an ActionsForTime component added lazily to the object. Play, Stop, IsDone, Duration,
 * LoopTime and StopAction forward to that component and do nothing, or return 0, when it can't be
 * obtained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITextureAnim : UIToggleRect 
{	
	public UITextureAnim(Material iMaterial,Texture2D[] iTextures,float iPerTextureTime,SCALE_RATIO iScaleType ,string iName = null):
	base(iMaterial,iTextures,iScaleType,iName)
	{
		InitChangeTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial,Texture2D[] iTextures,Vector2 iSize,float iPerTextureTime,SCALE_RATIO iScaleType,string iName = null):
	base(iMaterial,iTextures,iSize,iScaleType,iName)
	{
		InitChangeTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial, Texture2D iTexture,List<Vector2[]> iUVs,float iPerTextureTime,SCALE_RATIO iScaleType,string iName = null):
	base(iMaterial,iTexture,iUVs,iScaleType,iName)
	{
		InitChangeTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial, Texture2D iTexture,List<Vector2[]> iUVs, Vector2 iSize, float iPerTextureTime, SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTexture,iUVs,iSize,iScaleType,iName)
	{
		InitChangeTextureAnim(iPerTextureTime);
	}

	/// <summary>
	/// Runs inside each constructor after the base constructor has set the state count; it reads
	/// TotalState and adds the component through ChangeTextureAnim.
	/// </summary>
	private void InitChangeTextureAnim(float iPerActTime){
		List<Action> tActions = new List<Action>();
		for(int index = 0;index < TotalState;index++){
			// A for-loop variable is shared by all iterations, so each closure needs its own copy;
			// with 3 states and no copy, every action would set 3, out of range.
			int tIndex = index;
			tActions.Add(
				()=>{
					// The CurrentState setter range-checks and raises ChangeStateEvent, which
					// swaps the visual.
					CurrentState = tIndex;
				});
		}
		
		ChangeTextureAnim.Init(tActions,iPerActTime);
	}
	
	/// <summary>
	/// Adds ActionsForTime on first use and caches it, so only one is added per object.
	/// </summary>
	private ActionsForTime ChangeTextureAnim{
		get{
			if(CheckGOIsNull())
				return null;
			
			if(m_changeTextureAnim == null){
				return m_changeTextureAnim = GO.AddComponent<ActionsForTime>();
			}else{
				return m_changeTextureAnim;
			}
		}
	}
	
	private ActionsForTime m_changeTextureAnim = null;
	
	public void Play(){
		if(ChangeTextureAnim != null)
			ChangeTextureAnim.Play(CurrentState);
	}
	
	public void Play(int iIndex){
		if(ChangeTextureAnim != null)
			ChangeTextureAnim.Play(iIndex);
	}
	
	/// <summary>
	/// Yields the component's IsDone enumerator; ends at once when there is no component.
	/// </summary>
	public IEnumerator IsDone(){
		if(ChangeTextureAnim != null)
			yield return ChangeTextureAnim.IsDone();
	}
	
	public void Stop(){
		if(ChangeTextureAnim != null)
			ChangeTextureAnim.Stop();
	}
	
	public float Duration{
		get{
			if(ChangeTextureAnim == null)
				return 0;
			else
				return ChangeTextureAnim.Duration;
		}
		set{
			if(ChangeTextureAnim != null)
				ChangeTextureAnim.Duration = value;
		}
	}
	
	public int LoopTime{
		get{
			if(ChangeTextureAnim == null)
				return 0;
			else
				return ChangeTextureAnim.LoopTime;
		}
		
		set{
			if(ChangeTextureAnim != null)
				ChangeTextureAnim.LoopTime = value;
		}
	}
	
	/// <summary>
	/// Write-only: the stop action is passed straight through.
	/// </summary>
	public Action StopAction{
		set{
			if(ChangeTextureAnim != null)
				ChangeTextureAnim.StopAction = value;
		}
	}
}
