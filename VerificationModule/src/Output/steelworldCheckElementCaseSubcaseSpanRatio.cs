namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSpanRatio {
    
    private float sumField;
    
    private string internal_actionsField;
    
    private float ratioNField;
    
    private float ratioMyField;
    
    private float ratioMzField;
    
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
    public float ratioMy {
        get {
            return this.ratioMyField;
        }
        set {
            this.ratioMyField = value;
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
