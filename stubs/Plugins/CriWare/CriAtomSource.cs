// Stand-in for CRIWARE's CriAtomSource: plays nothing, but keeps the cue, volume, loop flag and playing state, and counts play time.
// No sound file is read, so every cue gets the stand-in's own length, CueLength: a cue that does not loop reaches PlayEnd on
// the first frame at which it has played that long (paused time not counted); a looping cue plays until stopped.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Prep,
        Playing,
        PlayEnd,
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

    private const float CueLength = 3f;

    public Status status
    {
        get
        {
            if (m_status == Status.Playing && !loop && !m_paused && Time.time - m_startTime >= CueLength) m_status = Status.PlayEnd;
            return m_status;
        }
    }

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
