namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseSpanSlenderness {
    
    private float ybendingField;
    
    private float zbendingField;
    
    private float lateralField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("y-bending")]
    public float ybending {
        get {
            return this.ybendingField;
        }
        set {
            this.ybendingField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("z-bending")]
    public float zbending {
        get {
            return this.zbendingField;
        }
        set {
            this.zbendingField = value;
        }
    }
    
    /// <remarks/>
    public float lateral {
        get {
            return this.lateralField;
        }
        set {
            this.lateralField = value;
        }
    }
}
}
