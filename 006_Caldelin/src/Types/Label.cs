using System;
using System.Collections;

namespace Caldelin.Types
{
    /// <summary>
    /// One label of a label group. FullName joins the group and the label, "group:label".
    /// </summary>
    public class Label
    {
        private ILabelGroup group_;
        private string name_;

        public Label(ILabelGroup group, string name)
        {
            group_ = group;
            name_ = name;
        }

        public string Name
        {
            get { return name_; }
        }

        public string FullName
        {
            get { return (group_ == null) ? name_ : group_.Name + ":" + name_; }
        }

        public override string ToString()
        {
            return name_;
        }

        public override bool Equals(object other)
        {
            Label oth = other as Label;
            return oth != null && FullName == oth.FullName;
        }

        public override int GetHashCode()
        {
            return FullName.GetHashCode();
        }

        /// <summary>
        /// Joins the full names with ", ", the form String2Labels reads back.
        /// </summary>
        public static string Labels2String(Label[] labels)
        {
            string[] names = new string[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                names[i] = labels[i].FullName;
            }
            return String.Join(", ", names);
        }

        /// <summary>
        /// Splits a comma-separated list of "group:label" (or plain "label") names into labels of
        /// the project. Empty items are skipped.
        /// </summary>
        public static Label[] String2Labels(Project project, string text)
        {
            ArrayList labels = new ArrayList();
            if (text != null)
            {
                foreach (string item in text.Split(','))
                {
                    string name = item.Trim();
                    if (name.Length == 0) continue;
                    int colon = name.IndexOf(':');
                    ILabelGroup group = (colon < 0) ? null :
                        new ManualLabelGroup(project, name.Substring(0, colon).Trim());
                    labels.Add(new Label(group, name.Substring(colon + 1).Trim()));
                }
            }
            return (Label[]) labels.ToArray(typeof(Label));
        }
    }

    /// <summary>
    /// A named group of labels in a project. Subclasses decide where the labels come from.
    /// </summary>
    public abstract class ILabelGroup
    {
        private Project project_;
        private string name_;

        protected ILabelGroup(Project project, string name)
        {
            project_ = project;
            name_ = name;
        }

        public Project Project
        {
            get { return project_; }
        }

        public string Name
        {
            get { return name_; }
        }

        public abstract Label[] Labels { get; }

        public override string ToString()
        {
            return name_;
        }

        public override bool Equals(object other)
        {
            ILabelGroup oth = other as ILabelGroup;
            return oth != null && name_ == oth.name_ && Equals(project_, oth.project_);
        }

        public override int GetHashCode()
        {
            return (name_ == null) ? 0 : name_.GetHashCode();
        }
    }

    /// <summary>
    /// A label group whose labels are set by hand, as they arrive from the server.
    /// </summary>
    public class ManualLabelGroup : ILabelGroup
    {
        private Label[] labels_ = new Label[0];

        public ManualLabelGroup(Project project, string name) : base(project, name) {}

        public void SetLabels(Label[] labels)
        {
            labels_ = labels;
        }

        public override Label[] Labels
        {
            get { return labels_; }
        }
    }
}
