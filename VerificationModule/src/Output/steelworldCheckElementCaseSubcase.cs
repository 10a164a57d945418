namespace VerificationModule.Output {
using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcase {
    
    private steelworldCheckElementCaseSubcaseError errorField;
    
    private steelworldCheckElementCaseSubcaseSection[] sectionField;
    
    private steelworldCheckElementCaseSubcaseSpan spanField;
    
    private sbyte numberField;
    
    private bool numberFieldSpecified;
    
    /// <remarks/>
    public steelworldCheckElementCaseSubcaseError error {
        get {
            return this.errorField;
        }
        set {
            this.errorField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("section")]
    public steelworldCheckElementCaseSubcaseSection[] section {
        get {
            return this.sectionField;
        }
        set {
            this.sectionField = value;
        }
    }
    
    /// <remarks/>
    public steelworldCheckElementCaseSubcaseSpan span {
        get {
            return this.spanField;
        }
        set {
            this.spanField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public sbyte number {
        get {
            return this.numberField;
        }
        set {
            this.numberField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool numberSpecified {
        get {
            return this.numberFieldSpecified;
        }
        set {
            this.numberFieldSpecified = value;
        }
    }
}
}
