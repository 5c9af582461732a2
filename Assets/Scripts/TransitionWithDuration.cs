/*
 * Calls the callback each frame with elapsed time divided by the duration, and stops once time
 * passes the duration. Example: with duration 2 and 0.5 s frames the rates are 0.25, 0.5, 0.75,
 * 1.0 and 1.25, then Stop, so the callback can receive values above 1.
 */
using UnityEngine;
using System;

public class TransitionWithDuration : TransitionAction
{
    
    Single m_desireTime;

    public void Init(Action<Single> iAction, Single iDuration)
    {
        // A non-positive duration returns before Init, so no callback is stored.
        if (iDuration <= 0)
        {
            Debug.LogWarning("The argument can't be null or zero.");
            return;
        }
         
        Init(iAction);
         
        m_desireTime = iDuration;
    }

    void Update()
    {
        if (IsPlay)
        {
            base.Update();

            Single curRate = CurrentTime / m_desireTime;

            this.Action(curRate);

            if (CurrentTime > m_desireTime)
            {
                Stop();
            }
        }
    }
}
