/*
 * Serializable records of editor state: a base holding a name and an id string, with subclasses
 * adding the ids at both ends of a chain, a parameter list and a WPF Point position for an editor
 * block, a target id with a value range for a main parameter, and a single value for a parameter.
 */
using System;

namespace Levfier.GUI.Status
{
    [global::System.Serializable]
    public class ControlStatus
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }

    [global::System.Serializable]
    public class ChainControlStatus : ControlStatus
    {
        public string UpperId { get; set; }
        public string LowerId { get; set; }
    }

    [global::System.Serializable]
    public class EditorControlStatus : ControlStatus
    {
        public System.Collections.Generic.IList<ParameterStatus> ParameterStatuses { get; set; }
        public System.Windows.Point Position { get; set; }
        public EditorControlStatus()
        {
            // Starting with an empty list lets callers add parameter entries without a null check.
            this.ParameterStatuses = new System.Collections.Generic.List<ParameterStatus>();
        }
    }

    [global::System.Serializable]
    public class MainParameterStatus : ControlStatus
    {
        /// <summary>
        /// Links to another control by its id string rather than by reference.
        /// </summary>
        public string TargetId { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
    }

    [global::System.Serializable]
    public class ParameterStatus : ControlStatus
    {
        public double Value { get; set; }
    }
}
