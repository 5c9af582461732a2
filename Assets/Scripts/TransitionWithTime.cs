/*
 * Calls the callback each frame with the seconds elapsed since Play, until Stop is called.
 */
using UnityEngine;
using System;

public class TransitionWithTime : TransitionAction
{
    public void Init(Action<Single> iAction)
    {
        base.Init(iAction);
    }

    void Update()
    {
        if (IsPlay)
        {
            base.Update();

            this.Action(CurrentTime);
        }
    }
}
