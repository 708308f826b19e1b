/*
 * Holds the parts of one post to publish: its project, title, body, labels, formatting flags,
 * attachments, optional comment or edit targets, and a draft flag. Every property reads and writes
 * its backing field directly, with no checks or side effects.
 */
using Caldelin.Util;

namespace Caldelin.Types
{
    public class Entry
    {
        private Project project_;
        private string title_;
        private string body_;
        private string labels_;
        private bool textonly_;
        private bool simplifyhtml_;
        private AttachmentSet attachments_;

        /// <summary>
        /// These start as null, null and false, so a new entry has no comment or edit target and is
        /// not a draft until set.
        /// </summary>
        private string commentTarget_ = null;
        private string editTarget_ = null;
        private bool pubAsDraft_ = false;
        

        /// <summary>
        /// The constructor sets nothing, so the other fields keep their type defaults, and Project,
        /// Title, Body, Labels and Attachments stay null until assigned.
        /// </summary>
        public Entry()
        {
        }

        public Project Project
        {
            get { return project_; }
            set { project_ = value; }
        }

        public string Title
        {
            get { return title_; }
            set { title_ = value; }
        }

        public string Body
        {
            get { return body_; }
            set { body_ = value; }
        }

        public string Labels
        {
            get { return labels_; }
            set { labels_ = value; }
        }

        public bool TextOnly
        {
            get { return textonly_; }
            set { textonly_ = value; }
        }

        public bool SimplifyHtml
        {
            get { return simplifyhtml_; }
            set { simplifyhtml_ = value; }
        }

        public AttachmentSet Attachments
        {
            get { return attachments_; }
            set { attachments_ = value; }
        }
        
        public string CommentTarget
        {
            get { return commentTarget_; }
            set { commentTarget_ = value; }
        }

        public string EditTarget
        {
            get { return editTarget_; }
            set { editTarget_ = value; }
        }

        public bool pubAsDraft
        {
            get { return pubAsDraft_; }
            set { pubAsDraft_ = value; }
        }
    }
}
