/*
 * Holds the game's sound clips in one singleton kept across scene loads. Each property loads its
 * clip on request through CheckLoad from the Sounds/ folder, using a resource name that can differ
 * from the property name. The public fields let clips be assigned on the component, and a getter
 * returns whatever the field holds after CheckLoad.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	#region ----- Singleton
    private static SoundManager m_instance = null;
    
    public static SoundManager Instance {
    	get {
    		if(m_instance == null){
    			m_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                
                if( m_instance == null){
                    GameObject _prefab = new GameObject("SoundManager");
                    m_instance = _prefab.AddComponent<SoundManager>();
                }
				// Runs only when the instance is first resolved, for a found or a newly created
				// object alike.
				DontDestroyOnLoad (m_instance.gameObject);
            }
            
            return m_instance;
        }
    }
    #endregion

	public AudioClip m_gameStart = null;
	public AudioClip m_background = null;
	public AudioClip m_button = null;
	public AudioClip m_btnNum = null;
	public AudioClip m_yes = null;
	public AudioClip m_no = null;
	public AudioClip m_gameOver = null;
	
	/// <summary>
	/// This prefix is joined with each resource name, so for example GameStart loads from
	/// "Sounds/start".
	/// </summary>
	private string m_pathSound = "Sounds/";

	public AudioClip GameStart {
		get {
			ResoureUtility.CheckLoad(ref m_gameStart, m_pathSound + "start");
			return m_gameStart;
		}
	}

	public AudioClip Background {
		get {
			// Background reads the resource named "timer", not one named after the property.
			ResoureUtility.CheckLoad(ref m_background, m_pathSound + "timer");
			return m_background;
		}
	}
	
	public AudioClip Button {
		get {
			ResoureUtility.CheckLoad(ref m_button, m_pathSound + "button");
			return m_button;
		}
	}

	public AudioClip BtnNum {
		get {
			ResoureUtility.CheckLoad(ref m_btnNum, m_pathSound + "key");
			return m_btnNum;
		}
	}

	public AudioClip Yes {
		get {
			ResoureUtility.CheckLoad(ref m_yes, m_pathSound + "enter");
			return m_yes;
		}
	}
	
	public AudioClip No {
		get {
			// No loads the resource named "boo" and Yes loads "enter", so the property names do
			// not match the file names.
			ResoureUtility.CheckLoad(ref m_no, m_pathSound + "boo");
			return m_no;
		}
	}
	
	public AudioClip GameOver {
		get {
			ResoureUtility.CheckLoad(ref m_gameOver, m_pathSound + "ending");
			return m_gameOver;
		}
	}
}
