namespace ParatiePlusLocalization {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un nome di proprietà modificare il file ReportWizardRes.resx, quindi rieseguire ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ReportWizardRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportWizardRes() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.ReportWizardRes", typeof(ReportWizardRes).Assembly);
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
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analisi.
        /// </summary>
        public static string Analysis {
            get {
                return ResourceManager.GetString("Analysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Angolo.
        /// </summary>
        public static string Angle {
            get {
                return ResourceManager.GetString("Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anello integrale.
        /// </summary>
        public static string AnnularRing {
            get {
                return ResourceManager.GetString("AnnularRing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Area.
        /// </summary>
        public static string Area {
            get {
                return ResourceManager.GetString("Area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Allegato.
        /// </summary>
        public static string Attachments {
            get {
                return ResourceManager.GetString("Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numerazione automatica dei titoli.
        /// </summary>
        public static string AutomaticNumberingTitles {
            get {
                return ResourceManager.GetString("AutomaticNumberingTitles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assiale.
        /// </summary>
        public static string Axial {
            get {
                return ResourceManager.GetString("Axial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assiale Sx.
        /// </summary>
        public static string AxialLeftLeg {
            get {
                return ResourceManager.GetString("AxialLeftLeg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero di barra.
        /// </summary>
        public static string BarNumber {
            get {
                return ResourceManager.GetString("BarNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo di barra.
        /// </summary>
        public static string BarType {
            get {
                return ResourceManager.GetString("BarType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Trave.
        /// </summary>
        public static string Beam {
            get {
                return ResourceManager.GetString("Beam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati trave.
        /// </summary>
        public static string BeamResults {
            get {
                return ResourceManager.GetString("BeamResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diametro di aderenza.
        /// </summary>
        public static string BondDiameter {
            get {
                return ResourceManager.GetString("BondDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza di aderenza.
        /// </summary>
        public static string BondLength {
            get {
                return ResourceManager.GetString("BondLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Livello minimo.
        /// </summary>
        public static string BottomLevel {
            get {
                return ResourceManager.GetString("BottomLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione finale.
        /// </summary>
        public static string BottomPressure {
            get {
                return ResourceManager.GetString("BottomPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Instabilità.
        /// </summary>
        public static string Buckling {
            get {
                return ResourceManager.GetString("Buckling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a &lt;Indietro.
        /// </summary>
        public static string ButtonBack {
            get {
                return ResourceManager.GetString("ButtonBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella.
        /// </summary>
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avanti&gt;.
        /// </summary>
        public static string ButtonNext {
            get {
                return ResourceManager.GetString("ButtonNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gabbia.
        /// </summary>
        public static string CageInformation {
            get {
                return ResourceManager.GetString("CageInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File Caver.
        /// </summary>
        public static string CaverFiles {
            get {
                return ResourceManager.GetString("CaverFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Celle.
        /// </summary>
        public static string Cela {
            get {
                return ResourceManager.GetString("Cela", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a C1.
        /// </summary>
        public static string CFirst {
            get {
                return ResourceManager.GetString("CFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codici per le prove di carico.
        /// </summary>
        public static string CodeForVerifications {
            get {
                return ResourceManager.GetString("CodeForVerifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coeficiente.
        /// </summary>
        public static string Coefficient {
            get {
                return ResourceManager.GetString("Coefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coesione.
        /// </summary>
        public static string Cohesion {
            get {
                return ResourceManager.GetString("Cohesion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero di colonne.
        /// </summary>
        public static string ColumnsNumber {
            get {
                return ResourceManager.GetString("ColumnsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cemento.
        /// </summary>
        public static string Concrete {
            get {
                return ResourceManager.GetString("Concrete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Materiale cementizio.
        /// </summary>
        public static string ConcreteMaterial {
            get {
                return ResourceManager.GetString("ConcreteMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copriferro.
        /// </summary>
        public static string Cover {
            get {
                return ResourceManager.GetString("Cover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fessurazione.
        /// </summary>
        public static string CrackWidth {
            get {
                return ResourceManager.GetString("CrackWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elemento ad avvolgimento completo.
        /// </summary>
        public static string CWall {
            get {
                return ResourceManager.GetString("CWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati elemento ad avvolgimento completo.
        /// </summary>
        public static string CWallResults {
            get {
                return ResourceManager.GetString("CWallResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data.
        /// </summary>
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Deseleziona tutto.
        /// </summary>
        public static string DeselectAll {
            get {
                return ResourceManager.GetString("DeselectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assunzioni progettuali.
        /// </summary>
        public static string DesignAssumption {
            get {
                return ResourceManager.GetString("DesignAssumption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione estesa delle assunzioni progettuali.
        /// </summary>
        public static string DesignAssumptionSinteticDescription {
            get {
                return ResourceManager.GetString("DesignAssumptionSinteticDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sommario delle assunzioni progettuali.
        /// </summary>
        public static string DesignAssumptionSummary {
            get {
                return ResourceManager.GetString("DesignAssumptionSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezione di progetto.
        /// </summary>
        public static string DesignSection {
            get {
                return ResourceManager.GetString("DesignSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diametro.
        /// </summary>
        public static string Diameter {
            get {
                return ResourceManager.GetString("Diameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spostamento.
        /// </summary>
        public static string Displacement {
            get {
                return ResourceManager.GetString("Displacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci grafico rappresentante lo spostamento in tabella.
        /// </summary>
        public static string DisplacementGraphInTable {
            get {
                return ResourceManager.GetString("DisplacementGraphInTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Distanza dal bordo.
        /// </summary>
        public static string DistanceFromBorder {
            get {
                return ResourceManager.GetString("DistanceFromBorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lineare.
        /// </summary>
        public static string DistributedLoad {
            get {
                return ResourceManager.GetString("DistributedLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore nei grafici.
        /// </summary>
        public static string DrawGraphColor {
            get {
                return ResourceManager.GetString("DrawGraphColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna griglia.
        /// </summary>
        public static string DrawGrid {
            get {
                return ResourceManager.GetString("DrawGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna min/max.
        /// </summary>
        public static string DrawMinMax {
            get {
                return ResourceManager.GetString("DrawMinMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Superfici di collasso.
        /// </summary>
        public static string DrawResultSlopeStabilityCriticalSurface {
            get {
                return ResourceManager.GetString("DrawResultSlopeStabilityCriticalSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna condizioni di progetto.
        /// </summary>
        public static string DrawSlopeStabilityConditions {
            get {
                return ResourceManager.GetString("DrawSlopeStabilityConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna superfici critiche.
        /// </summary>
        public static string DrawSlopeStabilityCriticalSurfaces {
            get {
                return ResourceManager.GetString("DrawSlopeStabilityCriticalSurfaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna contorno fattore di sicurezza.
        /// </summary>
        public static string DrawSlopeStabilityFoSContour {
            get {
                return ResourceManager.GetString("DrawSlopeStabilityFoSContour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna forze in direzione ortogonale alla base delle strisce.
        /// </summary>
        public static string DrawSlopeStabilitySliceEiForces {
            get {
                return ResourceManager.GetString("DrawSlopeStabilitySliceEiForces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna forze in direzione ortogonale al piano delle strisce.
        /// </summary>
        public static string DrawSlopeStabilitySliceNpForces {
            get {
                return ResourceManager.GetString("DrawSlopeStabilitySliceNpForces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna momento alla base delle strisce.
        /// </summary>
        public static string DrawSlopeStabilitySliceSmForces {
            get {
                return ResourceManager.GetString("DrawSlopeStabilitySliceSmForces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna forze in direzioni tangenziale alla base delle strisce.
        /// </summary>
        public static string DrawSlopeStabilitySliceXiForces {
            get {
                return ResourceManager.GetString("DrawSlopeStabilitySliceXiForces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore nei disegni.
        /// </summary>
        public static string DrawSoilColor {
            get {
                return ResourceManager.GetString("DrawSoilColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna terreno.
        /// </summary>
        public static string DrawSoils {
            get {
                return ResourceManager.GetString("DrawSoils", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna texture.
        /// </summary>
        public static string DrawSoilTexture {
            get {
                return ResourceManager.GetString("DrawSoilTexture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disegna fasi.
        /// </summary>
        public static string DrawStage {
            get {
                return ResourceManager.GetString("DrawStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a DRED.
        /// </summary>
        public static string DRED {
            get {
                return ResourceManager.GetString("DRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lato limitrofo.
        /// </summary>
        public static string DriveSide {
            get {
                return ResourceManager.GetString("DriveSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edispl.
        /// </summary>
        public static string Edispl {
            get {
                return ResourceManager.GetString("Edispl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Efficacia.
        /// </summary>
        public static string Effectiveness {
            get {
                return ResourceManager.GetString("Effectiveness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modulo elastico.
        /// </summary>
        public static string ElasticModulus {
            get {
                return ResourceManager.GetString("ElasticModulus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quota assoluta.
        /// </summary>
        public static string Elevation {
            get {
                return ResourceManager.GetString("Elevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elpl.
        /// </summary>
        public static string ELPL {
            get {
                return ResourceManager.GetString("ELPL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione iniziale.
        /// </summary>
        public static string EndPressure {
            get {
                return ResourceManager.GetString("EndPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata x finale.
        /// </summary>
        public static string EndX {
            get {
                return ResourceManager.GetString("EndX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inviluppo.
        /// </summary>
        public static string Envelope {
            get {
                return ResourceManager.GetString("Envelope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico dello spostamento.
        /// </summary>
        public static string EnvelopeGraphDisplacement {
            get {
                return ResourceManager.GetString("EnvelopeGraphDisplacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico del azione assiale.
        /// </summary>
        public static string EnvelopeGraphHoopForce {
            get {
                return ResourceManager.GetString("EnvelopeGraphHoopForce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico del momento flettente.
        /// </summary>
        public static string EnvelopeGraphMoment {
            get {
                return ResourceManager.GetString("EnvelopeGraphMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafici degli Inviluppi.
        /// </summary>
        public static string EnvelopeGraphs {
            get {
                return ResourceManager.GetString("EnvelopeGraphs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico del taglio.
        /// </summary>
        public static string EnvelopeGraphShear {
            get {
                return ResourceManager.GetString("EnvelopeGraphShear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Utilizzo.
        /// </summary>
        public static string EnvelopePercentageOfMaximumResistance {
            get {
                return ResourceManager.GetString("EnvelopePercentageOfMaximumResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inviluppo massimo e minimo delle sollecitazioni.
        /// </summary>
        public static string EnvelopeSummary {
            get {
                return ResourceManager.GetString("EnvelopeSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tabella &lt;Inviluppi&gt;.
        /// </summary>
        public static string EnvelopeTable {
            get {
                return ResourceManager.GetString("EnvelopeTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tabella dell&apos;azione assiale.
        /// </summary>
        public static string EnvelopeTableHoopForce {
            get {
                return ResourceManager.GetString("EnvelopeTableHoopForce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tabella del momento flettente.
        /// </summary>
        public static string EnvelopeTableMoment {
            get {
                return ResourceManager.GetString("EnvelopeTableMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tabella del taglio.
        /// </summary>
        public static string EnvelopeTableShear {
            get {
                return ResourceManager.GetString("EnvelopeTableShear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifiche a trazione per Ancoraggi provvisionali.
        /// </summary>
        public static string EnvelopeTiebackVerification {
            get {
                return ResourceManager.GetString("EnvelopeTiebackVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Resistenza attiva effettiva raggiunta dalla spinta equivalente.
        /// </summary>
        public static string EnvelopeTrueEffectiveThrustVSActiveResistance {
            get {
                return ResourceManager.GetString("EnvelopeTrueEffectiveThrustVSActiveResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Area equivalente.
        /// </summary>
        public static string EquivalentArea {
            get {
                return ResourceManager.GetString("EquivalentArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inerzia equivalente.
        /// </summary>
        public static string EquivalenteInertia {
            get {
                return ResourceManager.GetString("EquivalenteInertia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esempio.
        /// </summary>
        public static string Example {
            get {
                return ResourceManager.GetString("Example", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scavo.
        /// </summary>
        public static string Excavation {
            get {
                return ResourceManager.GetString("Excavation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scavi.
        /// </summary>
        public static string ExcavInformation {
            get {
                return ResourceManager.GetString("ExcavInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione estesa.
        /// </summary>
        public static string ExtendeedDescription {
            get {
                return ResourceManager.GetString("ExtendeedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Report Cesium.
        /// </summary>
        public static string ExtendeedReportCes {
            get {
                return ResourceManager.GetString("ExtendeedReportCes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Report Ext.
        /// </summary>
        public static string ExtendeedReportExt {
            get {
                return ResourceManager.GetString("ExtendeedReportExt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Software.
        /// </summary>
        public static string ExtendeedSoftwareDescription {
            get {
                return ResourceManager.GetString("ExtendeedSoftwareDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fi_cv.
        /// </summary>
        public static string FiCv {
            get {
                return ResourceManager.GetString("FiCv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fi1.
        /// </summary>
        public static string FiFirst {
            get {
                return ResourceManager.GetString("FiFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fi_p.
        /// </summary>
        public static string FiP {
            get {
                return ResourceManager.GetString("FiP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata x - primo lato.
        /// </summary>
        public static string FirstWallX {
            get {
                return ResourceManager.GetString("FirstWallX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Doppio appoggio.
        /// </summary>
        public static string FixedSupport {
            get {
                return ResourceManager.GetString("FixedSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Doppi appoggi.
        /// </summary>
        public static string FixedSupports {
            get {
                return ResourceManager.GetString("FixedSupports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza.
        /// </summary>
        public static string Force {
            get {
                return ResourceManager.GetString("Force", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza libera.
        /// </summary>
        public static string FreeLength {
            get {
                return ResourceManager.GetString("FreeLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso di volume.
        /// </summary>
        public static string GammaDry {
            get {
                return ResourceManager.GetString("GammaDry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso di volume saturo.
        /// </summary>
        public static string GammaSat {
            get {
                return ResourceManager.GetString("GammaSat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso di volume.
        /// </summary>
        public static string GammaW {
            get {
                return ResourceManager.GetString("GammaW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rappresentazione cronologica.
        /// </summary>
        public static string GanttRepresentation {
            get {
                return ResourceManager.GetString("GanttRepresentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a GEO (Ratio).
        /// </summary>
        public static string GEO_ratio {
            get {
                return ResourceManager.GetString("GEO_ratio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a GEO (vs resistances).
        /// </summary>
        public static string GEO_resistance {
            get {
                return ResourceManager.GetString("GEO_resistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gradiente.
        /// </summary>
        public static string Gradient {
            get {
                return ResourceManager.GetString("Gradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico.
        /// </summary>
        public static string Graph {
            get {
                return ResourceManager.GetString("Graph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati grafici.
        /// </summary>
        public static string GraphResults {
            get {
                return ResourceManager.GetString("GraphResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Integrale.
        /// </summary>
        public static string Hoop {
            get {
                return ResourceManager.GetString("Hoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Integrale.
        /// </summary>
        public static string HoopForce {
            get {
                return ResourceManager.GetString("HoopForce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verso la superficie.
        /// </summary>
        public static string Horizontal {
            get {
                return ResourceManager.GetString("Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spaziatura orizzontale.
        /// </summary>
        public static string HorizontalSpacing {
            get {
                return ResourceManager.GetString("HorizontalSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anteprima immagine.
        /// </summary>
        public static string ImagePreview {
            get {
                return ResourceManager.GetString("ImagePreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File da Caver (report).
        /// </summary>
        public static string IncludeCaverReportFile {
            get {
                return ResourceManager.GetString("IncludeCaverReportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File del progetto.
        /// </summary>
        public static string IncludeDFile {
            get {
                return ResourceManager.GetString("IncludeDFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File di risultati.
        /// </summary>
        public static string IncludeOutputFile {
            get {
                return ResourceManager.GetString("IncludeOutputFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagini (Screenshot).
        /// </summary>
        public static string IncludeScreenShots {
            get {
                return ResourceManager.GetString("IncludeScreenShots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File da Steel (report).
        /// </summary>
        public static string IncludeSteelWorldReportFile {
            get {
                return ResourceManager.GetString("IncludeSteelWorldReportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a À gauche.
        /// </summary>
        public static string InLeft {
            get {
                return ResourceManager.GetString("InLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File di progetto.
        /// </summary>
        public static string InputFile {
            get {
                return ResourceManager.GetString("InputFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a À droite.
        /// </summary>
        public static string InRight {
            get {
                return ResourceManager.GetString("InRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci DRED.
        /// </summary>
        public static string InsertDRED {
            get {
                return ResourceManager.GetString("InsertDRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci Inviluppo.
        /// </summary>
        public static string InsertEnvelope {
            get {
                return ResourceManager.GetString("InsertEnvelope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci descrizione estesa delle assunzioni progettuali.
        /// </summary>
        public static string InsertExtendeedDesignAssumptionsDescription {
            get {
                return ResourceManager.GetString("InsertExtendeedDesignAssumptionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci grafico cronologico.
        /// </summary>
        public static string InsertGantt {
            get {
                return ResourceManager.GetString("InsertGantt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci grafici in tabelle.
        /// </summary>
        public static string InsertGraphInTables {
            get {
                return ResourceManager.GetString("InsertGraphInTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci grafico risultato.
        /// </summary>
        public static string InsertGraphResult {
            get {
                return ResourceManager.GetString("InsertGraphResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci descrizione progetto.
        /// </summary>
        public static string InsertProjectDescription {
            get {
                return ResourceManager.GetString("InsertProjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci descrizione estesa sintetica delle assunzioni progettuali.
        /// </summary>
        public static string InsertSinteticDesignAssumptionsDescription {
            get {
                return ResourceManager.GetString("InsertSinteticDesignAssumptionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci descrizione della licenza.
        /// </summary>
        public static string InsertSoftwareDescription {
            get {
                return ResourceManager.GetString("InsertSoftwareDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci immagini delle fasi in tabella.
        /// </summary>
        public static string InsertStageConfigurationInTable {
            get {
                return ResourceManager.GetString("InsertStageConfigurationInTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci tabella dei risultati.
        /// </summary>
        public static string InsertTableResult {
            get {
                return ResourceManager.GetString("InsertTableResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci ZCUT.
        /// </summary>
        public static string InsertZCUT {
            get {
                return ResourceManager.GetString("InsertZCUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Irregolare.
        /// </summary>
        public static string Irregular {
            get {
                return ResourceManager.GetString("Irregular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string Jobname {
            get {
                return ResourceManager.GetString("Jobname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spostamento ai nodi.
        /// </summary>
        public static string JointDeformation {
            get {
                return ResourceManager.GetString("JointDeformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza ai nodi.
        /// </summary>
        public static string JointForce {
            get {
                return ResourceManager.GetString("JointForce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a K0.
        /// </summary>
        public static string K0 {
            get {
                return ResourceManager.GetString("K0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ka.
        /// </summary>
        public static string Ka {
            get {
                return ResourceManager.GetString("Ka", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kp.
        /// </summary>
        public static string Kp {
            get {
                return ResourceManager.GetString("Kp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Materiale di riempimento.
        /// </summary>
        public static string LaggingMaterial {
            get {
                return ResourceManager.GetString("LaggingMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lambda_lateral.
        /// </summary>
        public static string LambdaLateral {
            get {
                return ResourceManager.GetString("LambdaLateral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lambda_y.
        /// </summary>
        public static string LambdaY {
            get {
                return ResourceManager.GetString("LambdaY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lambda_z.
        /// </summary>
        public static string LambdaZ {
            get {
                return ResourceManager.GetString("LambdaZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Armatura superiore.
        /// </summary>
        public static string LeftRebars {
            get {
                return ResourceManager.GetString("LeftRebars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sinistra.
        /// </summary>
        public static string LeftSide {
            get {
                return ResourceManager.GetString("LeftSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Longherina sinistra.
        /// </summary>
        public static string LeftWaler {
            get {
                return ResourceManager.GetString("LeftWaler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza.
        /// </summary>
        public static string Lenght {
            get {
                return ResourceManager.GetString("Lenght", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione dell&apos;azione.
        /// </summary>
        public static string LoadDescription {
            get {
                return ResourceManager.GetString("LoadDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Azioni.
        /// </summary>
        public static string Loads {
            get {
                return ResourceManager.GetString("Loads", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Armatura.
        /// </summary>
        public static string LongitudinalReinforcement {
            get {
                return ResourceManager.GetString("LongitudinalReinforcement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Materiale.
        /// </summary>
        public static string Material {
            get {
                return ResourceManager.GetString("Material", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MSDD.
        /// </summary>
        public static string MaterialSDD {
            get {
                return ResourceManager.GetString("MaterialSDD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Proprietà dipendenti dalla fase.
        /// </summary>
        public static string MaterialStageDependentData {
            get {
                return ResourceManager.GetString("MaterialStageDependentData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spostamento massimo ammissibile (spinta attiva).
        /// </summary>
        public static string MaximumAllowable {
            get {
                return ResourceManager.GetString("MaximumAllowable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Raggio.
        /// </summary>
        public static string MethodCENTER_RADIUS {
            get {
                return ResourceManager.GetString("MethodCENTER_RADIUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervalli.
        /// </summary>
        public static string MethodINTERVALS {
            get {
                return ResourceManager.GetString("MethodINTERVALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Griglia.
        /// </summary>
        public static string MethodITERATIVE_SEARCH_GRID {
            get {
                return ResourceManager.GetString("MethodITERATIVE_SEARCH_GRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Poli-linea.
        /// </summary>
        public static string MethodPOLYLINE {
            get {
                return ResourceManager.GetString("MethodPOLYLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezzeria.
        /// </summary>
        public static string Middle {
            get {
                return ResourceManager.GetString("Middle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spostamento minimo ammissibile (spinta passiva).
        /// </summary>
        public static string MinimumAllowable {
            get {
                return ResourceManager.GetString("MinimumAllowable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valore modificato.
        /// </summary>
        public static string ModifiedValue {
            get {
                return ResourceManager.GetString("ModifiedValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Momento.
        /// </summary>
        public static string Moment {
            get {
                return ResourceManager.GetString("Moment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Momento flettente (Armatura L).
        /// </summary>
        public static string MomentA {
            get {
                return ResourceManager.GetString("MomentA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Momento flettente (Armatura M).
        /// </summary>
        public static string MomentB {
            get {
                return ResourceManager.GetString("MomentB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valore nuovo.
        /// </summary>
        public static string NewValue {
            get {
                return ResourceManager.GetString("NewValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati dell&apos;analisi non fattorizzate (nominali).
        /// </summary>
        public static string NominalAnalysisResults {
            get {
                return ResourceManager.GetString("NominalAnalysisResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OCR.
        /// </summary>
        public static string OCR {
            get {
                return ResourceManager.GetString("OCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Momento.
        /// </summary>
        public static string OneLegMoment {
            get {
                return ResourceManager.GetString("OneLegMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglio.
        /// </summary>
        public static string OneLegShear {
            get {
                return ResourceManager.GetString("OneLegShear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valore originale.
        /// </summary>
        public static string OriginalValue {
            get {
                return ResourceManager.GetString("OriginalValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati - Verifica di instabilità.
        /// </summary>
        public static string OtherResults_Slab_Elpl {
            get {
                return ResourceManager.GetString("OtherResults_Slab_Elpl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esterno sinistra.
        /// </summary>
        public static string OutLeft {
            get {
                return ResourceManager.GetString("OutLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File di risultati.
        /// </summary>
        public static string OutputFile {
            get {
                return ResourceManager.GetString("OutputFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esterno destra.
        /// </summary>
        public static string OutRight {
            get {
                return ResourceManager.GetString("OutRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Momento totale.
        /// </summary>
        public static string OverallMoment {
            get {
                return ResourceManager.GetString("OverallMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File di Paratie.
        /// </summary>
        public static string ParatieFiles {
            get {
                return ResourceManager.GetString("ParatieFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peq.
        /// </summary>
        public static string Peq {
            get {
                return ResourceManager.GetString("Peq", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Percentuale.
        /// </summary>
        public static string PercentageMaximumResistance {
            get {
                return ResourceManager.GetString("PercentageMaximumResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a % Utilizzo a Taglio + Momento.
        /// </summary>
        public static string PercentageOfMaximumResistance {
            get {
                return ResourceManager.GetString("PercentageOfMaximumResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizionamento.
        /// </summary>
        public static string Placement {
            get {
                return ResourceManager.GetString("Placement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Punti.
        /// </summary>
        public static string Points {
            get {
                return ResourceManager.GetString("Points", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Interstizi.
        /// </summary>
        public static string Pore {
            get {
                return ResourceManager.GetString("Pore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione neutra.
        /// </summary>
        public static string PorePressure {
            get {
                return ResourceManager.GetString("PorePressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Redatto da.
        /// </summary>
        public static string PreparedBy {
            get {
                return ResourceManager.GetString("PreparedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione.
        /// </summary>
        public static string Pressure {
            get {
                return ResourceManager.GetString("Pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Precompressione.
        /// </summary>
        public static string PreStress {
            get {
                return ResourceManager.GetString("PreStress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Interrompi.
        /// </summary>
        public static string ProgressView_ButtonAbort {
            get {
                return ResourceManager.GetString("ProgressView_ButtonAbort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Chiudi.
        /// </summary>
        public static string ProgressView_ButtonClose {
            get {
                return ResourceManager.GetString("ProgressView_ButtonClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra.
        /// </summary>
        public static string ProgressView_ButtonShow {
            get {
                return ResourceManager.GetString("ProgressView_ButtonShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione dei risultati DRED.
        /// </summary>
        public static string ProgressView_StepDREDDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepDREDDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a COMPLETATO!.
        /// </summary>
        public static string ProgressView_StepGenerationCompleted {
            get {
                return ResourceManager.GetString("ProgressView_StepGenerationCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inclusione dei report grafici e file selezionati.
        /// </summary>
        public static string ProgressView_StepIncludingFiles {
            get {
                return ResourceManager.GetString("ProgressView_StepIncludingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento dei dettagli delle assunzioni progettuali.
        /// </summary>
        public static string ProgressView_StepInsertingDADetails {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingDADetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento della descrizione estesa delle assunzioni progettuali.
        /// </summary>
        public static string ProgressView_StepInsertingDAExtendeed {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingDAExtendeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento della descrizione sintetica delle assunzioni progettuali.
        /// </summary>
        public static string ProgressView_StepInsertingDASintetic {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingDASintetic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento delle sezioni inviluppo.
        /// </summary>
        public static string ProgressView_StepInsertingEnvelopes {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingEnvelopes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento dei grafici.
        /// </summary>
        public static string ProgressView_StepInsertingGraphs {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingGraphs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento delle tabelle.
        /// </summary>
        public static string ProgressView_StepInsertingTables {
            get {
                return ResourceManager.GetString("ProgressView_StepInsertingTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione del progetto.
        /// </summary>
        public static string ProgressView_StepProjectDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepProjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione dei risultati delle verifiche.
        /// </summary>
        public static string ProgressView_StepResultsDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepResultsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione della licenza.
        /// </summary>
        public static string ProgressView_StepSoftwareDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepSoftwareDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione delle proprietà dipendenti dalla fase.
        /// </summary>
        public static string ProgressView_StepStageDependentDataDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepStageDependentDataDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione delle fasi.
        /// </summary>
        public static string ProgressView_StepStagesDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepStagesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione delle stratigrafie.
        /// </summary>
        public static string ProgressView_StepStratigraphiesDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepStratigraphiesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione dei paramenti.
        /// </summary>
        public static string ProgressView_StepWallsDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepWallsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione della descrizione dei risultati ZCUT.
        /// </summary>
        public static string ProgressView_StepZCUTDescription {
            get {
                return ResourceManager.GetString("ProgressView_StepZCUTDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avanzamento del processo di report.
        /// </summary>
        public static string ProgresView_WindowTitle {
            get {
                return ResourceManager.GetString("ProgresView_WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione del progetto.
        /// </summary>
        public static string ProjectDescription {
            get {
                return ResourceManager.GetString("ProjectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome progetto.
        /// </summary>
        public static string ProjectName {
            get {
                return ResourceManager.GetString("ProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Px.
        /// </summary>
        public static string Px {
            get {
                return ResourceManager.GetString("Px", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Py.
        /// </summary>
        public static string Py {
            get {
                return ResourceManager.GetString("Py", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pz.
        /// </summary>
        public static string Pz {
            get {
                return ResourceManager.GetString("Pz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quota.
        /// </summary>
        public static string Quote {
            get {
                return ResourceManager.GetString("Quote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Puntone.
        /// </summary>
        public static string Raker {
            get {
                return ResourceManager.GetString("Raker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Puntoni.
        /// </summary>
        public static string Rakers {
            get {
                return ResourceManager.GetString("Rakers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto.
        /// </summary>
        public static string Ratio {
            get {
                return ResourceManager.GetString("Ratio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto.
        /// </summary>
        public static string RatioCaver {
            get {
                return ResourceManager.GetString("RatioCaver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto cls.
        /// </summary>
        public static string RatioConcrete {
            get {
                return ResourceManager.GetString("RatioConcrete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto cls.
        /// </summary>
        public static string RatioConcreteCaver {
            get {
                return ResourceManager.GetString("RatioConcreteCaver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto M.
        /// </summary>
        public static string RatioMoment {
            get {
                return ResourceManager.GetString("RatioMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto M.
        /// </summary>
        public static string RatioMomentCaver {
            get {
                return ResourceManager.GetString("RatioMomentCaver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto M.
        /// </summary>
        public static string RatioMomentSteelWorld {
            get {
                return ResourceManager.GetString("RatioMomentSteelWorld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto arm.
        /// </summary>
        public static string RatioRebar {
            get {
                return ResourceManager.GetString("RatioRebar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto arm.
        /// </summary>
        public static string RatioRebarCaver {
            get {
                return ResourceManager.GetString("RatioRebarCaver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto V.
        /// </summary>
        public static string RatioShear {
            get {
                return ResourceManager.GetString("RatioShear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto V.
        /// </summary>
        public static string RatioShearCaver {
            get {
                return ResourceManager.GetString("RatioShearCaver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto V.
        /// </summary>
        public static string RatioShearSteelWorld {
            get {
                return ResourceManager.GetString("RatioShearSteelWorld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto S.
        /// </summary>
        public static string RatioSteelWorld {
            get {
                return ResourceManager.GetString("RatioSteelWorld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reazione.
        /// </summary>
        public static string Reaction {
            get {
                return ResourceManager.GetString("Reaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Barre.
        /// </summary>
        public static string Rebars {
            get {
                return ResourceManager.GetString("Rebars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gabbia di armatura.
        /// </summary>
        public static string ReinforcementCage {
            get {
                return ResourceManager.GetString("ReinforcementCage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paratie Plus Report.
        /// </summary>
        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore nella generazione del report.
        /// </summary>
        public static string ReportError {
            get {
                return ResourceManager.GetString("ReportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lato resistente.
        /// </summary>
        public static string ResistSide {
            get {
                return ResourceManager.GetString("ResistSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultato.
        /// </summary>
        public static string Result {
            get {
                return ResourceManager.GetString("Result", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati.
        /// </summary>
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo del risultato.
        /// </summary>
        public static string ResultType {
            get {
                return ResourceManager.GetString("ResultType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Armatura inferiore.
        /// </summary>
        public static string RightRebars {
            get {
                return ResourceManager.GetString("RightRebars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Destra.
        /// </summary>
        public static string RightSide {
            get {
                return ResourceManager.GetString("RightSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Longherina destra.
        /// </summary>
        public static string RightWaler {
            get {
                return ResourceManager.GetString("RightWaler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a SafetyConcrete.
        /// </summary>
        public static string SafetyConcrete {
            get {
                return ResourceManager.GetString("SafetyConcrete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coefficiente di sicurezza.
        /// </summary>
        public static string SafetyFactor {
            get {
                return ResourceManager.GetString("SafetyFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a SafetyRebar.
        /// </summary>
        public static string SafetyRebar {
            get {
                return ResourceManager.GetString("SafetyRebar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Didascalia.
        /// </summary>
        public static string ScreenShotCaption {
            get {
                return ResourceManager.GetString("ScreenShotCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione dello (screenshot).
        /// </summary>
        public static string ScreenShotDescription {
            get {
                return ResourceManager.GetString("ScreenShotDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Report (screenshot).
        /// </summary>
        public static string ScreenShotsHeading {
            get {
                return ResourceManager.GetString("ScreenShotsHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata x - secondo lato.
        /// </summary>
        public static string SecondWallX {
            get {
                return ResourceManager.GetString("SecondWallX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezione.
        /// </summary>
        public static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagine della sezione.
        /// </summary>
        public static string SectionImage {
            get {
                return ResourceManager.GetString("SectionImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezioni.
        /// </summary>
        public static string SectionInformation {
            get {
                return ResourceManager.GetString("SectionInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo di sezione.
        /// </summary>
        public static string SectionType {
            get {
                return ResourceManager.GetString("SectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Azione di filtrazione.
        /// </summary>
        public static string Seepage {
            get {
                return ResourceManager.GetString("Seepage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza del segmento in via di sviluppo.
        /// </summary>
        public static string SegmentLength {
            get {
                return ResourceManager.GetString("SegmentLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona tutto.
        /// </summary>
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fase selezionata per il risultato dell&apos;inviluppo.
        /// </summary>
        public static string SelectedStageForEnvelope {
            get {
                return ResourceManager.GetString("SelectedStageForEnvelope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati.
        /// </summary>
        public static string SetResults {
            get {
                return ResourceManager.GetString("SetResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglio.
        /// </summary>
        public static string Shear {
            get {
                return ResourceManager.GetString("Shear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglio (Armatura L).
        /// </summary>
        public static string ShearA {
            get {
                return ResourceManager.GetString("ShearA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglio (Armatura M).
        /// </summary>
        public static string ShearB {
            get {
                return ResourceManager.GetString("ShearB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglio.
        /// </summary>
        public static string Shears {
            get {
                return ResourceManager.GetString("Shears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezione di infissione.
        /// </summary>
        public static string SheetPileProfile {
            get {
                return ResourceManager.GetString("SheetPileProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lato.
        /// </summary>
        public static string Side {
            get {
                return ResourceManager.GetString("Side", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tensione laterale.
        /// </summary>
        public static string SigmaH {
            get {
                return ResourceManager.GetString("SigmaH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tensione verticale.
        /// </summary>
        public static string SigmaV {
            get {
                return ResourceManager.GetString("SigmaV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione sintetica.
        /// </summary>
        public static string SinteticDescription {
            get {
                return ResourceManager.GetString("SinteticDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Licenza d&apos;uso.
        /// </summary>
        public static string SinteticSoftwareDescription {
            get {
                return ResourceManager.GetString("SinteticSoftwareDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pannello.
        /// </summary>
        public static string Slab {
            get {
                return ResourceManager.GetString("Slab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pannelli.
        /// </summary>
        public static string Slabs {
            get {
                return ResourceManager.GetString("Slabs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione della licenza.
        /// </summary>
        public static string SoftwareDescription {
            get {
                return ResourceManager.GetString("SoftwareDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Terreno.
        /// </summary>
        public static string Soil {
            get {
                return ResourceManager.GetString("Soil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Studio del terreno.
        /// </summary>
        public static string SoildBars {
            get {
                return ResourceManager.GetString("SoildBars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gradiente del terreno.
        /// </summary>
        public static string SoilGradient {
            get {
                return ResourceManager.GetString("SoilGradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strato di terreno.
        /// </summary>
        public static string SoilLayer {
            get {
                return ResourceManager.GetString("SoilLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Proprietà dipendenti dalla fase.
        /// </summary>
        public static string SoilLayerStageDependentData {
            get {
                return ResourceManager.GetString("SoilLayerStageDependentData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri delle pressioni interstiziali nel terreno.
        /// </summary>
        public static string SoilPore {
            get {
                return ResourceManager.GetString("SoilPore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati Terreno.
        /// </summary>
        public static string SoilResults {
            get {
                return ResourceManager.GetString("SoilResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elenco dei terreni contenuti nel progetto.
        /// </summary>
        public static string SoilTable {
            get {
                return ResourceManager.GetString("SoilTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a UStar.
        /// </summary>
        public static string SoilUStar {
            get {
                return ResourceManager.GetString("SoilUStar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spaziatura.
        /// </summary>
        public static string Spacing {
            get {
                return ResourceManager.GetString("Spacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza di instabilità.
        /// </summary>
        public static string SpanBuckling {
            get {
                return ResourceManager.GetString("SpanBuckling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L_b.
        /// </summary>
        public static string SpanLateralBuckling {
            get {
                return ResourceManager.GetString("SpanLateralBuckling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Molla.
        /// </summary>
        public static string Spring {
            get {
                return ResourceManager.GetString("Spring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Molle.
        /// </summary>
        public static string Springs {
            get {
                return ResourceManager.GetString("Springs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a SSDD.
        /// </summary>
        public static string SSDD {
            get {
                return ResourceManager.GetString("SSDD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fase.
        /// </summary>
        public static string Stage {
            get {
                return ResourceManager.GetString("Stage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string StageDescription {
            get {
                return ResourceManager.GetString("StageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagine della fase.
        /// </summary>
        public static string StageImage {
            get {
                return ResourceManager.GetString("StageImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fasi.
        /// </summary>
        public static string Stages {
            get {
                return ResourceManager.GetString("Stages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagini delle fasi.
        /// </summary>
        public static string StagesImagesInTable {
            get {
                return ResourceManager.GetString("StagesImagesInTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione iniziale.
        /// </summary>
        public static string StartPressure {
            get {
                return ResourceManager.GetString("StartPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quota iniziale.
        /// </summary>
        public static string StartQuote {
            get {
                return ResourceManager.GetString("StartQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata x iniziale.
        /// </summary>
        public static string StartX {
            get {
                return ResourceManager.GetString("StartX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Disgregato.
        /// </summary>
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Acciaio.
        /// </summary>
        public static string Steel {
            get {
                return ResourceManager.GetString("Steel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Materiale acciaio.
        /// </summary>
        public static string SteelMaterial {
            get {
                return ResourceManager.GetString("SteelMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File Steel.
        /// </summary>
        public static string SteelWorldFiles {
            get {
                return ResourceManager.GetString("SteelWorldFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Step.
        /// </summary>
        public static string Step {
            get {
                return ResourceManager.GetString("Step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione file.
        /// </summary>
        public static string Step1 {
            get {
                return ResourceManager.GetString("Step1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione elementi.
        /// </summary>
        public static string Step2 {
            get {
                return ResourceManager.GetString("Step2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione tabelle.
        /// </summary>
        public static string Step3 {
            get {
                return ResourceManager.GetString("Step3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafici.
        /// </summary>
        public static string Step4 {
            get {
                return ResourceManager.GetString("Step4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assunzioni progettuali.
        /// </summary>
        public static string Step5 {
            get {
                return ResourceManager.GetString("Step5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagini da inserire nelle diverse fasi.
        /// </summary>
        public static string Step6 {
            get {
                return ResourceManager.GetString("Step6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Area bracci staffe.
        /// </summary>
        public static string StirrupsArea {
            get {
                return ResourceManager.GetString("StirrupsArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero bracci staffe.
        /// </summary>
        public static string StirrupsNumber {
            get {
                return ResourceManager.GetString("StirrupsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a STR (rapporto).
        /// </summary>
        public static string STR_ratio {
            get {
                return ResourceManager.GetString("STR_ratio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a STR (vs resistenze).
        /// </summary>
        public static string STR_resistance {
            get {
                return ResourceManager.GetString("STR_resistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Trefolo.
        /// </summary>
        public static string StrandsBar {
            get {
                return ResourceManager.GetString("StrandsBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stratigrafia dei terreni.
        /// </summary>
        public static string Stratigraphy_SoilLayers {
            get {
                return ResourceManager.GetString("Stratigraphy_SoilLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione della stratigrafia.
        /// </summary>
        public static string StratigraphySoilLayerDescription {
            get {
                return ResourceManager.GetString("StratigraphySoilLayerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elemento strutturale.
        /// </summary>
        public static string StructuralElement {
            get {
                return ResourceManager.GetString("StructuralElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezione Inviluppo.
        /// </summary>
        public static string StructuralElementResultEnvelope {
            get {
                return ResourceManager.GetString("StructuralElementResultEnvelope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elementi strutturali.
        /// </summary>
        public static string StructuralElements {
            get {
                return ResourceManager.GetString("StructuralElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifiche elementi strutturali.
        /// </summary>
        public static string StructuralElementVerification {
            get {
                return ResourceManager.GetString("StructuralElementVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Puntone.
        /// </summary>
        public static string Strut {
            get {
                return ResourceManager.GetString("Strut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Puntoni.
        /// </summary>
        public static string Struts {
            get {
                return ResourceManager.GetString("Struts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Overdig.
        /// </summary>
        public static string Surcharge {
            get {
                return ResourceManager.GetString("Surcharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sovraccarico lineare di monte.
        /// </summary>
        public static string SurfaceLineLoad {
            get {
                return ResourceManager.GetString("SurfaceLineLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sovraccarico superficiale.
        /// </summary>
        public static string SurfaceSurcharge {
            get {
                return ResourceManager.GetString("SurfaceSurcharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Simbolo.
        /// </summary>
        public static string Symbol {
            get {
                return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tabella.
        /// </summary>
        public static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultato tabellare.
        /// </summary>
        public static string TableResult {
            get {
                return ResourceManager.GetString("TableResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spessore.
        /// </summary>
        public static string Thickness {
            get {
                return ResourceManager.GetString("Thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spinta.
        /// </summary>
        public static string ThrustSummary {
            get {
                return ResourceManager.GetString("ThrustSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ancoraggio.
        /// </summary>
        public static string Tieback {
            get {
                return ResourceManager.GetString("Tieback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ancoraggi.
        /// </summary>
        public static string Tiebacks {
            get {
                return ResourceManager.GetString("Tiebacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a S (rapporto).
        /// </summary>
        public static string TiebackSafety_gammaS {
            get {
                return ResourceManager.GetString("TiebackSafety_gammaS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a GEO (Fs).
        /// </summary>
        public static string TiebackSafety_GEO_FS {
            get {
                return ResourceManager.GetString("TiebackSafety_GEO_FS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Xsi.
        /// </summary>
        public static string TiebackSafety_Xsi_A3 {
            get {
                return ResourceManager.GetString("TiebackSafety_Xsi_A3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri sicurezza.
        /// </summary>
        public static string TiebackSafetyParameters {
            get {
                return ResourceManager.GetString("TiebackSafetyParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifiche a trazione per Ancoraggi provvisionali.
        /// </summary>
        public static string TiebackVerification {
            get {
                return ResourceManager.GetString("TiebackVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indice.
        /// </summary>
        public static string Toc {
            get {
                return ResourceManager.GetString("Toc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Body.
        /// </summary>
        public static string TocBody {
            get {
                return ResourceManager.GetString("TocBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quote.
        /// </summary>
        public static string TopLevel {
            get {
                return ResourceManager.GetString("TopLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sinistra.
        /// </summary>
        public static string TopLineLeft {
            get {
                return ResourceManager.GetString("TopLineLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezzeria.
        /// </summary>
        public static string TopLineMiddle {
            get {
                return ResourceManager.GetString("TopLineMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Destra.
        /// </summary>
        public static string TopLineRight {
            get {
                return ResourceManager.GetString("TopLineRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pressione iniziale.
        /// </summary>
        public static string TopPressure {
            get {
                return ResourceManager.GetString("TopPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Resistenze attive.
        /// </summary>
        public static string TrueActive {
            get {
                return ResourceManager.GetString("TrueActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spinta attiva effettiva.
        /// </summary>
        public static string TrueEffective {
            get {
                return ResourceManager.GetString("TrueEffective", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spinta attiva effettiva in corrispondenza delle resistenze attive raggiunte.
        /// </summary>
        public static string TrueEffectiveThrustVSActiveResistance {
            get {
                return ResourceManager.GetString("TrueEffectiveThrustVSActiveResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Resistenze complete.
        /// </summary>
        public static string TrueTotal {
            get {
                return ResourceManager.GetString("TrueTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Trus (L-R).
        /// </summary>
        public static string Trus {
            get {
                return ResourceManager.GetString("Trus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Truss (L-k-R).
        /// </summary>
        public static string Truss {
            get {
                return ResourceManager.GetString("Truss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica Truss.
        /// </summary>
        public static string TrussVerification {
            get {
                return ResourceManager.GetString("TrussVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ustar.
        /// </summary>
        public static string Ustar {
            get {
                return ResourceManager.GetString("Ustar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica.
        /// </summary>
        public static string Verific {
            get {
                return ResourceManager.GetString("Verific", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice di verifica.
        /// </summary>
        public static string VerificationCode {
            get {
                return ResourceManager.GetString("VerificationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati Prove di carico.
        /// </summary>
        public static string VerificationDetails {
            get {
                return ResourceManager.GetString("VerificationDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risultati prove di carico.
        /// </summary>
        public static string VerificationResults {
            get {
                return ResourceManager.GetString("VerificationResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Longherina.
        /// </summary>
        public static string Waler {
            get {
                return ResourceManager.GetString("Waler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifiche dei contravventi.
        /// </summary>
        public static string WalerVerification {
            get {
                return ResourceManager.GetString("WalerVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paramento.
        /// </summary>
        public static string Wall {
            get {
                return ResourceManager.GetString("Wall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paramento.
        /// </summary>
        public static string WallElement {
            get {
                return ResourceManager.GetString("WallElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paramenti.
        /// </summary>
        public static string WallElements {
            get {
                return ResourceManager.GetString("WallElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sinistro.
        /// </summary>
        public static string WallLeft {
            get {
                return ResourceManager.GetString("WallLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lineare.
        /// </summary>
        public static string WallLineLoad {
            get {
                return ResourceManager.GetString("WallLineLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Destro.
        /// </summary>
        public static string WallRight {
            get {
                return ResourceManager.GetString("WallRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paramenti.
        /// </summary>
        public static string Walls {
            get {
                return ResourceManager.GetString("Walls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione dei paramenti.
        /// </summary>
        public static string WallsDescription {
            get {
                return ResourceManager.GetString("WallsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sovraccarico.
        /// </summary>
        public static string WallSurcharge {
            get {
                return ResourceManager.GetString("WallSurcharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Falda.
        /// </summary>
        public static string Water {
            get {
                return ResourceManager.GetString("Water", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri della falda.
        /// </summary>
        public static string WaterInformation {
            get {
                return ResourceManager.GetString("WaterInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sinistra.
        /// </summary>
        public static string WaterLeft {
            get {
                return ResourceManager.GetString("WaterLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezzeria.
        /// </summary>
        public static string WaterMiddle {
            get {
                return ResourceManager.GetString("WaterMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezzeria sx.
        /// </summary>
        public static string WaterMiddleLeft {
            get {
                return ResourceManager.GetString("WaterMiddleLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezzeria dx.
        /// </summary>
        public static string WaterMiddleRight {
            get {
                return ResourceManager.GetString("WaterMiddleRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Destra.
        /// </summary>
        public static string WaterRight {
            get {
                return ResourceManager.GetString("WaterRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paratie.
        /// </summary>
        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filo.
        /// </summary>
        public static string Wire {
            get {
                return ResourceManager.GetString("Wire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a x.
        /// </summary>
        public static string X {
            get {
                return ResourceManager.GetString("X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Y-Spostamento.
        /// </summary>
        public static string Y_Displacement {
            get {
                return ResourceManager.GetString("Y-Displacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a z.
        /// </summary>
        public static string Z {
            get {
                return ResourceManager.GetString("Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata z - intersezione profilo terreno.
        /// </summary>
        public static string Z_Displacement {
            get {
                return ResourceManager.GetString("Z-Displacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ZCUT.
        /// </summary>
        public static string ZCUT {
            get {
                return ResourceManager.GetString("ZCUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a z_Tau.
        /// </summary>
        public static string ZTau {
            get {
                return ResourceManager.GetString("ZTau", resourceCulture);
            }
        }
    }
}
