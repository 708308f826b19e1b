/*
 * Builds a widget dialog from an XML template and turns the user's choices into an IMG element
 * whose caldelin_rs attribute holds a bracketed list of name/value segments. For a new widget
 * readXML creates the panels. For an existing one, PopulateList collects the template's TracRS
 * names, GetAttributes splits the stored text into named values, a size token and an unnamed
 * source, and readXMLEdit rebuilds the panels with those values filled in. Both paths fill pList,
 * which the constructor stacks and OkayButton_Click walks in the same order. Event handlers keep
 * source choices, colour fields and the Okay button in step with the inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Drawing.Design;
using System.Xml;
using System.IO;

using Microsoft.Win32;

using TIP.UI;
using TIP.UI.Format;
using StringExt;
using IfacesEnumsStructsClasses;

using Caldelin;
using Caldelin.Types;
using Label = System.Windows.Forms.Label;
using System.Net.Cache;

namespace TIP.Widget
{
    /// <summary>
    /// One instance serves one edit. The constructor fills pList, the parsed name and value lists
    /// and the caldelin fields, and OkayButton_Click reads them all back when Okay is clicked. It
    /// also adds new attachments to the set the caller passed in.
    /// </summary>
    public class WidgetForm : Form
    {

        /// <summary>
        /// The attachment set supplied by the caller. SetupChooseFile and readXMLEdit list its
        /// names in order in the attachment combo boxes. OkayButton_Click adds a new local-disk
        /// Attachment to it for each upload choice.
        /// </summary>
        private AttachmentSet AttachSet;
        /// <summary>
        /// Set from the template's CaldelinWidgetInfo block. It forms the window title and the
        /// caldelin_displayname attribute of the returned element, and it appears in readXML's
        /// error message.
        /// </summary>
        private String caldelin_displayname;
		/// <summary>
		/// In edit mode GetAttributes first uses this as a work buffer, cutting the named segments
		/// out of the stored text. readXMLEdit then overwrites it with the template value.
		/// OkayButton_Click places that value right after the opening "[[ /".
		/// </summary>
		private String caldelin_rs;
		/// <summary>
		/// Copied from the template's CaldelinWidgetInfo block onto the returned element's
		/// caldelin_tokentype attribute.
		/// </summary>
		private String caldelin_tokentype;
        /// <summary>
        /// Full path under Widget\Images in the start-up folder, built from the template's
        /// imagePath entry. OkayButton_Click uses it as the src of the returned IMG.
        /// </summary>
        private String imgPath;
        /// <summary>
        /// Set by GetAttributes. It is true when the unnamed remainder of the stored text begins
        /// with "url ". readXMLEdit uses it to choose between the URL and attachment choices for a
        /// ChooseFile panel.
        /// </summary>
        private bool FromURL;
        private String filePath;
        /// <summary>
        /// Set to true in the catch block of either read method. Nothing in this class closes the
        /// form when it is set, so code that creates the form has to check it before showing it.
        /// </summary>
        public bool needClose;

        /// <summary>
        /// Attachment numbers that ChooseFile panels reference. OkayButton_Click appends to it,
        /// adding the number of an existing attachment only once. AttachmentNumbers exposes it.
        /// </summary>
        List<int> AttachNums = new List<int>();
        /// <summary>
        /// The template path without an extension, as the constructor built it. readXMLEdit
        /// overwrites it with the .xml path, and SrcIncluded later loads that full path.
        /// </summary>
        String xmlSheet; 
        /// <summary>
        /// The IMG element that OkayButton_Click builds. It stays null unless Okay is clicked.
        /// </summary>
        public IHTMLElement returnElem;
        /// <summary>
        /// The HTML document, used only to create returnElem. Each XML method declares a local
        /// XmlDocument also named doc, which hides this field inside that method.
        /// </summary>
        public IHTMLDocument2 doc;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Panel1 scrolls and holds the stacked widget panels, their divider labels and cp. Panel2
        /// holds the Okay and Cancel buttons.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button OkayButton;
        private System.Windows.Forms.Button CancelButton;

        /// <summary>
        /// Width and height strings found by DimExists: index 0 holds the width and index 1 the
        /// height. Both stay null when the stored text has no size token.
        /// </summary>
        String[] Dims = new String[2];
        /// <summary>
        /// TracRS names from PopulateList, in template order. GetAttributes searches the stored
        /// text for each one, preceded by a space.
        /// </summary>
        List<String> VarList = new List<String>();
        /// <summary>
        /// Raw segments that GetAttributes cuts out of the stored text, one per name found, for
        /// example " autoplay='true'". The last loop of GetAttributes splits them into ListOfVars
        /// and ListOfVals.
        /// </summary>
        List<String> Values = new List<String>();
        /// <summary>
        /// One instance shared by every ColorPicker panel. Each such panel sets PicBox and Location
        /// on it and adds it to Panel1, so the last ColorPicker panel built holds those settings.
        /// </summary>
        ColorPalette cp = new ColorPalette();

        /// <summary>
        /// Panels in template order. Every panel the read methods add is a PanelEx, which
        /// OkayButton_Click relies on when its foreach casts each item.
        /// </summary>
        List<Panel> pList = new List<Panel>();
        /// <summary>
        /// Names parsed from Values, kept parallel to ListOfVals: the value for ListOfVars[i] is
        /// ListOfVals[i]. readXMLEdit finds a panel's entry by its TracRS with the = removed.
        /// </summary>
        List<String> ListOfVars = new List<String>();
        List<String> ListOfVals = new List<String>();
        List<String> All = new List<String>();

        /// <summary>
        /// Builds the dialog from the template named by Type under Widget\XMLSheets. For a new
        /// widget the fields start empty. When editing, PopulateList, GetAttributes and readXMLEdit
        /// must run in that order, since each feeds the next. The caldelin_rs parameter is the
        /// stored widget text; it shadows the field of the same name, which the template sets
        /// later. If reading fails, needClose is true on return and the panels built so far are
        /// still laid out.
        /// </summary>
        public WidgetForm(IHTMLDocument2 Doc, AttachmentSet AttSet,String Type,Boolean isNew,String caldelin_rs)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;
            doc = Doc;
            // Built without an extension. PopulateList and readXMLEdit append .xml themselves,
            // while readXML loads this path unchanged.
            xmlSheet = Application.StartupPath + @"\Widget\XMLSheets\" + Type;
            this.AttachSet = AttSet;
            this.BackColor = System.Drawing.Color.FromName("Control");


            // A new widget starts with Okay disabled. readXML enables it as soon as it meets a
            // panel whose Needed is false, and soureInputTextChanged toggles it later. In edit
            // mode Okay keeps the enabled state it gets from InitializeComponent.
            if (isNew == true)
            {
                OkayButton.Enabled = false;
                readXML(xmlSheet);
            }
            else
            {
                PopulateList(xmlSheet);
                GetAttributes(caldelin_rs);
                readXMLEdit(xmlSheet); 
            }

            // Set after reading, because the display name comes from CaldelinWidgetInfo.
            this.Text = caldelin_displayname + " Widget Editor";

            // Stacks the panels top to bottom in pList order. Each later panel sits right under
            // the previous one, with a 2-pixel sunken label 3 pixels above it as a divider. For
            // example, a first panel at y 3 with height 100 puts the second panel at y 103 and its
            // divider at y 100.
            int panelCount = 0;
            foreach (Panel p in pList)
            {
                
                splitContainer1.Panel1.Controls.Add(p);
                if (panelCount == 0)
                {
                    p.Location = new Point(3, 3);
                    // A lone panel fills Panel1 and drops the height its builder computed.
                    if (pList.Count == 1)
                    {
                        p.Dock = DockStyle.Fill;
                    }
                }
                else
                {
                    p.Location = new Point(3, pList[panelCount - 1].Location.Y + pList[panelCount - 1].Height);
                    Label l = new Label();
                    l.AutoSize = false;
                    // The divider leaves a 3-pixel margin on each side. Its Top, Left and Right
                    // anchors let it stretch when the container width changes.
                    l.Width = this.splitContainer1.Width - 6;
                    l.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
                    l.Height = 2;
                    l.BorderStyle = BorderStyle.Fixed3D;
                    splitContainer1.Panel1.Controls.Add(l);
                    l.Location = new Point(3, p.Location.Y -3);
                    // The divider overlaps the last pixels of the previous panel, so it is brought
                    // to the front to be drawn over that panel.
                    l.BringToFront();
                }
                panelCount++;
            }
        }


        /// <summary>
        /// Lays out a Regular panel's controls in the order they were added. The label goes at the
        /// top left. A combo box goes right of the label and stretches to 30 pixels short of the
        /// panel's right edge. A text box goes under the label and is sized to its line count. A
        /// label is required: the final height reads newLab, and a combo box needs a label placed
        /// before it, so the template must list lb first.
        /// </summary>
        public void OrderInsideRegPanel(Panel p)
        {
            
            //create a list of controls, meant to store the inner controls of the panel
            //create a label
            //create a temporary control
            Control.ControlCollection children = p.Controls;
            Label newLab = null;
            TextBoxEx newTemp = null;
            //for each part in the list
            foreach (Control c in children)
            {
                if (c is Label)
                {
                    newLab = c as Label;
                    newLab.Location = new Point(3,3);
                }
                else if (c is ComboBox)
                {
                    c.Location = new Point(newLab.Location.X + newLab.Width, 3);
                    (c as ComboBox).Width = p.Width - (c as ComboBox).Location.X - 30;
                }
                else if (c is TextBoxEx)
                {
                    newTemp = c as TextBoxEx;

                    newTemp.Width = p.Width - 20;

                    if (newLab != null)
                    {
                        newTemp.Location = new Point(3, newLab.Location.Y + newLab.Height + 10);
                    }
                    // Allows one spare line, so LineCount 2 gives (2 + 1) * 15 = 45 pixels. The
                    // box is sized to fit its text, which is why scroll bars are turned off.
                    newTemp.Height = (newTemp.LineCount + 1) * 15;
                    newTemp.ScrollBars = ScrollBars.None;
                }
                
            }
            if (newTemp != null)
            {
                // Panel height is label plus text box plus 10 pixels, or label plus 15 when there
                // is no text box. A combo box beside the label adds no height of its own.
                p.Height = newLab.Height + newTemp.Height + 10;
            }
            else
            {
                p.Height = newLab.Height + 15;
            }
            
        }


        //subcontainer
        public int OrderInsidePosterPanel(Panel p)
        {
            // Lays out the top half of a PosterMovie split: the checkbox at the top left and the
            // read-only note box under it. Returns the y just past the note plus one spare line
            // and 5 pixels. The checkbox must come before the text box in the collection, and a
            // text box is required for the return. Example: a checkbox at y 3 with height 24 and a
            // two-line note give 3 + 24 + 45 + 5 = 77.
            Control.ControlCollection children = p.Controls;
            TextBoxEx newTemp = null;
            CheckBox cb = null;
            foreach (Control c in children)
            {
                if (c is CheckBox)
                {
                    cb = c as CheckBox;
                    cb.AutoSize = true;
                    cb.Location = new Point(3, 3);
                }
                else if (c is TextBoxEx)
                {
                    newTemp = c as TextBoxEx;
                    newTemp.Width = p.Width - 20;
                    newTemp.Location = new Point(3, cb.Location.Y + cb.Height);
                    newTemp.Height = newTemp.LineCount * 15;
                    newTemp.ScrollBars = ScrollBars.None;
                }
            }
            return newTemp.Location.Y + ((newTemp.LineCount + 1) * 15) + 5;
        }

        //subcontainer
        public void OrderInsideSourcePanel(SplitContainer p)
        {
            
            //create a list of controls, meant to store the inner controls of the panel
            //create a label
            //create a temporary control
            Control.ControlCollection children1 = p.Panel1.Controls;
            // Lays out a source picker built by SetupChooseFile or by the ChooseFile branch of
            // readXMLEdit. In the top half the caption sits at the top left with the choice combo
            // box to its right. In the bottom half the label comes first, the path box to its
            // right and Browse 10 pixels past the path box. The attachment combo box takes the
            // path box's place and stays hidden until cb_SelectedIndexChanged shows it. Browse is
            // placed from newTemp2, so the path box must be added before the button, as both
            // builders do.
            Control.ControlCollection children2 = p.Panel2.Controls;
            Label newLab1 = null;
            TextBoxEx newTemp1 = null;
            Label newLab2 = null;
            TextBoxEx newTemp2 = null;
            //for each part in the list
            foreach (Control c in children1)
            {
                if (c is Label)
                {
                    newLab1 = c as Label;
                    newLab1.Location = new Point(3, 3);
                }
                else if (c is ComboBox)
                {
                    c.Location = new Point(newLab1.Location.X + newLab1.Width, 3);
                }
                else if (c is TextBoxEx)
                {
                    newTemp1 = c as TextBoxEx;
                    newTemp1.Width = p.Width - 3;

                    if (newLab1 != null)
                    {
                        newTemp1.Location = new Point(3,newLab1.Location.Y + newLab1.Height + 10);
                    }
                    newTemp1.Height = newTemp1.LineCount * 15;
                    newTemp1.ScrollBars = ScrollBars.None;
                }
            }

            foreach (Control c in children2)
            {
                if (c is Label)
                {
                    newLab2 = c as Label;
                    newLab2.Location = new Point(3, 3);
                }
                else if (c is Button)
                {
                    c.Location = new Point(newTemp2.Location.X + newTemp2.Width+ 10, 3);
                }
                else if (c is TextBoxEx)
                {
                    newTemp2 = c as TextBoxEx;
                    newTemp2.Location = new Point(newLab2.Location.X + newLab2.Width, 3);
                    newTemp2.ScrollBars = ScrollBars.None;
                }
                else if (c  is ComboBox)
                {
                    ComboBox cb = c as ComboBox;

                    cb.Location = new Point(newLab2.Location.X + newLab2.Width, 3);
                    cb.Visible = false;
                }
            }


            // Fixed sizes: 80 pixels tall with the split at 40. The callers copy this height onto
            // their panel.
            p.Height = 80;
            p.SplitterDistance = 40;
        }

        /// <summary>
        /// Builds one panel per Panel element of the template for a new widget. The first child of
        /// each Panel holds its settings (type, TracRS, Needed, Quotes, MainSource), and the type
        /// decides which other children are read. CaldelinWidgetInfo supplies the title, the base
        /// caldelin_rs, the token type and the placeholder image. Any failure shows a message and
        /// sets DialogResult to Cancel and needClose; panels already built are kept.
        /// </summary>
        public void readXML(String XmlSheet)
        {
            // Any exception inside, from loading, Convert calls or an invalid SelectedIndex, ends
            // the whole read in the catch block. Panels after the failing one are not built.
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs or external entities named in the template are not
                // fetched while it loads.
                doc.XmlResolver = null;

                doc.Load(XmlSheet);

                // The first node is taken as the root, so the template must open with its root
                // element. An XML declaration or comment in first place has no child nodes, and no
                // panels would be built.
                XmlNode root = doc.FirstChild;
                XmlNodeList list = root.ChildNodes;

                foreach (XmlNode node in list)
                {
                    if (node.Name == "Panel")
                    {

                        PanelEx pan = new PanelEx();
                        // Size, as Mono's SplitterPanel reports Width 0 until the form is shown.
                        pan.Width = splitContainer1.Panel1.Size.Width - 5;
                        pan.BackColor = System.Drawing.Color.FromName("Control");
                        //get the type first
                        foreach (XmlNode nsub in node.FirstChild.ChildNodes)
                        {
                            if (nsub.Name == "type")
                            {
                                pan.Type = nsub.InnerText;
                            }
                            else if (nsub.Name == "TracRS")
                            {
                                pan.caldelin_RS = nsub.InnerText;
                            }
                            else if (nsub.Name == "Needed")
                            { 
                                // Convert.ToBoolean accepts only true or false, in any case and
                                // with surrounding white space. Any other text throws and ends in
                                // the catch block.
                                pan.NeedForSubmit = Convert.ToBoolean(nsub.InnerText); 
                                // One optional panel is enough to enable Okay at once. Nothing in
                                // this loop disables it again.
                                if (!pan.NeedForSubmit) { this.OkayButton.Enabled = true;  }
                            }
                            else if (nsub.Name == "Quotes")
                            {
                                pan.InQuotes = Convert.ToBoolean(nsub.InnerText);
                            }
                            else if (nsub.Name == "MainSource")
                            {
                                pan.MainSource = Convert.ToBoolean(nsub.InnerText);
                            }
                        }

                        // The type from the settings block decides which child elements are read.
                        // A type that matches no case gets no controls but is still added to
                        // pList, and OkayButton_Click adds nothing for it.
                        switch (pan.Type)
                        {
                            case "Regular":
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        Label l = new Label();
                                        l.Text = n.InnerText;
                                        l.ForeColor = Color.CornflowerBlue;
                                        l.AutoSize = true;
                                        l.Font = new Font(l.Font, System.Drawing.FontStyle.Bold);
                                        pan.Controls.Add(l);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        TextBoxEx t = new TextBoxEx();
                                        t.ReadOnly = true;
                                        t.BackColor = System.Drawing.Color.FromName("Control");
                                        t.BorderStyle = BorderStyle.None;
                                        t.TabStop = false;
                                        t.Text = n.InnerText;

                                        pan.Controls.Add(t);
                                    }
                                    else if (n.Name == "cb")
                                    {
                                        
                                        ComboBox cb = new ComboBox();
                                        int defaultVal = 0;
                                        // Every child other than Default becomes an item. Default
                                        // gives the zero-based index to select: items Small,
                                        // Medium and Large with Default 1 select Medium.
                                        foreach (XmlNode subNode in n.ChildNodes)
                                        {
                                            if (subNode.Name != "Default")
                                            {
                                                // GetAttribute returns an empty string when the
                                                // attribute is absent, so the item then takes its
                                                // inner text for both of its parts.
                                                string v = (subNode as XmlElement).GetAttribute("value");
                                                WidgetComboItem item;
                                                if (v != null && v != "")
                                                {
                                                    item = new WidgetComboItem(subNode.InnerText, v);
                                                }
                                                else
                                                {
                                                    item = new WidgetComboItem(subNode.InnerText, subNode.InnerText);
                                                }
                                                cb.Items.Add(item);
                                            }
                                            else
                                            {
                                                defaultVal = Convert.ToInt32(subNode.InnerText);
                                            }
                                        }
                                        // cb.Location is still the origin here, so this is the
                                        // panel width less 30. OrderInsideRegPanel recomputes the
                                        // width after it moves the box beside the label.
                                        cb.Width = pan.Width - cb.Location.X - 30;
                                        // A Default index outside the item list throws, and the
                                        // catch block turns that into the error message.
                                        cb.SelectedIndex = defaultVal;
                                        
                                        pan.Controls.Add(cb);
                                        pan.ComboRegular = cb;
                                    }
                                }
                                OrderInsideRegPanel(pan);
                                break;

                            case "PosterMovie":
                                
                                // A PosterMovie panel holds a horizontal split. The top half takes
                                // the label, note and checkbox; the bottom half takes a source
                                // picker that is enabled only while the checkbox is ticked.
                                SplitContainer cont = new SplitContainer();
                                
                                 foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        Label l = new Label();
                                        l.Text = n.InnerText;
                                        l.ForeColor = Color.CornflowerBlue;
                                        l.AutoSize = true;
                                        l.Font = new Font(l.Font, System.Drawing.FontStyle.Bold);
                                        cont.Panel1.Controls.Add(l);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        TextBoxEx t = new TextBoxEx();
                                        t.ReadOnly = true;
                                        t.BorderStyle = BorderStyle.None;
                                        t.TabStop = false;
                                        t.Text = n.InnerText;

                                        cont.Panel1.Controls.Add(t);
                                    }
                                    else if (n.Name == "checkBox")
                                    {
                                        CheckBox ch = new CheckBox();
                                        foreach (XmlNode n2 in n.ChildNodes)
                                        {
                                            if (n2.Name == "ckLabel")
                                            {
                                                ch.Text = n2.InnerText;
                                            }
                                            else if (n2.Name == "checked")
                                            {
                                                ch.Checked = Convert.ToBoolean(n2.InnerText);
                                            }
                                            
                                        }
                                        // Forced to false after the loop, overriding any checked
                                        // element in the template, so the box matches the bottom
                                        // half, which is disabled below.
                                        ch.Checked = false;
                                        ch.Click += new EventHandler(check_Click);
                                        pan.CheckBox = ch;
                                        cont.Panel1.Controls.Add(ch);
                                    }
                                }
                                 cont.Orientation = Orientation.Horizontal;
                                 pan.Controls.Add(cont);
                                 cont.Dock = DockStyle.Fill;
                                 int spitHeight = OrderInsidePosterPanel(cont.Panel1);

                                 SetupChooseFile(cont.Panel2, "Poster Movie Source",pan);
                                 cont.Panel2.Enabled = false;
                                 cont.IsSplitterFixed = true;
                                 // The split sits 55 pixels down, and the panel height adds 60 to
                                 // what the top half needs, which leaves room for the source row
                                 // beneath it.
                                 cont.SplitterDistance = 55;
                                 pan.Height = spitHeight +60;
                                break;

                            case "ChooseFile":
                                // SetupChooseFile fills this panel itself. Because the label
                                // passed is exactly "Source", it also ties the path box to
                                // soureInputTextChanged.
                                SetupChooseFile(pan, "Source",pan);
                                break;

                            case "RegularText":
                                //use XmlElement + regular textbox
                                TextBoxEx t1 = new TextBoxEx();
                                Label l1 = new Label();
                                TextBoxEx t2 = new TextBoxEx();
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        l1.Text = n.InnerText;
                                        l1.ForeColor = Color.CornflowerBlue;
                                        l1.AutoSize = true;
                                        l1.Font = new Font(l1.Font, System.Drawing.FontStyle.Bold); 
                                        l1.Location = new Point(3, 3);
                                        pan.Controls.Add(l1);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        t1.ReadOnly = true;
                                        t1.BorderStyle = BorderStyle.None;
                                        t1.TabStop = false;
                                        t1.Text = n.InnerText;

                                        pan.Controls.Add(t1);
                                        t1.Width = pan.Width - 20;

                                        t1.ScrollBars = ScrollBars.None;
                                        t1.Height = t1.LineCount * 15;
                                        t1.Location = new Point(3, l1.Location.Y + l1.Height + 5);
                                    }
                                    else if (n.Name == "inputText")
                                    {
                                        // inputText supplies the entry box's starting text.
                                        t2.Text = n.InnerText;
                                    }
                                    
                                }
                                t2.BorderStyle = BorderStyle.Fixed3D;
                                t2.ScrollBars = ScrollBars.None;
                                // The two key handlers swallow Return, so Return adds nothing to
                                // this one-row box.
                                t2.KeyPress += new KeyPressEventHandler(input2_KeyPress);
                                t2.KeyDown += new KeyEventHandler(input2_KeyDown);
                                pan.Controls.Add(t2);
                                t2.IDtype = "src";
                                pan.RegText = t2;
                                if (pan.NeedForSubmit)
                                {
                                    // Only a needed field can switch Okay on and off as its text
                                    // changes.
                                    t2.TextChanged += new EventHandler(soureInputTextChanged);
                                }
                                t2.Width = 200;
                                // With an empty note the entry box sits 20 pixels below the label
                                // instead of under the note.
                                if (t1.Text != "")
                                {
                                    t2.Location = new Point(3, t1.Location.Y + (t1.LineCount * 15));
                                }
                                else
                                {
                                    t2.Location = new Point(3, l1.Location.Y + 20);
                                }
                                pan.Height = t2.Location.Y + t2.Height + 5;
                                
                                break;

                            // A fixed one-row layout: label, width box, "px x", height box, then
                            // "px", each placed right after the control before it. The read-only
                            // captions sit at y 5 and the entry boxes at y 3, so their text lines
                            // up.
                            case "Dimensions":
                                
                                Label lDim = new Label();
                                TextBoxEx tDim = new TextBoxEx();
                                TextBoxEx txtHeight = new TextBoxEx();
                                TextBoxEx txtWidth = new TextBoxEx();
                                TextBoxEx tDim2 = new TextBoxEx();

                                pan.Controls.Add(lDim);
                                pan.Controls.Add(tDim);
                                pan.Controls.Add(tDim2);
                                pan.Controls.Add(txtWidth);
                                pan.Controls.Add(txtHeight);

                                txtWidth.BorderStyle = BorderStyle.Fixed3D;
                                txtWidth.ScrollBars = ScrollBars.None;
                                txtWidth.Width = 50;

                                txtHeight.BorderStyle = BorderStyle.Fixed3D;
                                txtHeight.ScrollBars = ScrollBars.None;
                                txtHeight.Width = 50;

                                lDim.AutoSize = true;
                                lDim.ForeColor = Color.CornflowerBlue;
                                lDim.Font = new Font(lDim.Font, System.Drawing.FontStyle.Bold);
                                tDim.BorderStyle = BorderStyle.None;
                                tDim.ScrollBars = ScrollBars.None;
                                tDim.Width = 25;
                                tDim.ReadOnly = true;
                                tDim.TabStop = false;
                                tDim2.BorderStyle = BorderStyle.None;
                                tDim2.ScrollBars = ScrollBars.None;
                                tDim2.ReadOnly = true;
                                tDim2.TabStop = false;

                                lDim.Text = "Dimensions:";
                                tDim.Text = "px x";
                                tDim2.Text = "px";

                                lDim.Location = new Point(3,5);
                                txtWidth.Location = new Point( lDim.Location.X + lDim.Width + 3 ,3);
                                tDim.Location = new Point( txtWidth.Location.X + txtWidth.Width  ,5);
                                txtHeight.Location = new Point (tDim.Location.X + tDim.Width  ,3);
                                tDim2.Location = new Point(txtHeight.Location.X + txtHeight.Width  ,5) ;

                                pan.Height = lDim.Location.Y + lDim.Height + 5;

                                // OkayButton_Click reads these two boxes and writes them as width
                                // x height.
                                pan.WidthDim = txtWidth;
                                pan.HeightDim = txtHeight;
                                txtWidth.TabStop = true;
                                txtHeight.TabStop = true;
                                break;

                            case "LargeTextEntry":

                                TextBoxEx tRt = new TextBoxEx();
                                Label lLB = new Label();
                                TextBoxEx tLarge = new TextBoxEx();
                                
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        lLB.Text = n.InnerText;
                                        lLB.ForeColor = Color.CornflowerBlue;
                                        lLB.AutoSize = true;
                                        lLB.Font = new Font(lLB.Font, System.Drawing.FontStyle.Bold);
                                        lLB.Location = new Point(3, 3);
                                        pan.Controls.Add(lLB);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        tRt.ReadOnly = true;
                                        tRt.BorderStyle = BorderStyle.None;
                                        tRt.TabStop = false;
                                        tRt.Text = n.InnerText;

                                        pan.Controls.Add(tRt);
                                        tRt.Width = pan.Width - 10;

                                        tRt.Height = tRt.LineCount * 15;
                                        tRt.ScrollBars = ScrollBars.None;
                                        tRt.Location = new Point(3, lLB.Location.Y + lLB.Height + 5);
                                    }
                                }
                                tLarge.BorderStyle = BorderStyle.Fixed3D;
                                tLarge.ScrollBars = ScrollBars.Vertical;
                                tLarge.IDtype = "UnsupportMSG";
                                pan.Controls.Add(tLarge);
                                tLarge.Width = pan.Width - 20;
                                tLarge.Height = 150;
                                if (pan.NeedForSubmit)
                                {
                                    tLarge.TextChanged += new EventHandler(soureInputTextChanged);
                                }
                                // Leaves one spare line under the note. A two-line note at y 20
                                // puts the entry box at 20 + 45 = 65.
                                tLarge.Location = new Point(3, tRt.Location.Y + ((tRt.LineCount+1) * 15));
                                pan.RegText = tLarge;
                                pan.Height = tLarge.Location.Y + tLarge.Height + 20;

                                break;

                            case "ColorPicker":
                                
                                 TextBoxEx tColorRt = new TextBoxEx();
                                Label labColor = new Label();
                                TextBoxEx tColor = new TextBoxEx();
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        labColor.Text = n.InnerText;
                                        labColor.ForeColor = Color.CornflowerBlue;
                                        labColor.AutoSize = true;
                                        labColor.Font = new Font(labColor.Font, System.Drawing.FontStyle.Bold);
                                        labColor.Location = new Point(3, 3);
                                        pan.Controls.Add(labColor);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        tColorRt.ReadOnly = true;
                                        tColorRt.BorderStyle = BorderStyle.None;
                                        tColorRt.TabStop = false;
                                        tColorRt.Text = n.InnerText;

                                        pan.Controls.Add(tColorRt);
                                        tColorRt.Width = pan.Width - 20;

                                        tColorRt.ScrollBars = ScrollBars.None;
                                        tColorRt.Height = tColorRt.LineCount * 15;
                                        tColorRt.Location = new Point(3, labColor.Location.Y + labColor.Height + 5);
                                    }
                                }

                                PictureBox pb = new PictureBox();
                                pan.Controls.Add(pb);
                                pb.Size = new System.Drawing.Size(20, 20);
                                // Clicking the swatch shows cp near the panel through
                                // picBox_Click.
                                pb.Click += new EventHandler(picBox_Click);

                                pb.Location = new System.Drawing.Point(3, tColorRt.Location.Y + tColorRt.Height + 5);
                                pb.BorderStyle = BorderStyle.FixedSingle;
                                pb.BackColor = System.Drawing.Color.Transparent;
                                // Attached after the Transparent default is set, so that starting
                                // colour is not copied into the text box.
                                pb.BackColorChanged += new EventHandler(picBox_BackColorChanged);

                                tColor.BorderStyle = BorderStyle.Fixed3D;
                                tColor.ScrollBars = ScrollBars.None;
                                // picBox_BackColorChanged finds the box to update by this IDtype.
                                tColor.IDtype = "Color";
                                tColor.ReadOnly = false;
                                tColor.KeyPress += new KeyPressEventHandler(input2_KeyPress);
                                tColor.KeyDown += new KeyEventHandler(input2_KeyDown);
                                // Losing focus, and releasing Return through KeyUp, both convert
                                // the typed hex text into the swatch colour.
                                tColor.LostFocus += new EventHandler(input2_LostFocus);
                                tColor.KeyUp += new KeyEventHandler(input2_KeyUp);

                                pan.Controls.Add(tColor);
                                tColor.Width = 200;
                                tColor.Location = new Point(pb.Location.X + pb.Width + 10, pb.Location.Y );
                                pan.Height = tColor.Location.Y + tColor.Height + 5;
                                
                                // cp is added to Panel1, not to the panel itself. picBox_Click
                                // places it relative to the panel's location, which is in Panel1
                                // coordinates.
                                cp.PicBox = pb;
                                cp.DefaultCol = System.Drawing.Color.Transparent;
                                cp.Visible = false;
                                cp.Location = pb.Location;
                                pan.RegText = tColor;
                                splitContainer1.Panel1.Controls.Add(cp);
                                
                                break;
                        }

                        // Added even when the type matched no case.
                        pList.Add(pan);

                    }

                    else if (node.Name == "CaldelinWidgetInfo")
                    {
                        // Fills the display name, base text, token type and image path. The block
                        // may come before or after the Panel elements; the constructor sets the
                        // title only after reading ends.
                        foreach (XmlNode n in node.ChildNodes)
                        {
                            if (n.Name == "caldelin_displayname")
                            {
                                caldelin_displayname = n.InnerText;
                            }
                            else if (n.Name == "caldelin_rs")
                            {
                                caldelin_rs = n.InnerText;
                            }
                            else if (n.Name == "caldelin_tokentype")
                            {
                                caldelin_tokentype = n.InnerText;
                            }
                            else if (n.Name == "imagePath")
                            {
                                imgPath = Application.StartupPath + @"\Widget\Images\" + n.InnerText; 
                            }
                        }
                    }
                }
            }
            catch
            {
                // caldelin_displayname is still null if the failure comes before the
                // CaldelinWidgetInfo block, and a null concatenates as an empty string.
                MessageBox.Show(this, "Sorry Instant Publisher ran into an error when reading the xmlSheet for " + caldelin_displayname + " . Please find a different way to create the widget", "Widget Error");
                this.DialogResult = DialogResult.Cancel;
                this.needClose = true; 
            }
        }
        #region Events

        //checkbox events
        private void check_Click(object sender, EventArgs e)
        {
            // Enables the bottom half of a PosterMovie split only while its checkbox is ticked. It
            // walks from the checkbox to its SplitterPanel and then to the SplitContainer, so it
            // works only for a checkbox placed directly in one half of a split.
            CheckBox check = sender as CheckBox;
            SplitterPanel p = check.Parent as SplitterPanel;
            SplitContainer s = p.Parent as SplitContainer;

            if (check.Checked)
            {
                s.Panel2.Enabled = true;
            }
            else
            {
                s.Panel2.Enabled = false;
            }
        }

        //textbox events
        //for preventing the enter key
        private void input2_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks Return as handled on key down. input2_KeyPress does the same for the
            // character, so pressing Return adds nothing to the text.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
            }
        }

        private void input2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {

                e.Handled = true;

            }
        }
        /// <summary>
        /// On Return, converts the text with cp.HexStringToColor and paints the panel's picture
        /// box; an empty text is left alone. The box's parent must be a Panel, and if it holds
        /// several PictureBox controls the last one found is used.
        /// </summary>
        private void input2_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                TextBoxEx tb = sender as TextBoxEx;
                Panel p = tb.Parent as Panel;
                PictureBox picB = null;

                foreach (Control c in p.Controls)
                {
                    if (c is PictureBox)
                    {
                        picB = c as PictureBox;
                    }

                }
                Color col;
                if (tb.Text != "")
                {
                    col = cp.HexStringToColor(tb.Text);
                    if (picB != null)
                    {
                        // Changing BackColor raises picBox_BackColorChanged, which rewrites this
                        // box's text from the colour's Name.
                        picB.BackColor = col;
                    }
                }
                



            }
        }
        /// <summary>
        /// Runs the same conversion as Return when the box loses focus, so a typed colour takes
        /// effect without pressing Return.
        /// </summary>
        private void input2_LostFocus(object sender, EventArgs e)
        {
            TextBoxEx tb = sender as TextBoxEx;
            Panel p = tb.Parent as Panel;
            PictureBox picB = null;

            foreach (Control c in p.Controls)
            {
                if (c is PictureBox)
                {
                    picB = c as PictureBox;
                }

            }
            Color col;
            if (tb.Text != "")
            {
                col = cp.HexStringToColor(tb.Text);
                if (picB != null)
                {
                    picB.BackColor = col;
                }
            }
        }


        /// <summary>
        /// Copies the swatch colour into the panel's Color box. For a colour built from ARGB
        /// values, Name is eight hex digits with alpha first, so ffff0000 becomes ff0000.
        /// OkayButton_Click later adds the #.
        /// </summary>
        private void picBox_BackColorChanged(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            Panel p = pic.Parent as Panel;
            foreach (Control c in p.Controls)
            {
                if (c is TextBoxEx && (c as TextBoxEx).IDtype == "Color")
                {
                    (c as TextBoxEx).Text = pic.BackColor.Name.Remove(0, 2);
                }
            }
        }

        /// <summary>
        /// Moves cp 60 pixels below the top of the swatch's panel, then shows and focuses it, and
        /// cp_LostFocus hides it again. Each click adds one more LostFocus subscription; the
        /// handler only hides, so running it several times gives the same result.
        /// </summary>
        private void picBox_Click(object sender, EventArgs e)
        {

            PictureBox pic = sender as PictureBox;
            Panel p = pic.Parent as Panel;
            cp.Location = new Point(p.Location.X, p.Location.Y + 60);
            cp.Show();
            cp.Focus();
            cp.LostFocus += new EventHandler(cp_LostFocus);
        }


        private void cp_LostFocus(object sender, EventArgs e)
        {
            this.cp.Hide();
        }


        /// <summary>
        /// Browse handler. It opens a file dialog and puts the chosen path into the last TextBoxEx
        /// beside the button. When that box is tied to soureInputTextChanged, as in a Source panel,
        /// setting its text can enable Okay. Cancelling the dialog leaves the text as it was.
        /// </summary>
        private void ChooseFile(object sender, EventArgs e)
        {

            Button b = sender as Button;
            Panel p = b.Parent as Panel;
            TextBoxEx t = null;
            foreach (Control c in p.Controls)
            {
                if (c is TextBoxEx)
                {
                    t = c as TextBoxEx;
                }

            }

            OpenFileDialog op1 = new OpenFileDialog();
            if (op1.ShowDialog() == DialogResult.OK)
            {
                t.Text = op1.FileName;
            }
        }
        #endregion


        #region Designer Generated Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a fixed 305 by 600 window split horizontally at 530, with the widget
        /// panels above the split and the buttons below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.OkayButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.DimGray;
            this.splitContainer1.Panel2.Controls.Add(this.OkayButton);
            this.splitContainer1.Panel2.Controls.Add(this.CancelButton);
            this.splitContainer1.Size = new System.Drawing.Size(289, 564);
            this.splitContainer1.SplitterDistance = 530;
            this.splitContainer1.TabIndex = 0;
            // 
            // OkayButton
            // 
            this.OkayButton.Location = new System.Drawing.Point(143, 4);
            this.OkayButton.Name = "OkayButton";
            this.OkayButton.Size = new System.Drawing.Size(75, 23);
            this.OkayButton.TabIndex = 1;
            this.OkayButton.Text = "Okay";
            this.OkayButton.UseVisualStyleBackColor = true;
            this.OkayButton.Click += new System.EventHandler(this.OkayButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(62, 4);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 0;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // WidgetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(289, 564);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(305, 600);
            this.MinimumSize = new System.Drawing.Size(305, 600);
            this.Name = "WidgetForm";
            this.Text = "Form1";
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        //subcontainer
        private void SetupChooseFile(Panel p, String SourceLabel,PanelEx panEx)
        {
            // Builds a source picker in p. The top half holds a caption and a combo box offering
            // upload, attachment or URL. The bottom half holds a label, an attachment list, a path
            // box and a Browse button. The controls are stored on panEx so OkayButton_Click can
            // read them. p may be the panel itself or the bottom half of a PosterMovie split.
            SplitContainer cont = new SplitContainer();
            cont.Orientation = Orientation.Horizontal;

            Label l = new Label();
            l.Text = SourceLabel;
            l.ForeColor = Color.CornflowerBlue;
            l.AutoSize = true;
            l.Font = new Font(l.Font, System.Drawing.FontStyle.Bold);
            cont.Panel1.Controls.Add(l);
            cont.Dock = System.Windows.Forms.DockStyle.Fill;

            ComboBox cb = new ComboBox();
            cb.Items.Add("Upload a File");
            cb.Items.Add("Reference an Attachment");
            cb.Items.Add("Enter a URL");
            // Index 0 is set before the change handler is attached, so the handler does not run
            // now. OrderInsideSourcePanel hides the attachment list, which matches the upload
            // choice.
            cb.SelectedIndex = 0;
            cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
            cont.Panel1.Controls.Add(cb);

            panEx.ComboSrcChoice = cb;

            Label l2 = new Label();
            l2.Text = "Choose a File";
            l2.ForeColor = Color.CornflowerBlue;
            l2.AutoSize = true;
            l2.Font = new Font(l2.Font, System.Drawing.FontStyle.Bold);
            panEx.Label1 = l2;
            cont.Panel2.Controls.Add(l2);
            TextBoxEx t = new TextBoxEx();
            panEx.RegText = t;
            Button b = new Button();
            b.Text = "Browse...";
            b.Click += new EventHandler(ChooseFile);

            ComboBox cb2 = new ComboBox();
            panEx.ComboAttachChoice = cb2;

            // Panel2 order matters. The label comes first so cb_SelectedIndexChanged can place
            // controls beside it, and the path box comes before Browse for OrderInsideSourcePanel.
            cont.Panel2.Controls.Add(cb2);
            cont.Panel2.Controls.Add(t);
            cont.Panel2.Controls.Add(b);

            // Names are listed in AttachSet order. OkayButton_Click takes item index i as
            // attachment number i + 1, so the third name gives @3.
            foreach (Attachment a in this.AttachSet)
            {
                cb2.Items.Add(a.Name);
            }


            // Picking an attachment always updates Okay, whether or not the panel is needed.
            cb2.TextChanged += new EventHandler(soureInputTextChanged);

            p.Controls.Add(cont);
            p.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            OrderInsideSourcePanel(cont);
            // Copies the 80-pixel height that OrderInsideSourcePanel gave the container.
            p.Height = cont.Height;

            cont.IsSplitterFixed = true;
            // Only the plain ChooseFile panel ties its path box to Okay. The poster source passes
            // a different label and does not.
            if (SourceLabel == "Source")
            {
                t.TextChanged += new EventHandler(soureInputTextChanged);
            }
            cont.Panel1.BorderStyle = BorderStyle.FixedSingle;
            

        }

        /// <summary>
        /// Returns the live AttachNums list, not a copy. Setting it replaces the list that
        /// OkayButton_Click appends to.
        /// </summary>
        public List<int> AttachmentNumbers
        {
            get
            {
                return this.AttachNums;
            }
            set
            {
                this.AttachNums = value;
            }
        }


        //event for when text is changed in the textbox
        private void soureInputTextChanged(object sender, EventArgs e)
        {
            // Okay follows whichever hooked text box or combo box changed last, regardless of the
            // other panels. Non-empty text enables it and empty text disables it.
            TextBoxEx tbox = null;
            ComboBox combo = null;

            if (sender is TextBoxEx)
            {
                tbox = sender as TextBoxEx;
                if (tbox.Text != "")
                {
                    OkayButton.Enabled = true;
                }
                else
                {
                    OkayButton.Enabled = false;
                }
            }

            if (sender is ComboBox)
            {
                combo = sender as ComboBox;
                if (combo.Text != "")
                {
                    OkayButton.Enabled = true;
                }
                else
                {
                    OkayButton.Enabled = false;
                }
            }
        }


        //event
        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The choice combo box sits in Panel1 of a SplitContainer, so two Parent steps reach
            // the container, whose Panel2 holds the inputs. Choice 0 shows the path box and
            // Browse. Choice 1 shows only the attachment list beside the label. Choice 2 shows the
            // path box beside the label for a URL.
            ComboBox cb = sender as ComboBox;
            
            Control panel1 = cb.Parent;//[split1]
            Control panel2 = panel1.Parent;
            SplitContainer s = panel2 as SplitContainer;
            Label l = null;

            // l must be found before the path box or attachment list is moved beside it. Both
            // builders add the label to Panel2 first.
            foreach (Control c in s.Panel2.Controls)
            {
                if (c is Label )
                {
                    l = c as Label;
                    if (cb.SelectedIndex == 0)
                    {
                        l.Text = "Choose File";
                    }
                    else if (cb.SelectedIndex == 1)
                    {
                        l.Text = "Choose an Attachment";
                    }
                    else if (cb.SelectedIndex == 2)
                    {
                        l.Text = "Enter a URL";
                    }
                }
                else if (c is Button)
                {
                    if(cb.SelectedIndex == 0)
                    {
                        c.Show();
                    }
                    else if (cb.SelectedIndex == 1)
                    {
                        c.Hide();
                    }
                    else if (cb.SelectedIndex == 2)
                    {
                        c.Hide();
                    }
                }
                else if (c is TextBoxEx)
                {
                    if(cb.SelectedIndex == 0)
                    {
                        c.Show();
                    }
                    else if (cb.SelectedIndex == 1)
                    {
                        c.Hide();
                    }
                    else if (cb.SelectedIndex == 2)
                    {
                        c.Show();
                        c.Location = new Point(l.Location.X + l.Width, l.Location.Y);
                    }
                }
                else if (c is ComboBox)
                {
                    if (cb.SelectedIndex == 0)
                    {
                        c.Hide();
                    }
                    else if (cb.SelectedIndex == 1)
                    {
                        c.Show();
                        c.Location = new Point(l.Location.X + l.Width, l.Location.Y);
                    }
                    else if (cb.SelectedIndex == 2)
                    {
                        c.Hide();
                    }
                }
            }
        }


        /// <summary>
        /// Closes without building returnElem, which stays null.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OkayButton_Click(object sender, EventArgs e)
        {
            // tracRS collects one segment per panel in pList order, each starting with a space.
            // GetAttributes later splits them apart by name.
            String tracRS = "";
            String res = "";

            foreach (PanelEx p in pList)
            {
                switch (p.Type)
                {
                    case "Regular":
                        foreach (Control c in p.Controls)
                        {
                            if (c is ComboBox)
                            {
                                ComboBox panelBox = (c as ComboBox);
                                
                                // Items whose string form contains Default add nothing. Otherwise
                                // a caldelin_RS of autoplay= with item value true adds "
                                // autoplay='true'".
                                if(!panelBox.SelectedItem.ToString().Contains("Default"))
                                {
                                    tracRS = tracRS + " " + p.caldelin_RS + '\'' + (panelBox.SelectedItem as WidgetComboItem).value + '\'';
                                }

                            }
                        }
                        break;

                    case "ChooseFile":
                        // switcher and source are declared in this section, but the whole switch
                        // block shares one scope, so the PosterMovie section assigns and reuses
                        // them.
                        int switcher = 0;
                        int source = 0;
                        switcher = p.ComboSrcChoice.SelectedIndex;
                        // Attachment numbers are one-based: list index 2 becomes attachment 3.
                        source = p.ComboAttachChoice.SelectedIndex + 1;

                        // Upload: the path becomes a new local-disk Attachment added to AttachSet,
                        // and its Number is written as @n. A caldelin_RS of file= with Number 4
                        // gives " file=@4".
                        if (switcher == 0)
                        {
                            Attachment a1 = new Attachment(p.RegText.Text, AttachmentSource.LocalDisk);
                            this.AttachSet.Add(a1);
                            tracRS = tracRS + " " + p.caldelin_RS + "@" + a1.Number;
                            AttachNums.Add(a1.Number);
                        }
                        else if (switcher == 1)
                        {
                            tracRS = tracRS + " " + p.caldelin_RS + "@" + source.ToString();

                            // An existing attachment is recorded only once, even when several
                            // panels point to it.
                            if (!AttachNums.Contains(source))
                            {
                                AttachNums.Add(source);
                            }
                        }
                        else
                        {
                            // URL: caldelin_RS is left out and the segment is " url " followed by
                            // the text. GetAttributes looks for this prefix on the unnamed
                            // remainder.
                            tracRS = tracRS + " url " + p.RegText.Text;
                        }
                        break;
                    case "RegularText":

                        // Single quotes are escaped as \' unless the panel's IsURL is set, and
                        // readXMLEdit turns \' back into '. With Quotes true, a caldelin_RS of
                        // title= and the text it's give " title='it\'s'".
                        if (!p.InQuotes)
                        {
                            res = p.RegText.Text;
                            if (!p.IsURL)
                            { 
                                res = res.Replace("'", "\\'");
                            }
                            tracRS = tracRS + " " + p.caldelin_RS + res;
                        }
                        else
                        {
                            res = p.RegText.Text;
                            if (!p.IsURL)
                            { 
                                res = res.Replace("'", "\\'");
                            }
                            tracRS = tracRS + " " + p.caldelin_RS + '\'' + res + '\'';
                        }

                        break;
                    
                    // Written as width x height, so 320 and 240 add caldelin_RS followed by
                    // 320x240. When such a token ends the stored text, DimExists reads it back
                    // into Dims.
                    case "Dimensions":
                        // the resulting string
                        tracRS = tracRS + " " + p.caldelin_RS + p.WidthDim.Text + 'x' + p.HeightDim.Text;
                        break;

                    case "LargeTextEntry":
                        // Same quoting and escaping rules as RegularText.
                        if (!p.InQuotes)
                        {
                            res = p.RegText.Text;
                            if (!p.IsURL)
                            {
                                res = res.Replace("'", "\\'");
                            }
                            tracRS = tracRS + " " + p.caldelin_RS + res;
                        }
                        else
                        {
                            res = p.RegText.Text;
                            if (!p.IsURL)
                            {
                                res = res.Replace("'", "\\'");
                            }
                            tracRS = tracRS + " " + p.caldelin_RS + '\'' + res + '\'';
                        }

                        break;
                    case "ColorPicker":
                        res = p.RegText.Text;
                        // Adds the # that picBox_BackColorChanged leaves out, so ff0000 is written
                        // as '#ff0000'.
                        if (!res.StartsWith("#"))
                        {
                            res = "#" + res;
                        }
                        tracRS = tracRS + " " + p.caldelin_RS + '\'' + res + '\'';
                        break;

                    case "PosterMovie":
                        // An unticked poster adds nothing. When the box is ticked, the value is
                        // always quoted, for example '@3' or the URL text.
                        if (p.CheckBox.Checked)
                        {
                            switcher = p.ComboSrcChoice.SelectedIndex;
                            source = p.ComboAttachChoice.SelectedIndex + 1;
                            if (switcher == 0)
                            {
                                Attachment a1 = new Attachment(p.RegText.Text, AttachmentSource.LocalDisk);
                                this.AttachSet.Add(a1);
                                tracRS = tracRS + " " + p.caldelin_RS + '\'' + "@" + a1.Number + '\'';

                            }
                            else if (switcher == 1)
                            {
                                tracRS = tracRS + " " + p.caldelin_RS + '\'' + "@" + source.ToString() + '\'';
                            }

                            else
                            {
                                // The URL goes in quotes without the url prefix. This is why
                                // readXMLEdit tells poster URLs apart from @n references by their
                                // content.
                                tracRS = tracRS + " " + p.caldelin_RS + '\'' + p.RegText.Text + '\'';
                            }
                        
                        }
                        break;
                    
                    
                    
                }
            }

            // Builds the placeholder image. Its caldelin_rs attribute wraps the template's base
            // text and the segments: a base of movie with tracRS " @3" gives "[[ /movie  @3 ]]",
            // with two spaces because each segment starts with one.
            returnElem = doc.createElement("IMG") as IHTMLElement;
            IHTMLImgElement img = returnElem as IHTMLImgElement;
            img.src = imgPath;
            returnElem.setAttribute("caldelin_tokentype", caldelin_tokentype, 0);
            returnElem.setAttribute("caldelin_rs", "[[ /" + caldelin_rs + ' ' + tracRS + ' ' + "]]", 0);
            returnElem.setAttribute("caldelin_displayname", caldelin_displayname, 0);
            returnElem.style.borderStyle = "solid";
            returnElem.style.borderWidth = "2px";
            returnElem.style.borderColor = "black";
            returnElem.style.paddingBottom = "10px";
            returnElem.style.paddingRight = "10px";
            returnElem.style.paddingLeft = "10px";
            returnElem.style.paddingTop = "10px";
            returnElem.style.backgroundColor = "#f0f0ee";

            // DialogResult becomes OK only here, after returnElem is built.
            this.DialogResult = DialogResult.OK;   
            Close();
            
        }


        #region Edit Widget

        /// <summary>
        /// Returns true as soon as any Panel's settings block has type Dimensions, and false
        /// otherwise. The path is loaded as given, so it must include the .xml extension.
        /// </summary>
        private bool DimIncluded(String path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(path);

            XmlNode root = doc.FirstChild;
            XmlNodeList list = root.ChildNodes;

            foreach (XmlNode node in list)
            {
                if (node.Name == "Panel")
                {

                    Panel pan = new Panel();
                    pan.Width = splitContainer1.Panel1.Width - 5;
                    pan.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
                    //get the type first
                    foreach (XmlNode nsub in node.FirstChild.ChildNodes)
                    {
                        if (nsub.Name == "type")
                        {
                            if (nsub.InnerText == "Dimensions")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as DimIncluded, looking for type ChooseFile. readXMLEdit calls it with
        /// xmlSheet after adding .xml, and its failures are caught there.
        /// </summary>
        private bool SrcIncluded(String path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(path);

            XmlNode root = doc.FirstChild;
            XmlNodeList list = root.ChildNodes;

            foreach (XmlNode node in list)
            {
                if (node.Name == "Panel")
                {

                    Panel pan = new Panel();
                    pan.Width = splitContainer1.Panel1.Width - 5;
                    pan.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
                    //get the type first
                    foreach (XmlNode nsub in node.FirstChild.ChildNodes)
                    {
                        if (nsub.Name == "type")
                        {
                            if (nsub.InnerText == "ChooseFile")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Builds the panels the way readXML does, then fills them from ListOfVars, ListOfVals,
        /// Dims, filePath and FromURL, so PopulateList and GetAttributes must run first. The
        /// CaldelinWidgetInfo block resets caldelin_rs to the template's value, replacing the
        /// remainder GetAttributes left in it. Any failure while reading shows a message and sets
        /// DialogResult to Cancel and needClose; panels built before the failure stay in pList.
        /// </summary>
        public void readXMLEdit(String XmlSheet)
        {
            // Any exception inside, such as a bad stored attachment number or an invalid Default
            // index, ends the whole read in the catch block. Later panels are not built.
            try
            {
                XmlSheet = XmlSheet + ".xml";
                // This must happen before SrcIncluded is called below, because that call reads
                // xmlSheet.
                xmlSheet = XmlSheet;

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;

                doc.Load(XmlSheet);

                XmlNode root = doc.FirstChild;
                XmlNodeList list = root.ChildNodes;
                PanelInfo panInfo;

                String panelTop = "";
                String panelBottom = "";
                foreach (XmlNode node in list)
                {
                    if (node.Name == "Panel")
                    {

                        PanelEx pan = new PanelEx();
                        // Size, as Mono's SplitterPanel reports Width 0 until the form is shown.
                        pan.Width = splitContainer1.Panel1.Size.Width - 5;
                        pan.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
                        //get the type first
                        foreach (XmlNode nsub in node.FirstChild.ChildNodes)
                        {
                            if (nsub.Name == "type")
                            {
                                pan.Type = nsub.InnerText;
                            }
                            else if (nsub.Name == "TracRS")
                            {
                                pan.caldelin_RS = nsub.InnerText;
                            }
                            else if (nsub.Name == "Needed")
                            {
                                pan.NeedForSubmit = Convert.ToBoolean(nsub.InnerText);
                                if (!pan.NeedForSubmit) { this.OkayButton.Enabled = true; }
                            }
                            else if (nsub.Name == "Quotes")
                            {
                                pan.InQuotes = Convert.ToBoolean(nsub.InnerText);
                            }
                            else if (nsub.Name == "MainSource")
                            {
                                pan.MainSource = Convert.ToBoolean(nsub.InnerText);
                            }
                        }

                        // Each panel later gets a hidden PanelInfo built from these two strings,
                        // added after its visible controls.
                        panInfo = new PanelInfo(panelBottom, panelTop);

                        bool existent = false;
                        int location = 0;

                        // A panel's stored value is found by its TracRS without the =. TracRS
                        // autoplay= matches the parsed name autoplay, and location is that name's
                        // index in ListOfVals.
                        if (ListOfVars.Contains(pan.caldelin_RS.Replace("=", "")))
                        {
                            existent = true;
                            location = ListOfVars.IndexOf(pan.caldelin_RS.Replace("=", ""));
                        }


                        switch (pan.Type)
                        {
                            case "Regular":
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        Label l = new Label();
                                        l.Text = n.InnerText;
                                        l.ForeColor = Color.CornflowerBlue;
                                        l.AutoSize = true;
                                        l.Font = new Font(l.Font, System.Drawing.FontStyle.Bold);

                                        pan.Controls.Add(l);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        TextBoxEx t = new TextBoxEx();
                                        t.ReadOnly = true;
                                        t.BorderStyle = BorderStyle.None;
                                        t.TabStop = false;
                                        t.Text = n.InnerText;
                                        pan.Controls.Add(t);
                                    }
                                    else if (n.Name == "cb")
                                    {
                                        ComboBox cb = new ComboBox();
                                        int defaultVal = 0;
                                        foreach (XmlNode subNode in n.ChildNodes)
                                        {
                                            if (subNode.Name != "Default")
                                            {
                                                string v = (subNode as XmlElement).GetAttribute("value");
                                                WidgetComboItem item;
                                                if (v != null && v != "")
                                                {
                                                    item = new WidgetComboItem(subNode.InnerText, v);
                                                }
                                                else
                                                {
                                                    item = new WidgetComboItem(subNode.InnerText, subNode.InnerText);
                                                }
                                                cb.Items.Add(item);
                                            }
                                            else
                                            {
                                                defaultVal = Convert.ToInt32(subNode.InnerText);
                                            }
                                        }
                                        cb.Width = pan.Width - cb.Location.X - 30;

                                        // The template default is selected first. Any item whose
                                        // value matches the stored one, ignoring case, then
                                        // replaces it; if several match, the last one wins.
                                        cb.SelectedIndex = defaultVal;
                                        if (existent)
                                        {

                                            for (int i = 0; i < cb.Items.Count; i++)
                                            {
                                                string itemValue = (cb.Items[i] as WidgetComboItem).value;
                                                string storedValue = ListOfVals[location];
                                                if (itemValue.ToLower() == storedValue.ToLower())
                                                {
                                                    cb.SelectedIndex = i;
                                                }
                                            }
                                        }
                                        pan.ComboRegular = cb;                                       
                                        pan.Controls.Add(cb);
                                    }
                                }
                                OrderInsideRegPanel(pan);
                                break;

                            case "PosterMovie":
                                SplitContainer cont = new SplitContainer();
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        Label l = new Label();
                                        l.Text = n.InnerText;
                                        l.ForeColor = Color.CornflowerBlue;
                                        l.AutoSize = true;
                                        l.Font = new Font(l.Font, System.Drawing.FontStyle.Bold);
                                        cont.Panel1.Controls.Add(l);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        TextBoxEx t = new TextBoxEx();
                                        t.ReadOnly = true;
                                        t.BorderStyle = BorderStyle.None;
                                        t.TabStop = false;
                                        t.Text = n.InnerText;

                                        cont.Panel1.Controls.Add(t);
                                    }
                                    else if (n.Name == "checkBox")
                                    {
                                        CheckBox ch = new CheckBox();
                                        foreach (XmlNode n2 in n.ChildNodes)
                                        {
                                            if (n2.Name == "ckLabel")
                                            {
                                                ch.Text = n2.InnerText;
                                            }
                                            else if (n2.Name == "checked")
                                            {
                                                ch.Checked = Convert.ToBoolean(n2.InnerText);
                                            }

                                        }
                                        // The ticked state follows whether a value was stored, not
                                        // the template's checked element, and the bottom half is
                                        // enabled to match.
                                        if (existent)
                                        {
                                            ch.Checked = true;
                                            cont.Panel2.Enabled = true;

                                        }
                                        else
                                        {
                                            ch.Checked = false;
                                            cont.Panel2.Enabled = false;
                                        }
                                        pan.CheckBox = ch;
                                        ch.Click += new EventHandler(check_Click);
                                        cont.Panel1.Controls.Add(ch);
                                    }
                                }
                                cont.Orientation = Orientation.Horizontal;
                                pan.Controls.Add(cont);
                                cont.Dock = DockStyle.Fill;
                                int spitHeight = OrderInsidePosterPanel(cont.Panel1);

                                SetupChooseFile(cont.Panel2, "Poster Movie Source", pan);
                                if (existent)
                                {
                                    // Stored poster values are either "@n" or typed text. Text
                                    // not starting with @, or containing any of these fragments, is
                                    // treated as a URL; everything else is taken as an attachment
                                    // reference. Setting SelectedIndex raises
                                    // cb_SelectedIndexChanged, which shows and hides the matching
                                    // controls.
                                    if (ListOfVals[location].StartsWith("@") && !(ListOfVals[location].Contains("www") || ListOfVals[location].Contains("http") || ListOfVals[location].Contains("ww2") || ListOfVals[location].Contains(".com") || ListOfVals[location].Contains(".edu") || ListOfVals[location].Contains(".net")))
                                    {
                                        pan.ComboSrcChoice.SelectedIndex = 1;
                                    }
                                    else
                                    {
                                        pan.ComboSrcChoice.SelectedIndex = 2;
                                    }

                                    if (pan.ComboSrcChoice.SelectedIndex == 1)
                                    {
                                        // The @ is removed in ListOfVals itself, so RegText below
                                        // gets the bare number: @3 gives 3 and list index 2.
                                        ListOfVals[location] = ListOfVals[location].Replace("@", "");
                                        int val = Convert.ToInt32(ListOfVals[location]);
                                        pan.ComboAttachChoice.SelectedIndex = val-1;
                                        pan.ComboAttachChoice.Location = new Point(pan.Label1.Location.X + pan.Label1.Width, pan.Label1.Location.Y);
                                        pan.ComboAttachChoice.Visible = true;
                                    }

                                    // In the URL case the path box gets the stored text unchanged.
                                    pan.RegText.Text = ListOfVals[location];

                                }
                                cont.SplitterDistance = 55;
                                pan.Height = spitHeight + 60;
                                break;

                            case "ChooseFile":
                                // Built inline instead of through SetupChooseFile. The controls
                                // match, but no TextChanged handler is attached to the path box or
                                // attachment list, and Label1 is not assigned.
                                SplitContainer cont2 = new SplitContainer();

                                cont2.Orientation = Orientation.Horizontal;

                                Label lSource = new Label();
                                lSource.Text = "Source";
                                lSource.ForeColor = Color.CornflowerBlue;
                                lSource.AutoSize = true;
                                lSource.Font = new Font(lSource.Font, System.Drawing.FontStyle.Bold);
                                cont2.Panel1.Controls.Add(lSource);
                                cont2.Dock = System.Windows.Forms.DockStyle.Fill;

                                ComboBox cbSource = new ComboBox();
                                cbSource.Items.Add("Upload a File");
                                cbSource.Items.Add("Reference an Attachment");
                                cbSource.Items.Add("Enter a URL");
                                // Index 0 is set before the handler is attached, as in
                                // SetupChooseFile, so only the later assignments below run
                                // cb_SelectedIndexChanged.
                                cbSource.SelectedIndex = 0;
                                cbSource.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);

                                cont2.Panel1.Controls.Add(cbSource);

                                pan.ComboSrcChoice = cbSource;
                                Label l2 = new Label();
                                l2.Text = "Choose a File";
                                l2.ForeColor = Color.CornflowerBlue;
                                l2.AutoSize = true;
                                l2.Font = new Font(l2.Font, System.Drawing.FontStyle.Bold);
                                cont2.Panel2.Controls.Add(l2);

                                TextBoxEx tSource = new TextBoxEx();

                                Button bBrowse = new Button();
                                bBrowse.Text = "Browse...";
                                bBrowse.Click += new EventHandler(ChooseFile);
                                cont2.Panel2.Controls.Add(tSource);
                                cont2.Panel2.Controls.Add(bBrowse);

                                ComboBox cb2 = new ComboBox();
                                // Added after the label, path box and button, which keeps the
                                // label first and the path box before Browse as
                                // OrderInsideSourcePanel needs.
                                cont2.Panel2.Controls.Add(cb2);

                                foreach (Attachment a in this.AttachSet)
                                {
                                    cb2.Items.Add(a.Name);
                                }
                                

                                pan.Controls.Add(cont2);
                                pan.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
                                OrderInsideSourcePanel(cont2);
                                // filePath and FromURL come from GetAttributes. A non-URL
                                // remainder must be "@n" once its quotes are stripped, and n - 1
                                // picks the attachment; a named panel takes its "@n" from its
                                // value instead. Setting cbSource raises
                                // cb_SelectedIndexChanged, which hides the other inputs. An empty
                                // or non-numeric remainder, or a number outside the list, throws
                                // and is caught below.
                                if (existent)
                                {
                                    filePath = ListOfVals[location];
                                }
                                if (!FromURL)
                                {
                                   
                                    cbSource.SelectedIndex = 1;
                                    filePath = filePath.Replace("@", "");
                                    int val = Convert.ToInt32(filePath);
                                    
                                    cb2.SelectedIndex = val-1;
                                    
                                    cb2.Location = new Point(l2.Location.X+ l2.Width, l2.Location.Y);
                                    cb2.Visible = true;

                                }
                                else
                                {
                                    cbSource.SelectedIndex = 2;
                                    tSource.Text = filePath;
                                }
                                pan.RegText = tSource;
                                // Takes the 80-pixel height that OrderInsideSourcePanel gave the
                                // container.
                                pan.Height = cont2.Height;
                                pan.ComboAttachChoice = cb2;
                               
                                cont2.IsSplitterFixed = true;
                                cont2.Panel1.BorderStyle = BorderStyle.FixedSingle;
                                break;

                            case "RegularText":
                                //use XmlElement + regular textbox
                                TextBoxEx t1 = new TextBoxEx();
                                Label l1 = new Label();
                                TextBoxEx t2 = new TextBoxEx();
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        l1.Text = n.InnerText;
                                        l1.ForeColor = Color.CornflowerBlue;
                                        l1.AutoSize = true;
                                        l1.Font = new Font(l1.Font, System.Drawing.FontStyle.Bold);
                                        l1.Location = new Point(3, 3);
                                        pan.Controls.Add(l1);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        t1.ReadOnly = true;
                                        t1.BorderStyle = BorderStyle.None;
                                        t1.TabStop = false;
                                        t1.Text = n.InnerText;

                                        pan.Controls.Add(t1);
                                        t1.Width = pan.Width - 20;

                                        t1.ScrollBars = ScrollBars.None;
                                        t1.Height = t1.LineCount * 15;
                                        t1.Location = new Point(3, l1.Location.Y + l1.Height + 5);
                                    }
                                }
                                if (existent)
                                {
                                    // Undoes the \' escaping that OkayButton_Click applies.
                                    t2.Text = ListOfVals[location].Replace("\\'", "'"); ;
                                }

                                t2.BorderStyle = BorderStyle.Fixed3D;
                                t2.ScrollBars = ScrollBars.None;
                                pan.Controls.Add(t2);
                                t2.Width = 200;
                                // The entry box always sits right under the note, placed by the
                                // note's line count even when the note is empty.
                                t2.Location = new Point(3, t1.Location.Y + (t1.LineCount * 15));
                                pan.Height = t2.Location.Y + t2.Height + 5;
                                t2.IDtype = "src";
                                if (pan.NeedForSubmit)
                                {
                                    t2.TextChanged += new EventHandler(soureInputTextChanged);
                                }
                                // The unnamed remainder, filePath, goes into this box when the
                                // template has no ChooseFile panel and this panel is needed and
                                // unquoted, or when the panel is marked MainSource. It replaces
                                // any stored value set above.
                                if ((SrcIncluded(xmlSheet) == false && pan.NeedForSubmit == true && pan.InQuotes == false) || pan.MainSource == true)
                                {
                                    t2.Text = filePath;
                                }
                                pan.RegText = t2;

                                break;

                            case "Dimensions":
                                Label lDim = new Label();
                                TextBoxEx tDim = new TextBoxEx();
                                TextBoxEx txtHeight = new TextBoxEx();
                                TextBoxEx txtWidth = new TextBoxEx();
                                TextBoxEx tDim2 = new TextBoxEx();

                                pan.Controls.Add(lDim);
                                pan.Controls.Add(tDim);
                                pan.Controls.Add(tDim2);
                                pan.Controls.Add(txtWidth);
                                pan.Controls.Add(txtHeight);

                                txtWidth.BorderStyle = BorderStyle.Fixed3D;
                                txtWidth.ScrollBars = ScrollBars.None;
                                txtWidth.Width = 50;

                                txtHeight.BorderStyle = BorderStyle.Fixed3D;
                                txtHeight.ScrollBars = ScrollBars.None;
                                txtHeight.Width = 50;

                                lDim.AutoSize = true;
                                lDim.ForeColor = Color.CornflowerBlue;
                                lDim.Font = new Font(lDim.Font, System.Drawing.FontStyle.Bold);
                                tDim.BorderStyle = BorderStyle.None;
                                tDim.ScrollBars = ScrollBars.None;
                                tDim.Width = 25;
                                tDim.ReadOnly = true;
                                tDim.TabStop = false;
                                tDim2.BorderStyle = BorderStyle.None;
                                tDim2.ScrollBars = ScrollBars.None;
                                tDim2.ReadOnly = true;
                                tDim2.TabStop = false;

                                lDim.Text = "Dimensions:";
                                tDim.Text = "px x";
                                tDim2.Text = "px";

                                lDim.Location = new Point(3, 5);
                                txtWidth.Location = new Point(lDim.Location.X + lDim.Width + 3, 3);
                                tDim.Location = new Point(txtWidth.Location.X + txtWidth.Width, 5);
                                txtHeight.Location = new Point(tDim.Location.X + tDim.Width, 3);
                                tDim2.Location = new Point(txtHeight.Location.X + txtHeight.Width, 5);

                                pan.Height = lDim.Location.Y + lDim.Height + 5;

                                // Dims stays null when no size was stored, and a null Text leaves
                                // both boxes empty.
                                txtWidth.Text = Dims[0];
                                txtHeight.Text = Dims[1];
                                txtWidth.TabStop = true;
                                txtHeight.TabStop = true;
                                pan.WidthDim = txtWidth;
                                pan.HeightDim = txtHeight;
                                break;


                            case "LargeTextEntry":
                                TextBoxEx tRt = new TextBoxEx();
                                Label lLB = new Label();
                                TextBoxEx tLarge = new TextBoxEx();

                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        lLB.Text = n.InnerText;
                                        lLB.ForeColor = Color.CornflowerBlue;
                                        lLB.AutoSize = true;
                                        lLB.Font = new Font(lLB.Font, System.Drawing.FontStyle.Bold);
                                        lLB.Location = new Point(3, 3);
                                        pan.Controls.Add(lLB);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        tRt.ReadOnly = true;
                                        tRt.BorderStyle = BorderStyle.None;
                                        tRt.TabStop = false;
                                        tRt.Text = n.InnerText;

                                        pan.Controls.Add(tRt);
                                        tRt.Width = pan.Width - 10;
                                        tRt.Height = tRt.LineCount * 15;
                                        tRt.ScrollBars = ScrollBars.None;
                                        tRt.Location = new Point(3, lLB.Location.Y + lLB.Height + 5);
                                    }
                                }
                                tLarge.BorderStyle = BorderStyle.Fixed3D;
                                tLarge.ScrollBars = ScrollBars.Vertical;
                                tLarge.IDtype = "UnsupportMSG";
                                pan.Controls.Add(tLarge);
                                tLarge.Width = pan.Width - 20;
                                tLarge.Height = 150;
                                tLarge.Location = new Point(3, tRt.Location.Y + ((tRt.LineCount + 1) * 15));

                                if (existent)
                                {
                                    tLarge.Text = ListOfVals[location].Replace("\\'", "'"); ;
                                }

                                pan.Height = tLarge.Location.Y + tLarge.Height + 20;

                                pan.RegText = tLarge;
                                break;

                            case "ColorPicker":

                                TextBoxEx tColorRt = new TextBoxEx();
                                Label labColor = new Label();
                                TextBoxEx tColor = new TextBoxEx();
                                foreach (XmlNode n in node.ChildNodes)
                                {
                                    if (n.Name == "lb")
                                    {
                                        labColor.Text = n.InnerText;
                                        labColor.ForeColor = Color.CornflowerBlue;
                                        labColor.AutoSize = true;
                                        labColor.Font = new Font(labColor.Font, System.Drawing.FontStyle.Bold);
                                        labColor.Location = new Point(3, 3);
                                        pan.Controls.Add(labColor);
                                    }
                                    else if (n.Name == "rt")
                                    {
                                        tColorRt.ReadOnly = true;
                                        tColorRt.BorderStyle = BorderStyle.None;
                                        tColorRt.TabStop = false;
                                        tColorRt.Text = n.InnerText;

                                        pan.Controls.Add(tColorRt);
                                        tColorRt.Width = pan.Width - 20;

                                        tColorRt.ScrollBars = ScrollBars.None;
                                        tColorRt.Height = tColorRt.LineCount * 15;
                                        tColorRt.Location = new Point(3, labColor.Location.Y + labColor.Height + 5);
                                    }
                                }

                                PictureBox pb = new PictureBox();
                                pan.Controls.Add(pb);
                                pb.Size = new System.Drawing.Size(20, 20);
                                pb.Click += new EventHandler(picBox_Click);

                                pb.Location = new System.Drawing.Point(3, tColorRt.Location.Y + tColorRt.Height + 5);
                                pb.BorderStyle = BorderStyle.FixedSingle;
                                pb.BackColor = System.Drawing.Color.Transparent;
                                pb.BackColorChanged += new EventHandler(picBox_BackColorChanged);

                                tColor.BorderStyle = BorderStyle.Fixed3D;
                                tColor.ScrollBars = ScrollBars.None;
                                tColor.IDtype = "Color";
                                tColor.ReadOnly = false;
                                tColor.KeyPress += new KeyPressEventHandler(input2_KeyPress);
                                tColor.KeyDown += new KeyEventHandler(input2_KeyDown);
                                tColor.LostFocus += new EventHandler(input2_LostFocus);
                                tColor.KeyUp += new KeyEventHandler(input2_KeyUp);

                                pan.Controls.Add(tColor);
                                tColor.Width = 200;
                                tColor.Location = new Point(pb.Location.X + pb.Width + 10, pb.Location.Y);
                                pan.Height = tColor.Location.Y + tColor.Height + 5;

                                cp.PicBox = pb;
                                cp.DefaultCol = System.Drawing.Color.Transparent;
                                cp.Visible = false;
                                cp.Location = pb.Location;

                                splitContainer1.Panel1.Controls.Add(cp);
                                // Painting the swatch raises picBox_BackColorChanged whenever the
                                // colour differs from Transparent. That handler rewrites tColor
                                // from the colour's Name, so the stored text, such as #ff0000,
                                // lasts only until then.
                                if (existent)
                                {
                                    tColor.Text = ListOfVals[location];
                                    Color col = cp.HexStringToColor(tColor.Text);
                                    if (pb != null)
                                    {
                                        pb.BackColor=col;
                                        
                                    }
                                }
                                pan.RegText = tColor;
                               
                                break;
                        }
                        // The PanelInfo is hidden and added after the layout, so it takes no part
                        // in the height computed above.
                        panInfo.Visible = false;
                        pan.Controls.Add(panInfo);
                        pList.Add(pan);
                    }

                    else if (node.Name == "CaldelinWidgetInfo")
                    {
                        foreach (XmlNode n in node.ChildNodes)
                        {
                            if (n.Name == "caldelin_displayname")
                            {
                                caldelin_displayname = n.InnerText;
                            }
                            else if (n.Name == "caldelin_rs")
                            {
                                caldelin_rs = n.InnerText;
                            }
                            else if (n.Name == "caldelin_tokentype")
                            {
                                caldelin_tokentype = n.InnerText;
                            }
                            else if (n.Name == "imagePath")
                            {
                                imgPath = Application.StartupPath + @"\Widget\Images\" + n.InnerText;
                            }
                        }
                    }

                }
            }
            catch 
            {
                // Reached for any failure in the panel branches, including the number conversions
                // for stored attachment references.
                MessageBox.Show(this, "Sorry Instant Publisher ran into an error when reading the widget information. Please find a different way to edit the widget", "Widget Error");
                this.DialogResult = DialogResult.Cancel;
                this.needClose = true;
            }
        }


        /// <summary>
        /// Must run after PopulateList and before readXMLEdit. It fills Values, ListOfVars,
        /// ListOfVals, Dims, filePath and FromURL from the stored text.
        /// </summary>
        public void GetAttributes(String Inside)//first get full RS, get directory of actual file path and dimension if any
        {

            // The leading space lets the first name match the search for " " + name, just like the
            // others.
            caldelin_rs = " " + Inside;

            foreach (String s in this.VarList)
            {// go through list of variables, find a match, either this is the first or last value

                List<int> posSpace = new List<int>();
                // Each name is cut from its last occurrence up to the nearest later start of any
                // template name, or to the end. With names autoplay= and loop= and the text @2
                // autoplay='true' loop='false', the first pass cuts " autoplay='true'" (index 3,
                // length 16) and leaves " @2 loop='false'". The loop= pass then cuts the rest and
                // leaves " @2".
                if (caldelin_rs.Contains(" " + s))
                {
                    int start = caldelin_rs.LastIndexOf(" " + s); //location
                    foreach (String s2 in this.VarList)
                    {
                        // IndexOf gives -1 for names already cut out, and the i > start test
                        // discards those.
                        posSpace.Add(caldelin_rs.IndexOf(" " + s2));
                    }
                    int nextStart = int.MaxValue;
                    foreach (int i in posSpace)
                    {
                        if (i > start && i < nextStart)
                        {
                            nextStart = i;
                        }
                    }
                    // No later name follows, so the segment runs to the end of the text.
                    if (nextStart == int.MaxValue)
                    {

                        this.Values.Add(caldelin_rs.Substring(start));//from location to end, starting value only
                        caldelin_rs = caldelin_rs.Remove(start);//(start,end-start)
                        
                    }
                    else
                    {
                        this.Values.Add(caldelin_rs.Substring(start, nextStart - start));//nextStart - start

                        caldelin_rs = caldelin_rs.Remove(start, nextStart - start);// (start, end-start)
                    }

                }


            }
            // Strips a trailing WxH size token into Dims before the remainder is read as a source.
            caldelin_rs = DimExists(caldelin_rs);

            caldelin_rs = caldelin_rs.TrimStart();//whitespace remove

            //check if URL
            if (caldelin_rs.StartsWith("url "))
            {
                // Drops the four prefix characters, so url movie.mov leaves movie.mov as filePath.
                caldelin_rs = caldelin_rs.Remove(0, 4);  //url + file, 
                this.filePath = caldelin_rs;
                FromURL = true;
            }
            else 
            {
                // Otherwise the remainder is a quoted path or an @n reference: @2 stays @2 and
                // 'clip.mov' loses its quotes.
                FromURL = false; 
                //get only the file path from RS, remove single quotes
                this.filePath = caldelin_rs;

                this.filePath = this.filePath.Trim();
                char[] c = { '\'' };
                this.filePath = this.filePath.TrimStart(c);
                this.filePath = this.filePath.TrimEnd(c);
                Console.Out.WriteLine("Does not start with URL");          
            }             



            foreach (String s in Values)
            {//go through the values list, get the var stored in ListOfVars, get the value(split by above) and put into ListOfVals for retrieval
                // Each segment has the form " name='value'". Splitting on =' gives the name and
                // the value plus its closing quote, and the last character is then dropped.
                // Example: " autoplay='true'" gives "autoplay" and "true". A segment without ='
                // holds a value written without quotes, e.g. " text=abc" or " file=@3", which is
                // split at its = and kept as it stands.
                String[] delim = { "='" };
                String[] leftOvers;
                leftOvers = s.Split(delim, StringSplitOptions.None);
                if (leftOvers.Length == 1)
                {
                    leftOvers = s.Split(new char[] { '=' }, 2);
                    ListOfVars.Add(leftOvers[0].Trim());
                    ListOfVals.Add(leftOvers[1].Trim());
                    continue;
                }
                ListOfVars.Add(leftOvers[0].Trim());
                String leftOver = leftOvers[1].Trim();
                ListOfVals.Add(leftOver.Remove(leftOver.Length - 1));

            }
        }

        /// <summary>
        /// Returns the text trimmed, with a trailing WxH token removed and its two numbers saved in
        /// Dims. The last space-separated token is used only when the text contains a space, ends
        /// in a digit, splits on x into exactly two parts, and both parts parse as doubles;
        /// otherwise the trimmed text comes back whole. 'clip.mov' 320x240 stores 320 and 240 and
        /// returns 'clip.mov', while a text that is only 320x240 has no space and is kept.
        /// </summary>
        public String DimExists(String pathAndDim)
        {
            String rightMost = "";


            int lastSpace = 0;

            pathAndDim = pathAndDim.Trim();
            if (pathAndDim.Contains(" "))//must Have width and height
            {
                if (pathAndDim.EndsWith("0") || pathAndDim.EndsWith("1") || pathAndDim.EndsWith("2") || pathAndDim.EndsWith("3") || pathAndDim.EndsWith("4") || pathAndDim.EndsWith("5") || pathAndDim.EndsWith("6") || pathAndDim.EndsWith("7") || pathAndDim.EndsWith("8") || pathAndDim.EndsWith("9"))
                {

                    // lastSpace holds the index of the last space. Every failed check below returns
                    // early, so reaching the end with it non-zero means the token was accepted.
                    // After the Trim above, the last space can't be at index 0.
                    lastSpace = pathAndDim.LastIndexOf(" ");
                    rightMost = pathAndDim.Substring(lastSpace);
                    String[] delim = { "x" };
                    String[] twoParts = rightMost.Split(delim, StringSplitOptions.None);
                    if (twoParts.Length == 2)
                    {
                        twoParts[1] = twoParts[1].Trim();
                        twoParts[0] = twoParts[0].Trim();
                        double t;
                        // Both parts must parse. The parsed number is discarded and the original
                        // strings are stored.
                        if (double.TryParse(twoParts[0], out t) && double.TryParse(twoParts[1], out t))
                        {
                            Dims[0] = twoParts[0];
                            Dims[1] = twoParts[1];
                        }
                        else
                        {
                            return pathAndDim;
                        }
                    }
                    else
                    {
                        return pathAndDim;
                    }
                }
            }
            if (lastSpace != 0)
            {
                // Cuts at the last space itself, so the returned text has no trailing space.
                return pathAndDim.Remove(lastSpace);
            }
            return pathAndDim;
        }

        /// <summary>
        /// Loads the template with .xml added and collects every non-empty TracRS, in template
        /// order, into VarList for GetAttributes. A name listed twice is added twice.
        /// </summary>
        public void PopulateList(String xmlPath)
        {
            String path = xmlPath + ".xml";

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // There is no try block here, so a missing or malformed template throws out of the
            // constructor.
            doc.Load(path);

            XmlNode root = doc.FirstChild;
            XmlNodeList list = root.ChildNodes;

            foreach (XmlNode node in list)
            {
                if (node.Name == "Panel")
                {

                    foreach (XmlNode nsub in node.FirstChild.ChildNodes)
                    {
                        if (nsub.Name == "TracRS" && nsub.InnerText != "")
                        {
                            this.VarList.Add(nsub.InnerText);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
