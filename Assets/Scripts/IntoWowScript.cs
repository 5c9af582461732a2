using UnityEngine;

public class IntoWowScript : MonoBehaviour {

  // Use this for initialization
  void Start () {
    Debug.Log("I2WSDK IntoWowScript Start");
    I2WSDK.Instance.TrackOpen();
    Application.LoadLevel("Menu");
  }
  
  // Update is called once per frame
  void Update () {
  
  }
}
