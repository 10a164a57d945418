namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSectionCapacity {
    
    private float nField;
    
    private bool nFieldSpecified;
    
    private float myField;
    
    private bool myFieldSpecified;
    
    private float mzField;
    
    private bool mzFieldSpecified;
    
    private float vyField;
    
    private bool vyFieldSpecified;
    
    private float vzField;
    
    private bool vzFieldSpecified;
    
    private float tField;
    
    private bool tFieldSpecified;
    
    private string typeField;
    
    /// <remarks/>
    public float N {
        get {
            return this.nField;
        }
        set {
            this.nField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool NSpecified {
        get {
            return this.nFieldSpecified;
        }
        set {
            this.nFieldSpecified = value;
        }
    }
    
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
    public float Vy {
        get {
            return this.vyField;
        }
        set {
            this.vyField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool VySpecified {
        get {
            return this.vyFieldSpecified;
        }
        set {
            this.vyFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float Vz {
        get {
            return this.vzField;
        }
        set {
            this.vzField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool VzSpecified {
        get {
            return this.vzFieldSpecified;
        }
        set {
            this.vzFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float T {
        get {
            return this.tField;
        }
        set {
            this.tField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool TSpecified {
        get {
            return this.tFieldSpecified;
        }
        set {
            this.tFieldSpecified = value;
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
}
