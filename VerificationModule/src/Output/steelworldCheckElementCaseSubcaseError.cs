namespace VerificationModule.Output {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class steelworldCheckElementCaseSubcaseError {
    
    private float numberField;
    
    private string descrField;
    
    /// <remarks/>
    public float number {
        get {
            return this.numberField;
        }
        set {
            this.numberField = value;
        }
    }
    
    /// <remarks/>
    public string descr {
        get {
            return this.descrField;
        }
        set {
            this.descrField = value;
        }
    }
}
}
