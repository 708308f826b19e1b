namespace OSCSchema {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd")]
    [XmlRootAttribute(Namespace="http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd", IsNullable=false)]
    public class hashedAddresses {
        
        private personAddressType[] personAddressesField;
        
        [System.Xml.Serialization.XmlElementAttribute("personAddresses")]
        public personAddressType[] personAddresses {
            get {
                return this.personAddressesField;
            }
            set {
                this.personAddressesField = value;
            }
        }
    }
}
