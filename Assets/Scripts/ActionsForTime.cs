/*
 * Runs a list of parameterless actions one after another on a per-frame timer. Each action fires
 * once when its step begins, then holds for its own step time before the next step starts. An Init
 * overload fills parallel arrays of actions and step times, optionally with an order array that
 * says which slot each step uses. Play starts the sequence and Update advances it. Playback wraps
 * back to the first step and ends only through Stop, a Duration in seconds, or a LoopTime count of
 * full passes. IsDone lets a coroutine wait until playback stops, and StopAction runs on every
 * stop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionsForTime : MonoBehaviour, IBehaviour
{
    Boolean m_isPlay;

    /// <summary>
    /// Position in m_indexOrder, not in the action arrays; Update maps it through the order array
    /// to find the action and its step time.
    /// </summary>
    Int32 m_curIndex;
    /// <summary>
    /// Seconds left in the current step.
    /// </summary>
    Single m_curActTime;
    /// <summary>
    /// Set when a step begins and cleared when Update runs its action, so the action runs once per
    /// step even while Time.deltaTime is zero.
    /// </summary>
    Boolean m_isStepStart;

    Single m_curTime;
    Single m_desireTime;

    /// <summary>
    /// Steps finished in the current pass; reaching the order length counts as one loop.
    /// </summary>
    Int32 m_curLoopInsideCount;
    Int32 m_curLoopTime;
    Int32 m_desireLoopTime;

    Action[] m_desireAction;
    Single[] m_desireActTime;

    /// <summary>
    /// Each entry is a slot in m_desireAction. Its length, not the action count, sets how many
    /// steps a pass has.
    /// </summary>
    Int32[] m_indexOrder;
    public Action StopAction;

    /// <summary>
    /// Every action gets the same step time, and steps run in list order.
    /// </summary>
    public void Init(List<Action> iActionList, Single iPerActTime)
    {
        this.m_indexOrder = new Int32[iActionList.Count];

        this.m_desireActTime = new Single[iActionList.Count];
        this.m_desireAction = new Action[iActionList.Count];

        Int32 index = 0;
        foreach (Action action in iActionList)
        {
            this.m_desireAction[index] = action;

            this.m_desireActTime[index] = iPerActTime;

            this.m_indexOrder[index] = index;

            index++;
        }
    }

    /// <summary>
    /// <en>The Action set in order with order array.</en>
    /// </summary>
    public void Init(List<Action> iActionList, Single iPerActTime, Int32[] iIndexOrder)
    {
        // The array is kept as given, so an entry repeated plays that action twice per pass, and
        // each entry must be below the list count.
        this.m_indexOrder = iIndexOrder;

        this.m_desireActTime = new Single[iActionList.Count];
        this.m_desireAction = new Action[iActionList.Count];

        Int32 index = 0;
        foreach (Action action in iActionList)
        {
            this.m_desireAction[index] = action;

            this.m_desireActTime[index] = iPerActTime;

            index++;
        }
    }

    /// <summary>
    /// Step order follows the dictionary's enumeration order, and each action uses its own value as
    /// its step time.
    /// </summary>
    public void Init(Dictionary<Action, Single> iActionListWithTime)
    {
        this.m_indexOrder = new Int32[iActionListWithTime.Count];

        this.m_desireActTime = new Single[iActionListWithTime.Count];
        this.m_desireAction = new Action[iActionListWithTime.Count];

        Int32 index = 0;
        foreach (KeyValuePair<Action, Single> pair in iActionListWithTime)
        {
            this.m_desireAction[index] = pair.Key;

            this.m_desireActTime[index] = pair.Value;

            this.m_indexOrder[index] = index;

            index++;
        }
    }

    public void Init(Dictionary<Action, Single> iActionListWithTime, Int32[] iIndexOrder)
    {
        this.m_indexOrder = iIndexOrder;

        this.m_desireActTime = new Single[iActionListWithTime.Count];
        this.m_desireAction = new Action[iActionListWithTime.Count];

        Int32 index = 0;
        foreach (KeyValuePair<Action, Single> pair in iActionListWithTime)
        {
            this.m_desireAction[index] = pair.Key;

            this.m_desireActTime[index] = pair.Value;

            index++;
        }
    }

    #region Play parameters operate
    public Single Duration
    {
        get { return m_desireTime; }
        // Duration and LoopTime exclude each other: setting either clears both first, so only the
        // last one set applies. Zero or a negative value leaves no limit.
        set
        {
            m_desireTime = 0;
            m_desireLoopTime = 0;

            if (value > 0)
            {
                m_desireTime = value;
            }
            else
            {
                m_desireTime = 0;
            }
        }
    }

    public Int32 LoopTime
    {
        get { return m_desireLoopTime; }
        set
        {
            m_desireTime = 0;
            m_desireLoopTime = 0;

            if (value > 0)
            {
                m_desireLoopTime = value;
            }
            else
            {
                m_desireLoopTime = 0;
            }
        }
    }
    #endregion

    #region Play base option
    public Int32 CurrentState
    {
        get { return m_curIndex; }

        // Runs the action that order position maps to right away, without starting playback.
        set
        {
            if (value > m_indexOrder.Length - 1 || value < 0)
            {
                Debug.LogWarning("The state is out of the range.");
                return;
            }

            m_curIndex = value;

            m_desireAction[m_indexOrder[m_curIndex]]();
        }
    }

    public void Play()
    {
        Play(m_curIndex);
    }

    /// <summary>
    /// Restarts from the given step with every counter cleared; Init must have run first.
    /// </summary>
    public void Play(Int32 index)
    {
        if (this.m_desireAction == null)
        {
            Debug.LogWarning("The Component(" + this.gameObject.GetType() + ") isn't call init() yet");
            return;
        }

        if (index > m_indexOrder.Length - 1 || index < 0)
        {
            Debug.LogWarning("The state is out of the range.");
            return;
        }

        m_isPlay = true;

        m_curIndex = index;
        m_curActTime = m_desireActTime[m_indexOrder[m_curIndex]];
        m_isStepStart = true;

        m_curTime = 0;
        m_curLoopTime = 0;
        m_curLoopInsideCount = 0;
    }

    /// <summary>
    /// Yields once per frame while playing, so a coroutine can yield on it to wait for Stop.
    /// </summary>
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

    void Update()
    {
        if (m_isPlay)
        {
            // True only on the first frame of a step; this is what makes each action run once per step.
            if (m_isStepStart)
            {
                m_isStepStart = false;
                m_desireAction[m_indexOrder[m_curIndex]]();
            }

            m_curActTime -= Time.deltaTime;

            // Example: with Duration 1.2 and 0.5 s steps, the elapsed total reaches 1.2 during the
            // third step and playback stops there.
            if (m_desireTime != 0)
            {
                m_curTime += Time.deltaTime;

                if (m_curTime >= m_desireTime)
                {
                    Stop();
                }
            }

            if (m_curActTime <= 0)
            {
                m_curIndex++;

                if (m_curIndex == m_indexOrder.Length)
                {
                    m_curIndex = 0;
                }

                // Example: three steps of 0.5 s with LoopTime 2 give two full passes and six
                // action calls, then Stop after about 3 s.
                if (m_desireLoopTime != 0)
                {
                    m_curLoopInsideCount++;

                    if (m_curLoopInsideCount == m_indexOrder.Length)
                    {
                        m_curLoopInsideCount = 0;

                        m_curLoopTime++;

                        if (m_curLoopTime >= m_desireLoopTime)
                        {
                            Stop();
                        }
                    }
                }

                // Loads the next step's full time and marks it begun, which makes the first check of
                // the next frame fire that step's action.
                m_curActTime = m_desireActTime[m_indexOrder[m_curIndex]];
                m_isStepStart = true;
            }
        }
    }
}
