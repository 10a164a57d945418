namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSectionRatio {
    
    private float sumField;
    
    private bool sumFieldSpecified;
    
    private string internal_actionsField;
    
    private float ratioNField;
    
    private bool ratioNFieldSpecified;
    
    private float ratioMyField;
    
    private bool ratioMyFieldSpecified;
    
    private float ratioMzField;
    
    private bool ratioMzFieldSpecified;
    
    private float ratioTField;
    
    private bool ratioTFieldSpecified;
    
    private float ratioVyField;
    
    private bool ratioVyFieldSpecified;
    
    private float ratioVzField;
    
    private bool ratioVzFieldSpecified;
    
    private float rat56Field;
    
    private bool rat56FieldSpecified;
    
    private string vT_check_typeField;
    
    private float ratioVTField;
    
    private bool ratioVTFieldSpecified;
    
    private string nM_check_typeField;
    
    private float ratioNMField;
    
    private bool ratioNMFieldSpecified;
    
    private string check_typeField;
    
    private string record_typeField;

  /// <remarks/>
    public float sum {
        get {
            return this.sumField;
        }
        set {
            this.sumField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool sumSpecified {
        get {
            return this.sumFieldSpecified;
        }
        set {
            this.sumFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string internal_actions {
        get {
            return this.internal_actionsField;
        }
        set {
            this.internal_actionsField = value;
        }
    }
    
    /// <remarks/>
    public float ratioN {
        get {
            return this.ratioNField;
        }
        set {
            this.ratioNField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioNSpecified {
        get {
            return this.ratioNFieldSpecified;
        }
        set {
            this.ratioNFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float ratioMy {
        get {
            return this.ratioMyField;
        }
        set {
            this.ratioMyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioMySpecified {
        get {
            return this.ratioMyFieldSpecified;
        }
        set {
            this.ratioMyFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float ratioMz {
        get {
            return this.ratioMzField;
        }
        set {
            this.ratioMzField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioMzSpecified {
        get {
            return this.ratioMzFieldSpecified;
        }
        set {
            this.ratioMzFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float ratioT {
        get {
            return this.ratioTField;
        }
        set {
            this.ratioTField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioTSpecified {
        get {
            return this.ratioTFieldSpecified;
        }
        set {
            this.ratioTFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float ratioVy {
        get {
            return this.ratioVyField;
        }
        set {
            this.ratioVyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioVySpecified {
        get {
            return this.ratioVyFieldSpecified;
        }
        set {
            this.ratioVyFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float ratioVz {
        get {
            return this.ratioVzField;
        }
        set {
            this.ratioVzField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioVzSpecified {
        get {
            return this.ratioVzFieldSpecified;
        }
        set {
            this.ratioVzFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float rat56 {
        get {
            return this.rat56Field;
        }
        set {
            this.rat56Field = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool rat56Specified {
        get {
            return this.rat56FieldSpecified;
        }
        set {
            this.rat56FieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string VT_check_type {
        get {
            return this.vT_check_typeField;
        }
        set {
            this.vT_check_typeField = value;
        }
    }
    
    /// <remarks/>
    public float ratioVT {
        get {
            return this.ratioVTField;
        }
        set {
            this.ratioVTField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioVTSpecified {
        get {
            return this.ratioVTFieldSpecified;
        }
        set {
            this.ratioVTFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public string NM_check_type {
        get {
            return this.nM_check_typeField;
        }
        set {
            this.nM_check_typeField = value;
        }
    }
    
    /// <remarks/>
    public float ratioNM {
        get {
            return this.ratioNMField;
        }
        set {
            this.ratioNMField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ratioNMSpecified {
        get {
            return this.ratioNMFieldSpecified;
        }
        set {
            this.ratioNMFieldSpecified = value;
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
    public string record_type {
        get {
            return this.record_typeField;
        }
        set {
            this.record_typeField = value;
        }
    }
}
}
