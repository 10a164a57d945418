namespace VerificationModule.Output {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverDomainSection_points {
        
        private caverDomainSection_pointsSection_point[] section_pointField;
        
        private string lenght_unitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("section_point", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public caverDomainSection_pointsSection_point[] section_point {
            get {
                return this.section_pointField;
            }
            set {
                this.section_pointField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverDomainSection_pointsSection_point {
        
        private string XField;
        
        private string YField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string X {
            get {
                return this.XField;
            }
            set {
                this.XField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Y {
            get {
                return this.YField;
            }
            set {
                this.YField = value;
            }
        }
    }
}
