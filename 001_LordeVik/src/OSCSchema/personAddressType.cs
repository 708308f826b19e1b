namespace OSCSchema {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd")]
    public class personAddressType {
        
        private int indexField;
        
        private string[] hashedAddressField;
        
        /// <remarks/>
        public int index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("hashedAddress")]
        public string[] hashedAddress {
            get {
                return this.hashedAddressField;
            }
            set {
                this.hashedAddressField = value;
            }
        }
    }
}
