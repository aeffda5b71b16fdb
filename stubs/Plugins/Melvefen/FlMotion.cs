// Stand-in for the flash-animation runtime's FlMotion: keeps the label played, the play state and speed, and calls the actions set on a label when it starts and ends; each label plays as if of no length.
using System;
using System.Collections;

namespace MELVEFEN.Main
{
    public class FlMotion : FlObject
    {
        public enum ResetModeTypes
        {
            None,
            ResetAll,
        }

        private readonly FlMotionParameter m_parameter = new FlMotionParameter();
        private FlMotionStates m_state = FlMotionStates.Stop;
        private ResetModeTypes m_resetMode = ResetModeTypes.ResetAll;
        private bool m_startDue;
        private bool m_endDue;

        public string _currentLabelName = string.Empty;
        public float _motionSpeed = 1f;

        public FlMotionStates CurrentState { get { return m_state; } }

        public string CurrentLabelName { get { return _currentLabelName; } }

        public FlMotionParameter Parameter { get { return m_parameter; } }

        // One action per label and type: setting it again replaces it; null removes it.
        public void SetAction(string label, Action action, FlMotionActionTypes actionType = FlMotionActionTypes.Start)
        {
            Hashtable table = m_parameter.FindOrAdd(label).Table(actionType);
            if (action == null) table.Remove(this);
            else table[this] = action;
        }

        // Plays the label: its start actions run at the next update, its end actions at the one
        // after.
        public void SetMotionPlay(string label)
        {
            _currentLabelName = label;
            m_state = FlMotionStates.Play;
            m_startDue = true;
            m_endDue = true;
        }

        public void SetMotionPlay(int frame)
        {
            _currentLabelName = string.Empty;
            m_state = FlMotionStates.Play;
            m_startDue = false;
            m_endDue = false;
        }

        public void SetMotionPlay()
        {
            m_state = FlMotionStates.Play;
        }

        public void SetMotionPause()
        {
            m_state = FlMotionStates.Pause;
        }

        public void SetMotionPause(int frame)
        {
            _currentLabelName = string.Empty;
            m_state = FlMotionStates.Pause;
            m_startDue = false;
            m_endDue = false;
        }

        public void SetMotionPause(string label)
        {
            _currentLabelName = label;
            m_state = FlMotionStates.Pause;
            m_startDue = false;
            m_endDue = false;
        }

        public void SetMotionStop()
        {
            m_state = FlMotionStates.Stop;
        }

        public void SetMotionReset()
        {
            _currentLabelName = string.Empty;
            m_state = FlMotionStates.Stop;
            m_startDue = false;
            m_endDue = false;
        }

        public void SetResetModeType(ResetModeTypes resetModeType)
        {
            m_resetMode = resetModeType;
        }

        public override void SetMotionSpeed(float speed, bool recursive = false)
        {
            _motionSpeed = speed;
            base.SetMotionSpeed(speed, recursive);
        }

        // Moves the motion on by one step while it plays at a speed above 0; force moves it on
        // even when its object is inactive.
        public void Update(bool force)
        {
            if (m_state != FlMotionStates.Play || _motionSpeed <= 0f) return;
            if (!force && (GameObject == null || !GameObject.activeInHierarchy)) return;
            string label = _currentLabelName;
            if (m_startDue)
            {
                m_startDue = false;
                RunActions(label, FlMotionActionTypes.Start);
                return;
            }
            if (m_endDue)
            {
                m_endDue = false;
                m_state = FlMotionStates.Stop;
                RunActions(label, FlMotionActionTypes.End);
            }
        }

        private void RunActions(string label, FlMotionActionTypes type)
        {
            FlMotionParameter.LabelParameter param = m_parameter.Find(label);
            if (param == null) return;
            Action action = param.Table(type)[this] as Action;
            if (action != null) action();
        }
    }
}
