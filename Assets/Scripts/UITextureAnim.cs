using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITextureAnim : UIToggleRect 
{	
	public UITextureAnim(Material iMaterial,Texture2D[] iTextures,float iPerTextureTime,SCALE_RATIO iScaleType ,string iName = null):
	base(iMaterial,iTextures,iScaleType,iName)
	{
		InitChengTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial,Texture2D[] iTextures,Vector2 iSize,float iPerTextureTime,SCALE_RATIO iScaleType,string iName = null):
	base(iMaterial,iTextures,iSize,iScaleType,iName)
	{
		InitChengTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial, Texture2D iTexture,List<Vector2[]> iUVs,float iPerTextureTime,SCALE_RATIO iScaleType,string iName = null):
	base(iMaterial,iTexture,iUVs,iScaleType,iName)
	{
		InitChengTextureAnim(iPerTextureTime);
	}
	
	public UITextureAnim(Material iMaterial, Texture2D iTexture,List<Vector2[]> iUVs, Vector2 iSize, float iPerTextureTime, SCALE_RATIO iScaleType, string iName = null):
	base(iMaterial,iTexture,iUVs,iSize,iScaleType,iName)
	{
		InitChengTextureAnim(iPerTextureTime);
	}

	private void InitChengTextureAnim(float iPerActTime){
		List<Action> tActions = new List<Action>();
		for(int index = 0;index < TotalState;index++){
			string tIndex = index.ToString();
			tActions.Add(
				()=>{
					CurrentState = int.Parse(tIndex.ToString());
				});
		}
		
		ChangTextureAnim.Init(tActions,iPerActTime);
	}
	
	private ActionsForTime ChangTextureAnim{
		get{
			if(CheckGOIsNull())
				return null;
			
			if(m_changTextureAnim == null){
				return m_changTextureAnim = GO.AddComponent<ActionsForTime>();
			}else{
				return m_changTextureAnim;
			}
		}
	}
	
	private ActionsForTime m_changTextureAnim = null;
	
	public void Play(){
		if(ChangTextureAnim != null)
			ChangTextureAnim.Play(CurrentState);
	}
	
	public void Play(int iIndex){
		if(ChangTextureAnim != null)
			ChangTextureAnim.Play(iIndex);
	}
	
	public IEnumerator IsDone(){
		if(ChangTextureAnim != null)
			yield return ChangTextureAnim.IsDone();
	}
	
	public void Stop(){
		if(ChangTextureAnim != null)
			ChangTextureAnim.Stop();
	}
	
	public float Duration{
		get{
			if(ChangTextureAnim == null)
				return 0;
			else
				return ChangTextureAnim.Duration;
		}
		set{
			if(ChangTextureAnim != null)
				ChangTextureAnim.Duration = value;
		}
	}
	
	public int LoopTime{
		get{
			if(ChangTextureAnim == null)
				return 0;
			else
				return ChangTextureAnim.LoopTime;
		}
		
		set{
			if(ChangTextureAnim != null)
				ChangTextureAnim.LoopTime = value;
		}
	}
	
	public Action StopAction{
		set{
			if(ChangTextureAnim != null)
				ChangTextureAnim.StopAction = value;
		}
	}
}
