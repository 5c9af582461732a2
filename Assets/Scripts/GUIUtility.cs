/*
 * Keeps a reference resolution and the scale factors derived from it against the current screen.
 * It also converts positions between 0–1 screen fractions and pixels, sizes tagged orthographic
 * cameras, and turns the first touch into mouse messages. SetScaleRate must run before the scale
 * getters are read; until then they return zero and only log a warning.
 */
using UnityEngine;

public static class GUIUtility {
	private static Vector2 m_defaultResolution = new Vector2();
	private static float m_scaleRateFixed = 0;
	private static Vector2 m_scaleRateNonFixed = new Vector2();
	
	public static Vector2 DefaultResolution{
		get{
			if(m_defaultResolution == new Vector2()){
				Debug.Log("SetScaleRate() isn't set yet.");
			}
			return m_defaultResolution;
		}
	}
	
	public static float ScaleRateFixed{
		get{
			if(m_scaleRateFixed == 0){
				Debug.LogWarning("SetScaleRate() isn't set yet.");
			}
			return m_scaleRateFixed;
		}
	}
	
	
	public static Vector2 ScaleRateNonFixed{
		get{
			if(m_scaleRateNonFixed == new Vector2()){
				Debug.LogWarning("SetScaleRate() isn't set yet.");
			}
			return m_scaleRateNonFixed;
		}
	}
	
	/// <summary>
	/// Rejects a zero component and keeps the earlier values. A portrait reference (height greater
	/// than width) takes the larger of the two rates; a landscape or square one takes the smaller.
	/// Example: reference 1280x720 on a 1920x1200 screen gives width rate 1.5 and height rate
	/// 1.667, so the fixed rate is 1.5 and the non-fixed rate is (1.5, 1.667).
	/// </summary>
	public static void SetScaleRate(Vector2 iDefaultResolution){
		if(iDefaultResolution.x == 0 || iDefaultResolution.y == 0){
			Debug.LogWarning("The defaultResolution can't be zero.");
			return ;
		}
		
		m_defaultResolution = iDefaultResolution;

		float tWidthRate = Screen.width / iDefaultResolution.x;
		float tHeightRate = Screen.height / iDefaultResolution.y;
		if(m_defaultResolution.y > m_defaultResolution.x){
			if(tHeightRate > tWidthRate){
				m_scaleRateFixed = tHeightRate;
			}else{
				m_scaleRateFixed = tWidthRate;
			}
		}else{
			if(tHeightRate > tWidthRate){
				m_scaleRateFixed = tWidthRate;
			}else{
				m_scaleRateFixed = tHeightRate;
			}
		}
		
		m_scaleRateNonFixed = new Vector2(tWidthRate, tHeightRate);
	}
	
	public static void SetCameraSize(string iTagName){
		// Half the screen height makes one world unit equal one pixel; the int division drops a
		// half, so a 1081-pixel height gives 540.
		GameObject.FindGameObjectWithTag(iTagName).GetComponent<Camera>().orthographicSize = Screen.height / 2;
	}
	
	public static float GetCameraSize(string iTagName){
		return GameObject.FindGameObjectWithTag(iTagName).GetComponent<Camera>().orthographicSize;
	}
		
	//iGUIPosition:GUI Position(X:0~1,Y:0~1)
	public static Vector3 TransformPositionGUIToReal(Vector2 iGUIPosition,float iLayerZ){
		// The Vector2 converts with z = 0, then z is replaced; (0.5, 0.25) on an 800x600 screen
		// gives (400, 150, iLayerZ).
		Vector3 tReal = iGUIPosition;
		tReal.x *= Screen.width;
		tReal.y *= Screen.height;
		tReal.z = iLayerZ;
		
		return tReal;
	}
	
	public static Vector2 TransformPositionRealToGUI(Vector2 iRealPosition){
		Vector2 tGUIPosition = iRealPosition;
		tGUIPosition.x /= Screen.width;
		tGUIPosition.y /= Screen.height;
		
		return tGUIPosition;
	}
	
	/// <summary>
	/// Object whose collider the current touch began on; null when it began over nothing or once
	/// the touch has ended.
	/// </summary>
	private static GameObject m_touchObject = null;
	/// <summary>
	/// Whether the touch is still over m_touchObject, so OnMouseExit is sent once per leave and
	/// OnMouseOver resumes on return.
	/// </summary>
	private static bool m_isTouchOver = false;

	//The first touch: OnMouseDown to the collider it begins on, OnMouseOver or OnMouseExit while it moves, OnMouseUp when it ends.
	public static void TouchToMouse(){
		// Input.GetTouch throws when there is no touch, so callers must check Input.touchCount
		// first.
		Touch tTouch = Input.GetTouch(0);
		RaycastHit tHit;
		GameObject tHitObject = Physics.Raycast(Camera.main.ScreenPointToRay(tTouch.position), out tHit) ? tHit.collider.gameObject : null;
		if(tTouch.phase == TouchPhase.Began){
			m_touchObject = tHitObject;
			m_isTouchOver = true;
			if(m_touchObject != null) m_touchObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}else if(m_touchObject == null){
			return;
		}else if(tTouch.phase == TouchPhase.Ended || tTouch.phase == TouchPhase.Canceled){
			m_touchObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			m_touchObject = null;
		}else if(tHitObject == m_touchObject){
			m_isTouchOver = true;
			m_touchObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
		}else if(m_isTouchOver){
			m_isTouchOver = false;
			m_touchObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
		}
	}
}
