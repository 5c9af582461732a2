/*
 * Plays looping background music and one-shot sound effects through two AudioSources on a single
 * persistent object reached through Instance. Clips can be passed directly or loaded by Resources
 * path, and muting can target one source or both.
 */
using UnityEngine;

public enum eSource {
	BGM = 0,
	SE = 1,
}

public class TeldatiaSoundManager : MonoBehaviour {
	
	static TeldatiaSoundManager m_instance = null;
	public static TeldatiaSoundManager Instance
	{
		get
		{
			// Reuses a manager already in the scene, or else builds one; either way it is kept
			// across scene loads.
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(TeldatiaSoundManager)) as TeldatiaSoundManager;
				if (m_instance == null)
				{
					GameObject go = new GameObject("TeldatiaSoundManager");
					m_instance = go.AddComponent<TeldatiaSoundManager>();
				}
				DontDestroyOnLoad(m_instance.gameObject) ;
			}
			return m_instance;
		}

	}

	private AudioSource[] m_AudioSource;
	/// <summary>
	/// Indexed by casting eSource: one source for the music, one for the effects.
	/// </summary>
	private AudioSource BGMSource{get{return m_AudioSource[(int)eSource.BGM];}}
	private AudioSource SESource{get{return m_AudioSource[(int)eSource.SE];}}

	void Awake() {
		
		m_AudioSource = new AudioSource[2];
		
		for (int index = 0; index < m_AudioSource.Length; ++index) {
			m_AudioSource[index] = gameObject.AddComponent<AudioSource>();
			m_AudioSource[index].playOnAwake = false;
		}
		
		BGMSource.loop = true;
	}

	private void Play(eSource iSource){
		m_AudioSource[(int)iSource].Play();
	}

	public void Mute(bool iMute)
	{
		// Casts 0 and 1 to eSource so both sources are covered.
		for (int i = 0; i < 2; ++i) {
			Mute(iMute, (eSource)i);
		}
	}

	public void Mute(bool iMute, eSource iSource)
	{
		m_AudioSource[(int)iSource].mute = iMute;
	}

	public void PlayBGM(string iClipName){
		AudioClip clip = Resources.Load(iClipName, typeof(AudioClip)) as AudioClip;
		PlayBGM(clip);
	}

	public void PlayBGM(AudioClip iClip)
	{
		if (iClip == null) {
			Debug.LogWarning("iClip == null");
			return;
		}

		BGMSource.clip = iClip;

		if (BGMSource.isPlaying) {
			BGMSource.Stop();
		}

		// Rewinds so that a new or repeated clip starts from its beginning.
		BGMSource.time = 0;

		Play(eSource.BGM);

	}

	public void PlayBGM(AudioClip iClip, bool isLoop){

		// The loop flag stays on the source, so later PlayBGM calls without it keep this setting.
		BGMSource.loop = isLoop;
		PlayBGM (iClip);
	}

	public void PauseBGM(){

		BGMSource.Pause();
	}

	public void ResumeBGM(){

		this.Play(eSource.BGM);
	}

	public void PlaySE(AudioClip iClip)
	{
		if (iClip == null) {
			Debug.LogWarning("iClip == null");
			return;
		}

		// PlayOneShot lets effects overlap on one source without replacing its clip.
		SESource.PlayOneShot (iClip);
	}

	public void PlaySE(string iClipName){

		AudioClip clip = Resources.Load(iClipName, typeof(AudioClip)) as AudioClip;
		PlaySE(clip);
	}

}
