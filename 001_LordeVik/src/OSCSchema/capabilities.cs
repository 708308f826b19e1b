namespace OSCSchema {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd")]
    [XmlRootAttribute(Namespace="http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd", IsNullable=false)]
    public class capabilities {
        
        private bool getFriendsField;
        
        private bool cacheFriendsField;
        
        private bool followPersonField;
        
        private bool doNotFollowPersonField;
        
        private bool getActivitiesField;
        
        private bool cacheActivitiesField;
        
        private bool dynamicActivitiesLookupField;
        
        private bool dynamicActivitiesLookupFieldSpecified;
        
        private bool displayUrlField;
        
        private bool useLogonWebAuthField;
        
        private bool hideHyperlinksField;
        
        private bool hideHyperlinksFieldSpecified;
        
        private bool supportsAutoConfigureField;
        
        private bool supportsAutoConfigureFieldSpecified;
        
        private uint contactSyncRestartIntervalField;
        
        private bool contactSyncRestartIntervalFieldSpecified;
        
        private bool dynamicActivitiesLookupExField;
        
        private bool dynamicActivitiesLookupExFieldSpecified;
        
        private bool dynamicContactsLookupField;
        
        private bool dynamicContactsLookupFieldSpecified;
        
        private bool useLogonCachedField;
        
        private bool useLogonCachedFieldSpecified;
        
        private bool hideRememberMyPasswordField;
        
        private bool hideRememberMyPasswordFieldSpecified;
        
        private string createAccountUrlField;
        
        private string forgotPasswordUrlField;
        
        private bool showOnDemandActivitiesWhenMinimizedField;
        
        private bool showOnDemandActivitiesWhenMinimizedFieldSpecified;
        
        private bool showOnDemandContactsWhenMinimizedField;
        
        private bool showOnDemandContactsWhenMinimizedFieldSpecified;
        
        private string hashFunctionField;
        
        /// <remarks/>
        public bool getFriends {
            get {
                return this.getFriendsField;
            }
            set {
                this.getFriendsField = value;
            }
        }
        
        /// <remarks/>
        public bool cacheFriends {
            get {
                return this.cacheFriendsField;
            }
            set {
                this.cacheFriendsField = value;
            }
        }
        
        /// <remarks/>
        public bool followPerson {
            get {
                return this.followPersonField;
            }
            set {
                this.followPersonField = value;
            }
        }
        
        /// <remarks/>
        public bool doNotFollowPerson {
            get {
                return this.doNotFollowPersonField;
            }
            set {
                this.doNotFollowPersonField = value;
            }
        }
        
        /// <remarks/>
        public bool getActivities {
            get {
                return this.getActivitiesField;
            }
            set {
                this.getActivitiesField = value;
            }
        }
        
        /// <remarks/>
        public bool cacheActivities {
            get {
                return this.cacheActivitiesField;
            }
            set {
                this.cacheActivitiesField = value;
            }
        }
        
        /// <remarks/>
        public bool dynamicActivitiesLookup {
            get {
                return this.dynamicActivitiesLookupField;
            }
            set {
                this.dynamicActivitiesLookupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dynamicActivitiesLookupSpecified {
            get {
                return this.dynamicActivitiesLookupFieldSpecified;
            }
            set {
                this.dynamicActivitiesLookupFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool displayUrl {
            get {
                return this.displayUrlField;
            }
            set {
                this.displayUrlField = value;
            }
        }
        
        /// <remarks/>
        public bool useLogonWebAuth {
            get {
                return this.useLogonWebAuthField;
            }
            set {
                this.useLogonWebAuthField = value;
            }
        }
        
        /// <remarks/>
        public bool hideHyperlinks {
            get {
                return this.hideHyperlinksField;
            }
            set {
                this.hideHyperlinksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hideHyperlinksSpecified {
            get {
                return this.hideHyperlinksFieldSpecified;
            }
            set {
                this.hideHyperlinksFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool supportsAutoConfigure {
            get {
                return this.supportsAutoConfigureField;
            }
            set {
                this.supportsAutoConfigureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool supportsAutoConfigureSpecified {
            get {
                return this.supportsAutoConfigureFieldSpecified;
            }
            set {
                this.supportsAutoConfigureFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public uint contactSyncRestartInterval {
            get {
                return this.contactSyncRestartIntervalField;
            }
            set {
                this.contactSyncRestartIntervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool contactSyncRestartIntervalSpecified {
            get {
                return this.contactSyncRestartIntervalFieldSpecified;
            }
            set {
                this.contactSyncRestartIntervalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool dynamicActivitiesLookupEx {
            get {
                return this.dynamicActivitiesLookupExField;
            }
            set {
                this.dynamicActivitiesLookupExField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dynamicActivitiesLookupExSpecified {
            get {
                return this.dynamicActivitiesLookupExFieldSpecified;
            }
            set {
                this.dynamicActivitiesLookupExFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool dynamicContactsLookup {
            get {
                return this.dynamicContactsLookupField;
            }
            set {
                this.dynamicContactsLookupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dynamicContactsLookupSpecified {
            get {
                return this.dynamicContactsLookupFieldSpecified;
            }
            set {
                this.dynamicContactsLookupFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool useLogonCached {
            get {
                return this.useLogonCachedField;
            }
            set {
                this.useLogonCachedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool useLogonCachedSpecified {
            get {
                return this.useLogonCachedFieldSpecified;
            }
            set {
                this.useLogonCachedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool hideRememberMyPassword {
            get {
                return this.hideRememberMyPasswordField;
            }
            set {
                this.hideRememberMyPasswordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hideRememberMyPasswordSpecified {
            get {
                return this.hideRememberMyPasswordFieldSpecified;
            }
            set {
                this.hideRememberMyPasswordFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string createAccountUrl {
            get {
                return this.createAccountUrlField;
            }
            set {
                this.createAccountUrlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string forgotPasswordUrl {
            get {
                return this.forgotPasswordUrlField;
            }
            set {
                this.forgotPasswordUrlField = value;
            }
        }
        
        /// <remarks/>
        public bool showOnDemandActivitiesWhenMinimized {
            get {
                return this.showOnDemandActivitiesWhenMinimizedField;
            }
            set {
                this.showOnDemandActivitiesWhenMinimizedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showOnDemandActivitiesWhenMinimizedSpecified {
            get {
                return this.showOnDemandActivitiesWhenMinimizedFieldSpecified;
            }
            set {
                this.showOnDemandActivitiesWhenMinimizedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool showOnDemandContactsWhenMinimized {
            get {
                return this.showOnDemandContactsWhenMinimizedField;
            }
            set {
                this.showOnDemandContactsWhenMinimizedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool showOnDemandContactsWhenMinimizedSpecified {
            get {
                return this.showOnDemandContactsWhenMinimizedFieldSpecified;
            }
            set {
                this.showOnDemandContactsWhenMinimizedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string hashFunction {
            get {
                return this.hashFunctionField;
            }
            set {
                this.hashFunctionField = value;
            }
        }
    }
}
