/*
 * Stores the best time and the mute setting in PlayerPrefs behind a lazily created plain
 * singleton. Scores are times where lower is better, and -1 marks a slot with no record.
 */
using UnityEngine;

public class RecordManager  {

  #region Static Fields
  private static RecordManager m_instance = null ;
  public static RecordManager Instance {
    get {
      return m_instance == null ? m_instance = new RecordManager() : m_instance ;
    }
  }
  #endregion
  #region Static Properties
  #region GET & SET
  #region TOP RECORD
  public float GetTop(int iNum) {
    return PlayerPrefs.GetFloat("Top" + iNum, -1f);
  }
  public void SetTop(int iNum,float iResult) {
    PlayerPrefs.SetFloat("Top"+iNum, iResult);
  }
  #endregion
  #region NEW RECORD
  /// <summary>
  /// With no stored record, any score counts as best; otherwise the score must be strictly lower
  /// than Top1.
  /// </summary>
  public bool IsTop1(float iScore) {
    if (GetTop(1) < 0) {
      return true;
    }
    return iScore < GetTop(1);
  }
  #endregion
  #region RANK
  public void Rank(float iScore) {
    if (IsTop1(iScore)) {
      SetTop(1,iScore);
    }
  }
  #endregion
  #region 模式
  #region 音效
  /// <summary>
  /// Muted only when Music holds TURN.Off's name; a missing key reads as empty, which means not
  /// muted.
  /// </summary>
  public bool IsMute {
    get {
      if (PlayerPrefs.GetString("Music", string.Empty) == TURN.Off.ToString()) {
        return true;
      }
      return false;
    }
    set {
      if (value) {
        PlayerPrefs.SetString("Music", TURN.Off.ToString());
      }
      else {
        PlayerPrefs.SetString("Music", TURN.On.ToString());
      }
    }
  }
  #endregion
  #endregion
  #endregion
  #endregion
}
