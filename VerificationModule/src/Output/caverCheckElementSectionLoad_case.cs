namespace VerificationModule.Output {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSectionLoad_case {
        
        private object[] itemsField;
        
        private int numberField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("capacity", typeof(caverCheckElementSectionLoad_caseCapacity))]
        [System.Xml.Serialization.XmlElementAttribute("ratio_moment", typeof(caverCheckElementSectionLoad_caseRatio_moment))]
        [System.Xml.Serialization.XmlElementAttribute("ratio_shear", typeof(caverCheckElementSectionLoad_caseRatio_shear))]
        [System.Xml.Serialization.XmlElementAttribute("report", typeof(caverCheckElementSectionLoad_caseReport))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSectionLoad_caseCapacity {
        
        private float myField;
        
        private bool myFieldSpecified;
        
        private float mzField;
        
        private bool mzFieldSpecified;
        
        private float dir_2Field;
        
        private bool dir_2FieldSpecified;
        
        private float dir_3Field;
        
        private bool dir_3FieldSpecified;
        
        private float torsionField;
        
        private bool torsionFieldSpecified;
        
        private string checkField;
        
        private string section_typeField;
        
        private string check_typeField;
        
        private string typeField;
        
        /// <remarks/>
        public float My {
            get {
                return this.myField;
            }
            set {
                this.myField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MySpecified {
            get {
                return this.myFieldSpecified;
            }
            set {
                this.myFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float Mz {
            get {
                return this.mzField;
            }
            set {
                this.mzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MzSpecified {
            get {
                return this.mzFieldSpecified;
            }
            set {
                this.mzFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float dir_2 {
            get {
                return this.dir_2Field;
            }
            set {
                this.dir_2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dir_2Specified {
            get {
                return this.dir_2FieldSpecified;
            }
            set {
                this.dir_2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float dir_3 {
            get {
                return this.dir_3Field;
            }
            set {
                this.dir_3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dir_3Specified {
            get {
                return this.dir_3FieldSpecified;
            }
            set {
                this.dir_3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float torsion {
            get {
                return this.torsionField;
            }
            set {
                this.torsionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool torsionSpecified {
            get {
                return this.torsionFieldSpecified;
            }
            set {
                this.torsionFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string section_type {
            get {
                return this.section_typeField;
            }
            set {
                this.section_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string check_type {
            get {
                return this.check_typeField;
            }
            set {
                this.check_typeField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSectionLoad_caseRatio_moment {
        
        private float saf_concreteField;
        
        private bool saf_concreteFieldSpecified;
        
        private float saf_rebarField;
        
        private bool saf_rebarFieldSpecified;
        
        private float axialField;
        
        private bool axialFieldSpecified;
        
        private float bending2Field;
        
        private bool bending2FieldSpecified;
        
        private float shear3Field;
        
        private bool shear3FieldSpecified;
        
        private float safField;
        
        private bool safFieldSpecified;
        
        private float stirrups_area_dir_2_for_shear_and_torsionField;
        
        private float stirrups_area_dir_3_for_shear_and_torsionField;
        
        private float rebar_area_required_for_torsionField;
        
        private float crack_widthField;
        
        private bool crack_widthFieldSpecified;
        
        private string checkField;
        
        /// <remarks/>
        public float saf_concrete {
            get {
                return this.saf_concreteField;
            }
            set {
                this.saf_concreteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saf_concreteSpecified {
            get {
                return this.saf_concreteFieldSpecified;
            }
            set {
                this.saf_concreteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float saf_rebar {
            get {
                return this.saf_rebarField;
            }
            set {
                this.saf_rebarField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saf_rebarSpecified {
            get {
                return this.saf_rebarFieldSpecified;
            }
            set {
                this.saf_rebarFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float axial {
            get {
                return this.axialField;
            }
            set {
                this.axialField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool axialSpecified {
            get {
                return this.axialFieldSpecified;
            }
            set {
                this.axialFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float bending2 {
            get {
                return this.bending2Field;
            }
            set {
                this.bending2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bending2Specified {
            get {
                return this.bending2FieldSpecified;
            }
            set {
                this.bending2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float shear3 {
            get {
                return this.shear3Field;
            }
            set {
                this.shear3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shear3Specified {
            get {
                return this.shear3FieldSpecified;
            }
            set {
                this.shear3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float saf {
            get {
                return this.safField;
            }
            set {
                this.safField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool safSpecified {
            get {
                return this.safFieldSpecified;
            }
            set {
                this.safFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float stirrups_area_dir_2_for_shear_and_torsion {
            get {
                return this.stirrups_area_dir_2_for_shear_and_torsionField;
            }
            set {
                this.stirrups_area_dir_2_for_shear_and_torsionField = value;
            }
        }
        
        /// <remarks/>
        public float stirrups_area_dir_3_for_shear_and_torsion {
            get {
                return this.stirrups_area_dir_3_for_shear_and_torsionField;
            }
            set {
                this.stirrups_area_dir_3_for_shear_and_torsionField = value;
            }
        }
        
        /// <remarks/>
        public float rebar_area_required_for_torsion {
            get {
                return this.rebar_area_required_for_torsionField;
            }
            set {
                this.rebar_area_required_for_torsionField = value;
            }
        }
        
        /// <remarks/>
        public float crack_width {
            get {
                return this.crack_widthField;
            }
            set {
                this.crack_widthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool crack_widthSpecified {
            get {
                return this.crack_widthFieldSpecified;
            }
            set {
                this.crack_widthFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class caverCheckElementSectionLoad_caseRatio_shear {
        
        private float shear_dir_2Field;
        
        private float shear_dir_3Field;
        
        private float torsionField;
        
        private string checkField;
        
        private string section_typeField;
        
        private string check_typeField;
        
        /// <remarks/>
        public float shear_dir_2 {
            get {
                return this.shear_dir_2Field;
            }
            set {
                this.shear_dir_2Field = value;
            }
        }
        
        /// <remarks/>
        public float shear_dir_3 {
            get {
                return this.shear_dir_3Field;
            }
            set {
                this.shear_dir_3Field = value;
            }
        }
        
        /// <remarks/>
        public float torsion {
            get {
                return this.torsionField;
            }
            set {
                this.torsionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string section_type {
            get {
                return this.section_typeField;
            }
            set {
                this.section_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string check_type {
            get {
                return this.check_typeField;
            }
            set {
                this.check_typeField = value;
            }
        }
    }
}
