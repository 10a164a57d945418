namespace VerificationModule.Output {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverDomain {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("section_points", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainSection_points[] section_points {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("section_rebars", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainSection_rebars[] section_rebars {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("material", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainMaterial[] material {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("domain_points", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainDomain_points[] domain_points {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverDomainMaterial {
        
        private string fcField;
        
        private string fyField;
        
        private string gammacField;
        
        private string gammasField;
        
        private string lenght_unitField;
        
        private string force_unitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fc {
            get {
                return this.fcField;
            }
            set {
                this.fcField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fy {
            get {
                return this.fyField;
            }
            set {
                this.fyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string gammac {
            get {
                return this.gammacField;
            }
            set {
                this.gammacField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string gammas {
            get {
                return this.gammasField;
            }
            set {
                this.gammasField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lenght_unit {
            get {
                return this.lenght_unitField;
            }
            set {
                this.lenght_unitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string force_unit {
            get {
                return this.force_unitField;
            }
            set {
                this.force_unitField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverDomainDomain_points {
        
        private caverDomainDomain_pointsDomain_point[] domain_pointField;
        
        private string lenght_unitField;
        
        private string force_unitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("domain_point", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainDomain_pointsDomain_point[] domain_point {
            get {
                return this.domain_pointField;
            }
            set {
                this.domain_pointField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lenght_unit {
            get {
                return this.lenght_unitField;
            }
            set {
                this.lenght_unitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string force_unit {
            get {
                return this.force_unitField;
            }
            set {
                this.force_unitField = value;
            }
        }
    }
}
