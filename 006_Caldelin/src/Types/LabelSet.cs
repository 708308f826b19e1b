/*
 * Keeps the labels chosen for one entry in a list. Add and AddRange go through AddOne, which skips
 * null and already chosen labels and raises NewLabelAdded for each label it adds. LabelsChanged is
 * then raised at most once per call, after all per-label events. Assigning SelectedLabels replaces
 * the whole list at once. GetLabelGroups and GetLabels only pass through to the project's server
 * configuration.
 */
using System;
using System.Collections;

namespace Caldelin.Types
{
    public delegate void LabelsChangedHandler(LabelSet labels);
    public delegate void NewLabelAddedHandler(LabelSet labels, Label newlabel);

    /// <summary>
    /// The labels chosen for one entry. Adding a label that is already chosen changes nothing.
    /// </summary>
    public class LabelSet
    {
        private ArrayList selected_ = new ArrayList();

        public event LabelsChangedHandler LabelsChanged;
        public event NewLabelAddedHandler NewLabelAdded;

        public LabelSet()
        {
        }

        public Label[] SelectedLabels
        {
            // Returns a fresh array each time, so changing it leaves the set untouched.
            get { return (Label[]) selected_.ToArray(typeof(Label)); }
            set
            {
                // Bypasses AddOne, so NewLabelAdded is not raised, and LabelsChanged is raised
                // even when the new labels equal the old ones.
                selected_.Clear();
                if (value != null) selected_.AddRange(value);
                OnChanged();
            }
        }

        public void Add(Label label)
        {
            if (AddOne(label)) OnChanged();
        }

        public void AddRange(Label[] labels)
        {
            bool changed = false;
            foreach (Label label in labels)
            {
                // Uses |= rather than ||, so every label is still tried after one has been added.
                // With [a, b] where both are new, || would stop before b.
                changed |= AddOne(label);
            }
            if (changed) OnChanged();
        }

        public void CopyFrom(LabelSet other)
        {
            // Goes through the getter's fresh array, so the two sets never share one list.
            SelectedLabels = other.SelectedLabels;
        }

        /// <summary>
        /// The label groups of the project, from its server's configuration.
        /// </summary>
        public ILabelGroup[] GetLabelGroups(Project project)
        {
            return project.Server.Configuration.GetLabelGroups(project);
        }

        public Label[] GetLabels(ILabelGroup group)
        {
            return group.Project.Server.Configuration.GetLabels(group);
        }

        private bool AddOne(Label label)
        {
            // Contains uses Label.Equals, which compares FullName. Two separately parsed "g:x"
            // labels therefore count as one.
            if (label == null || selected_.Contains(label)) return false;
            selected_.Add(label);
            if (NewLabelAdded != null) NewLabelAdded(this, label);
            return true;
        }

        private void OnChanged()
        {
            if (LabelsChanged != null) LabelsChanged(this);
        }
    }
}
