namespace VerificationModule.Output {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSectionLoad_caseReport {
        
        private string safField;
        
        private string crackField;
        
        private string shearField;
        
        /// <remarks/>
        public string saf {
            get {
                return this.safField;
            }
            set {
                this.safField = value;
            }
        }
        
        /// <remarks/>
        public string crack {
            get {
                return this.crackField;
            }
            set {
                this.crackField = value;
            }
        }
        
        /// <remarks/>
        public string shear {
            get {
                return this.shearField;
            }
            set {
                this.shearField = value;
            }
        }
    }
}
