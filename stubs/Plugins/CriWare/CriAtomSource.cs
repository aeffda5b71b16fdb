// Stand-in for CRIWARE's CriAtomSource: plays nothing, but keeps the cue, volume, loop flag and playing state, and counts play time.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Prep,
        Playing,
        PlayEnd,
        Error
    }

    public string cueSheet = "";
    public string cueName = "";
    public bool loop;
    public float volume = 1f;
    // Where in the cue Play starts, in milliseconds.
    public long startTime;

    private Status m_status = Status.Stop;
    private bool m_paused;
    private float m_startTime;
    private float m_pausedTime;

    public Status status { get { return m_status; } }

    // Play position in the cue in milliseconds: the start time, then the time played since.
    public long time
    {
        get
        {
            if (m_status != Status.Playing) return 0;
            float now = m_paused ? m_pausedTime : Time.time;
            return startTime + (long)((now - m_startTime) * 1000f);
        }
    }

    public void Play()
    {
        Play(cueName);
    }

    public void Play(string cueName)
    {
        this.cueName = cueName;
        m_status = Status.Playing;
        m_paused = false;
        m_startTime = Time.time;
    }

    public void Stop()
    {
        m_status = Status.Stop;
        m_paused = false;
    }

    public void Pause(bool sw)
    {
        if (sw == m_paused) return;
        if (sw) m_pausedTime = Time.time;
        else m_startTime += Time.time - m_pausedTime;
        m_paused = sw;
    }

    public bool IsPaused()
    {
        return m_paused;
    }
}
