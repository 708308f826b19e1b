/*
 * Packages a Label for drag-and-drop or clipboard transfer, exposing bracketed text of its full
 * name and the object itself.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

using Caldelin.Types;
using Label = Caldelin.Types.Label;

namespace Caldelin.UI.Edit
{
	/// <summary>
	/// Summary description for LabelDataObject.
	/// </summary>
	[Serializable]
	public class LabelDataObject : DataObject
	{
		Label label_;
	
		public LabelDataObject(Label l) 
			: base(" [[" +l.FullName+ "]] ")
		{
			this.label_ = l;
			// Registering under the custom format lets receivers detect it; GetData then returns
			// this instance.
			this.SetData("LabelDataObject", this);
		}

		public Label Label 
		{
			get { return label_; }
		}

		public override object GetData(string format)
		{
			if(format == "LabelDataObject") 
				return this;
			else
				return base.GetData(format);
		}
	}
}
