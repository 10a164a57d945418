namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSpan {
    
    private string reportField;
    
    private steelworldCheckElementCaseSubcaseSpanRatio[] ratioField;
    
    private steelworldCheckElementCaseSubcaseSpanSlenderness slendernessField;
    
    private float zstartField;
    
    private bool zstartFieldSpecified;
    
    private float zendField;
    
    private bool zendFieldSpecified;
    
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
    public steelworldCheckElementCaseSubcaseSpanRatio[] ratio {
        get {
            return this.ratioField;
        }
        set {
            this.ratioField = value;
        }
    }
    
    /// <remarks/>
    public steelworldCheckElementCaseSubcaseSpanSlenderness slenderness {
        get {
            return this.slendernessField;
        }
        set {
            this.slendernessField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float zstart {
        get {
            return this.zstartField;
        }
        set {
            this.zstartField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool zstartSpecified {
        get {
            return this.zstartFieldSpecified;
        }
        set {
            this.zstartFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public float zend {
        get {
            return this.zendField;
        }
        set {
            this.zendField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool zendSpecified {
        get {
            return this.zendFieldSpecified;
        }
        set {
            this.zendFieldSpecified = value;
        }
    }
}
}
