namespace VerificationModule.Output {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSection {
        
        private int numberField;
        
        private float positionField;
        
        private caverCheckElementSectionReinforcement reinforcementField;
        
        private caverCheckElementSectionLoad_case[] load_caseField;
        
        private string typeField;
        
        private string position1Field;
        
        /// <remarks/>
        public int number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        public float position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public caverCheckElementSectionReinforcement reinforcement {
            get {
                return this.reinforcementField;
            }
            set {
                this.reinforcementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("load_case")]
        public caverCheckElementSectionLoad_case[] load_case {
            get {
                return this.load_caseField;
            }
            set {
                this.load_caseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("position")]
        public string position1 {
            get {
                return this.position1Field;
            }
            set {
                this.position1Field = value;
            }
        }
    }
}
