// Stand-in for the flash-animation runtime's FlMotionParameter: the labels of a motion and the actions set on each. The stand-in reads no timeline, so it knows a label once an action is set on it.
using System.Collections;
using System.Collections.Generic;

namespace MELVEFEN.Main
{
    public class FlMotionParameter
    {
        // The actions set on one label, by type; each table maps a motion to its action.
        public class LabelParameter
        {
            public string Name;
            public Hashtable ActionStartTable = new Hashtable();
            public Hashtable ActionLoopTable = new Hashtable();
            public Hashtable ActionEndTable = new Hashtable();

            internal Hashtable Table(FlMotionActionTypes type)
            {
                switch (type)
                {
                    case FlMotionActionTypes.Start: return ActionStartTable;
                    case FlMotionActionTypes.Loop: return ActionLoopTable;
                    default: return ActionEndTable;
                }
            }
        }

        private readonly List<LabelParameter> m_labels = new List<LabelParameter>();

        public List<LabelParameter> LabelParamList { get { return m_labels; } }

        public bool ExistLabel(string label)
        {
            return Find(label) != null;
        }

        internal LabelParameter Find(string label)
        {
            return m_labels.Find(l => l.Name == label);
        }

        internal LabelParameter FindOrAdd(string label)
        {
            LabelParameter param = Find(label);
            if (param == null)
            {
                param = new LabelParameter();
                param.Name = label;
                m_labels.Add(param);
            }
            return param;
        }
    }
}
