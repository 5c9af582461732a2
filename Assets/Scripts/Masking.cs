/*
 * Runs a scene-transition effect made of two door panels and a blocking object, all created on
 * first use as children of one singleton kept across scene loads. DoorCloseState and DoorOpenState
 * place the doors at fixed mirrored GUI positions. PlayMoveDoorAnim slides both doors half a unit
 * width apart or together, depending on where the right door is. It shows the blocking object for
 * the length of the move, and the transition's StopAction hides it again.
 */
using UnityEngine;
using System.Collections;

public class Masking : MonoBehaviour {
	
	#region ----- Singleton

    private static Masking m_instance = null;

    public static Masking Instance {
    	get{
        	// Reuses an existing Masking in the scene before making a new GameObject.
        	// DontDestroyOnLoad runs only on the access that first fills m_instance.
        	if(m_instance == null){
        		m_instance = FindObjectOfType(typeof(Masking)) as Masking;
        		
        		if(m_instance == null){
        			GameObject _prefab = new GameObject("Masking");
        			m_instance = _prefab.AddComponent<Masking>();
        		}
            	DontDestroyOnLoad(m_instance.gameObject);
            }
            
            return m_instance;
        }
    }
    #endregion

	private UIRect m_goDoorL = null;
	private UIRect m_goDoorR = null;
	private UIRect GODoorL {
		get {
			if(m_goDoorL == null) {
				// Each door is created on its first access and the same rect is returned after
				// that.
				return m_goDoorL = CreateDoorL("DoorL");
			} else {
				return m_goDoorL;
			}
		}
	}
	
	private UIRect GODoorR {
		get {
			if(m_goDoorR == null) {
				return m_goDoorR = CreateDoorR("DoorR");
			} else {
				return m_goDoorR;
			}
		}
	}
	
	private GameObject m_mask = null;

	private UIRect CreateDoorR(string iName) {
		// The right door is built exactly like the left one, from the same texture, and UVReRight
		// is then applied to that rect.
		UIRect _door = CreateDoorL(iName);
		_door.UVReRight();
		return _door;
	}
	
	private UIRect CreateDoorL(string iName) {
		// Each door is half of Width wide and Height minus ADHeight tall, so the two doors
		// together span the full width.
		UIRect _door = GUIManager.Instance.CreateRectUnlit(ImgDoorL, new Vector2(GameManager.Instance.Width / 2f, GameManager.Instance.Height - GameManager.Instance.ADHeight), Vector2.zero, LAYER_Z.L5, iName);
		_door.Parent = this.gameObject.transform;
		// The door is parented under this object and also marked DontDestroyOnLoad, so it survives
		// scene changes with the singleton.
		DontDestroyOnLoad(_door.GO);
		return _door;
	}
	
	private GameObject CreateBlock() {
		GameObject _clone = GUIManager.Instance.CreateBlock();
		_clone.transform.parent = this.gameObject.transform;
		return _clone;
	}
	
	private GameObject Mask {
		get {
			if(m_mask == null) {
				return m_mask = CreateBlock();
			} else {
				return m_mask;
			}
		}
	}

	private Texture2D m_imgDoorL = null;
	
	private Texture2D ImgDoorL {
		get {
			// CheckLoad gets the field by ref together with the path, and the getter returns
			// whatever the field holds after that call.
			ResoureUtility.CheckLoad(ref m_imgDoorL, GUIManager.Instance.PathImgDoorL);
			return m_imgDoorL;
		}
	}

	private TransitionWithDuration m_animWithDuration = null;

	private TransitionWithDuration AnimWithDuration {
		get {
			if(m_animWithDuration == null) {
				// The component is added once and reused, so each PlayMoveDoorAnim call
				// re-initialises the same instance.
				return m_animWithDuration = this.gameObject.AddComponent<TransitionWithDuration>();
			} else {
				return m_animWithDuration;
			}
		}
	}
	
	public void OpenMask() {
		Mask.active = true;
	}
	
	public void CloseMask() {
		Mask.active = false;
	}

	public void DoorCloseState() {
		DoorState(0.25f);
	}
	
	public void DoorOpenState() {
		DoorState(0.75f);
	}
	
	/// <summary>
	/// Both doors share one y and take mirrored x values. Close (0.25) puts them at -0.25 and 0.25,
	/// and open (0.75) at -0.75 and 0.75.
	/// </summary>
	private void DoorState(float iMoveDist) {
		float _posY = - GameManager.Instance.ADGuiHeight / 2f;
		GODoorL.GUIPosition = new Vector2(- iMoveDist, _posY);
		GODoorR.GUIPosition = new Vector2(iMoveDist, _posY);
	}
	
	public IEnumerator PlayMoveDoorAnim() {
		float _duration = 0.8f;
		Vector3 _dist = GameManager.Instance.UnitWidth;
		// The right door's GUI x chooses the direction. In the closed state (0.25 < 0.5), dist.x
		// is +UnitWidth/2 and the doors move apart. In the open state (0.75) it is negative and
		// they move together.
		if(GODoorR.GUIPosition.x < 0.5f) {
			_dist.x /= 2;
		} else {
			_dist.x /= -2;
		}
		
		Vector3 _doorLFrom = GODoorL.RealPosition;
		Vector3 _doorLTo = _doorLFrom - _dist;
		Vector3 _doorRFrom = GODoorR.RealPosition;
		Vector3 _doorRTo = _doorRFrom + _dist;
		
		// From and To are fixed before the clip is built, so each frame lerps between the same
		// endpoints whatever the progress value is.
		System.Action<float> _animClip = (float iProgress) => {
			GODoorL.RealPosition = Vector3.Lerp(_doorLFrom, _doorLTo, iProgress);
			GODoorR.RealPosition = Vector3.Lerp(_doorRFrom, _doorRTo, iProgress);
		};
		
		// Init and StopAction must be set before Play, and the mask is shown just before playing
		// so that CloseMask can hide it when the transition stops.
		AnimWithDuration.Init(_animClip, _duration);
		AnimWithDuration.StopAction = this.CloseMask;
		OpenMask();
		AnimWithDuration.Play();
		yield return StartCoroutine(AnimWithDuration.IsDone());
    }
}
