namespace ParatiePlusLocalization {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento, ad esempio ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FiltrationPropertyRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FiltrationPropertyRes() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.FiltrationPropertyRes", typeof(FiltrationPropertyRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AdvancedOptions {
            get {
                return ResourceManager.GetString("AdvancedOptions", resourceCulture);
            }
        }
        
        public static string ArrowAtGP {
            get {
                return ResourceManager.GetString("ArrowAtGP", resourceCulture);
            }
        }
        
        public static string DispTolerance {
            get {
                return ResourceManager.GetString("DispTolerance", resourceCulture);
            }
        }
        
        public static string DS {
            get {
                return ResourceManager.GetString("DS", resourceCulture);
            }
        }
        
        public static string ExtendedOutput {
            get {
                return ResourceManager.GetString("ExtendedOutput", resourceCulture);
            }
        }
        
        public static string Hydrostatic {
            get {
                return ResourceManager.GetString("Hydrostatic", resourceCulture);
            }
        }
        
        public static string LeftBoundaryCondition {
            get {
                return ResourceManager.GetString("LeftBoundaryCondition", resourceCulture);
            }
        }
        
        public static string LeftHorizontalCondition {
            get {
                return ResourceManager.GetString("LeftHorizontalCondition", resourceCulture);
            }
        }
        
        public static string LeftZwtFix {
            get {
                return ResourceManager.GetString("LeftZwtFix", resourceCulture);
            }
        }
        
        public static string LeftZwtVar {
            get {
                return ResourceManager.GetString("LeftZwtVar", resourceCulture);
            }
        }
        
        public static string LineSearches {
            get {
                return ResourceManager.GetString("LineSearches", resourceCulture);
            }
        }
        
        public static string MaximumElementArea {
            get {
                return ResourceManager.GetString("MaximumElementArea", resourceCulture);
            }
        }
        
        public static string MaxIterationNumber {
            get {
                return ResourceManager.GetString("MaxIterationNumber", resourceCulture);
            }
        }
        
        public static string MeshDefinition {
            get {
                return ResourceManager.GetString("MeshDefinition", resourceCulture);
            }
        }
        
        public static string MeshSizeAlongLine {
            get {
                return ResourceManager.GetString("MeshSizeAlongLine", resourceCulture);
            }
        }
        
        public static string MiddleHorizontalCondition {
            get {
                return ResourceManager.GetString("MiddleHorizontalCondition", resourceCulture);
            }
        }
        
        public static string MiddleZwtFix {
            get {
                return ResourceManager.GetString("MiddleZwtFix", resourceCulture);
            }
        }
        
        public static string MiddleZwtVar {
            get {
                return ResourceManager.GetString("MiddleZwtVar", resourceCulture);
            }
        }
        
        public static string NINC {
            get {
                return ResourceManager.GetString("NINC", resourceCulture);
            }
        }
        
        public static string NoCondition {
            get {
                return ResourceManager.GetString("NoCondition", resourceCulture);
            }
        }
        
        public static string ParabolicElements {
            get {
                return ResourceManager.GetString("ParabolicElements", resourceCulture);
            }
        }
        
        public static string RightBoundaryCondition {
            get {
                return ResourceManager.GetString("RightBoundaryCondition", resourceCulture);
            }
        }
        
        public static string RightHorizontalCondition {
            get {
                return ResourceManager.GetString("RightHorizontalCondition", resourceCulture);
            }
        }
        
        public static string RightZwtFix {
            get {
                return ResourceManager.GetString("RightZwtFix", resourceCulture);
            }
        }
        
        public static string RightZwtVar {
            get {
                return ResourceManager.GetString("RightZwtVar", resourceCulture);
            }
        }
        
        public static string Stage {
            get {
                return ResourceManager.GetString("Stage", resourceCulture);
            }
        }
        
        public static string Symmetric {
            get {
                return ResourceManager.GetString("Symmetric", resourceCulture);
            }
        }
        
        public static string Warning_NotSameWaterLevel {
            get {
                return ResourceManager.GetString("Warning_NotSameWaterLevel", resourceCulture);
            }
        }
        
        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
        
        public static string ZeroPressureOnTopLeft {
            get {
                return ResourceManager.GetString("ZeroPressureOnTopLeft", resourceCulture);
            }
        }
        
        public static string ZeroPressureOnTopMiddle {
            get {
                return ResourceManager.GetString("ZeroPressureOnTopMiddle", resourceCulture);
            }
        }
        
        public static string ZeroPressureOnTopRight {
            get {
                return ResourceManager.GetString("ZeroPressureOnTopRight", resourceCulture);
            }
        }
    }
}
