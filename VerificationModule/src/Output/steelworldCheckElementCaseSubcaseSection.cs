namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSection {
    
    private string reportField;
    
    private steelworldCheckElementCaseSubcaseSectionRatio[] ratioField;
    
    private steelworldCheckElementCaseSubcaseSectionCapacity[] capacityField;
    
    private float zsezField;
    
    private bool zsezFieldSpecified;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string report {
        get {
            return this.reportField;
        }
        set {
            this.reportField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ratio")]
    public steelworldCheckElementCaseSubcaseSectionRatio[] ratio {
        get {
            return this.ratioField;
        }
        set {
            this.ratioField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("capacity")]
    public steelworldCheckElementCaseSubcaseSectionCapacity[] capacity {
        get {
            return this.capacityField;
        }
        set {
            this.capacityField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float zsez {
        get {
            return this.zsezField;
        }
        set {
            this.zsezField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool zsezSpecified {
        get {
            return this.zsezFieldSpecified;
        }
        set {
            this.zsezFieldSpecified = value;
        }
    }
}
}
