/*
 * Hooks logging handlers to the GCM listener's static callbacks, then registers the device and
 * enables notifications. The handlers are assigned with =, so each one replaces whatever was set
 * before, and all of them are in place before Register is called.
 */
using UnityEngine;

public class TeldatiaGCMScript : MonoBehaviour {

  // Use this for initialization
  void Start() {
    // Each callback receives a single string, which these handlers only log with a prefix naming
    // the event.
    TeldatiaGCMServiceListencer.OnRegistered = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onRegistered);//註冊到GCM成功
    TeldatiaGCMServiceListencer.OnUnregistered = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onUnregistered);//註銷GCM成功
    TeldatiaGCMServiceListencer.OnMessage = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onMessage);//伺服器發送訊息到遊戲
    TeldatiaGCMServiceListencer.OnDeletedMessages = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onDeletedMessages);//刪除訊息回應
    TeldatiaGCMServiceListencer.OnError = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onError);//GCM註冊遇到無法復原的錯誤
    TeldatiaGCMServiceListencer.OnRecoverableError = new TeldatiaGCMServiceListencer.GCMEventHendle(this.onRecoverableError);
    TeldatiaGCMService.Instance.Register("YOUR_GCM_SENDER_ID");
    TeldatiaGCMService.Instance.EnableNotification("com.teldatia.casher.zhtw.normal.norvetro");


  }

  private void onRegistered(string iRegistrationId) {

    Debug.Log("onRegistered:"+iRegistrationId);
  }

  private void onUnregistered(string iRegistrationId) {
    Debug.Log("onUnregistered:" + iRegistrationId);
  }

  private void onMessage(string iMessage) {
    Debug.Log("onMessage:" + iMessage);
  }

  private void onDeletedMessages(string iTotal) {
    Debug.Log("onDeletedMessages:" + iTotal);
  }

  private void onError(string iError) {
    Debug.Log("onError:" + iError);
  }

  private void onRecoverableError(string iErrorID) {
    Debug.Log("onRecoverableError:" + iErrorID);
  }

  void OnApplicationQuit() {

  }

}
