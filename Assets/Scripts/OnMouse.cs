/*
 * Turns Unity's mouse callbacks on this object's collider into events and tracks whether the press
 * began here. The Over, Up and Exit events fire only while that press is held. Leaving the object
 * ends the press unless CancelBtnDownOnMouseExit(true) was called, in which case Up can still fire
 * after the pointer returns.
 */
using System;
using UnityEngine;

public class OnMouse : MonoBehaviour
{
    Boolean m_isBtnDown;
    Boolean m_isCancelBtnDownOnMouseExit;

    #region The event
    public event Action DownEvent;
    public event Action OverEvent;
    public event Action UpEvent;
    public event Action ExitEvent;
    #endregion

    void OnMouseDown()
    {
        m_isBtnDown = true;

        if (this.DownEvent != null) this.DownEvent();
    }

    void OnMouseOver()
    {
        if (!m_isBtnDown) return;

        if (this.OverEvent != null) this.OverEvent();
    }

    void OnMouseUp()
    {
        if (!m_isBtnDown) return;

        if (this.UpEvent != null) this.UpEvent();

        m_isBtnDown = false;
    }

    void OnMouseExit()
    {
        if (!m_isBtnDown) return;

        if (this.ExitEvent != null) this.ExitEvent();

        if (!m_isCancelBtnDownOnMouseExit) m_isBtnDown = false;
    }

    public void CancelBtnDownOnMouseExit(Boolean iIsCancel)
    {
        m_isCancelBtnDownOnMouseExit = iIsCancel;
    }
}
