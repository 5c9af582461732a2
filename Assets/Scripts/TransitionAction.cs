/*
 * Base for timed transitions. Play starts an elapsed-time clock at zero, the protected Update adds
 * each frame's delta while playing, and subclasses read CurrentTime to drive the callback given to
 * Init. Stop halts the clock and runs StopAction, and IsDone lets a coroutine wait for that.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class TransitionAction : MonoBehaviour, IBehaviour
{
    Boolean m_isPlay;

    Single m_curTime;
    Action<Single> m_action;

    public Action StopAction;

    protected Boolean IsPlay { get { return m_isPlay; } }
    protected Single CurrentTime { get { return m_curTime; } }
    protected Action<Single> Action { get { return this.m_action; } }

    /// <summary>
    /// A null callback is rejected and any earlier one stays in place; Play refuses to start while
    /// none is set.
    /// </summary>
    protected void Init(Action<Single> iAction)
    {
        if (iAction == null)
        {
            Debug.LogWarning("The argument can't be null or zero.");
            return;
        }

        m_action = iAction;
    }

    #region Play base option
    public void Play()
    {
        if (m_action == null)
        {
            Debug.LogWarning("The Component(" + this.gameObject.name + ") no call init() yet");
            return;
        }

        m_isPlay = true;

        m_curTime = 0;
    }

    public IEnumerator IsDone()
    {
        while (m_isPlay) yield return null;
    }

    public void Stop()
    {
        m_isPlay = false;

        if (StopAction != null) StopAction();
    }

    public void Destroy()
    {
        DestroyImmediate(this);
    }
    #endregion

    /// <summary>
    /// Subclasses call this themselves before using CurrentTime, so the time they read already
    /// includes the current frame.
    /// </summary>
    protected void Update()
    {
        if (IsPlay)
        {
            m_curTime += Time.deltaTime;
        }
    }
}
