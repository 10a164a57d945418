namespace ParatiePlusLocalization {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class InputDataTableTiebackPropertyRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InputDataTableTiebackPropertyRes() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.InputDataTableTiebackPropertyRes", typeof(InputDataTableTiebackPropertyRes).Assembly);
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
        ///   Cerca una stringa localizzata simile a Aggiungi waler.
        /// </summary>
        public static string AddWaler {
            get {
                return ResourceManager.GetString("AddWaler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coefficiente Alfa.
        /// </summary>
        public static string AlfaCoefficient {
            get {
                return ResourceManager.GetString("AlfaCoefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a α.
        /// </summary>
        public static string Alpha {
            get {
                return ResourceManager.GetString("Alpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Angolo (°).
        /// </summary>
        public static string Angle {
            get {
                return ResourceManager.GetString("Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lb (m).
        /// </summary>
        public static string BondLength {
            get {
                return ResourceManager.GetString("BondLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica.
        /// </summary>
        public static string ButtonEdit {
            get {
                return ResourceManager.GetString("ButtonEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Connessione tra nodo master e nodo slave.
        /// </summary>
        public static string ConnectToSlave {
            get {
                return ResourceManager.GetString("ConnectToSlave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripartitore.
        /// </summary>
        public static string ConnetDistributionBeam {
            get {
                return ResourceManager.GetString("ConnetDistributionBeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Includi spostamenti terreno.
        /// </summary>
        public static string ConsiderFoundationMovement {
            get {
                return ResourceManager.GetString("ConsiderFoundationMovement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Comportamento elasto-plastico.
        /// </summary>
        public static string ConsiderPlasticBehavior {
            get {
                return ResourceManager.GetString("ConsiderPlasticBehavior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia.
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Resistenza a taglio del bulbo (kPa).
        /// </summary>
        public static string CustomBondStrength {
            get {
                return ResourceManager.GetString("CustomBondStrength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il tirante {0} utilizza un valore della resistenza a taglio del bulbo non automatico.
        ///Lo deve ricordare quando definisce il comportamento non lineare del muro affidato al modello ad appoggi multipli..
        /// </summary>
        public static string CustomBondStrengthMessage {
            get {
                return ResourceManager.GetString("CustomBondStrengthMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri di verifica del tirante.
        /// </summary>
        public static string CustomVerificationParameters {
            get {
                return ResourceManager.GetString("CustomVerificationParameters", resourceCulture);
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
        ///   Cerca una stringa localizzata simile a Ripartitore.
        /// </summary>
        public static string DistributionBeam {
            get {
                return ResourceManager.GetString("DistributionBeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a D (m).
        /// </summary>
        public static string DrillingDiameter {
            get {
                return ResourceManager.GetString("DrillingDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quota del piano fondazione (m).
        /// </summary>
        public static string ElevationOnFoundation {
            get {
                return ResourceManager.GetString("ElevationOnFoundation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lf (m).
        /// </summary>
        public static string FreeLength {
            get {
                return ResourceManager.GetString("FreeLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avanzati.
        /// </summary>
        public static string GroupAdvanced {
            get {
                return ResourceManager.GetString("GroupAdvanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione.
        /// </summary>
        public static string GroupPosition {
            get {
                return ResourceManager.GetString("GroupPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Metodo di iniezione.
        /// </summary>
        public static string GroutingMethod {
            get {
                return ResourceManager.GetString("GroutingMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ha waler.
        /// </summary>
        public static string HasWaler {
            get {
                return ResourceManager.GetString("HasWaler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva.
        /// </summary>
        public static string HeaderActive {
            get {
                return ResourceManager.GetString("HeaderActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fase.
        /// </summary>
        public static string HeaderStage {
            get {
                return ResourceManager.GetString("HeaderStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Micropali.
        /// </summary>
        public static string HelicalAnchor {
            get {
                return ResourceManager.GetString("HelicalAnchor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Interasse orizzontale (m).
        /// </summary>
        public static string HorizontalSpacing {
            get {
                return ResourceManager.GetString("HorizontalSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Input tabellare.
        /// </summary>
        public static string InputTabellare {
            get {
                return ResourceManager.GetString("InputTabellare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Q (kN).
        /// </summary>
        public static string LiveLoad {
            get {
                return ResourceManager.GetString("LiveLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I valori di default dei waler sono stati assegnati.
        /// </summary>
        public static string MessageBox_DefaultValuesAssigned {
            get {
                return ResourceManager.GetString("MessageBox_DefaultValuesAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file è già aperto in un&apos;altra applicazione..
        /// </summary>
        public static string MessageBox_FileIsOpen {
            get {
                return ResourceManager.GetString("MessageBox_FileIsOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Angolo non valido.
        /// </summary>
        public static string MessageBox_ImportAngleNotValid {
            get {
                return ResourceManager.GetString("MessageBox_ImportAngleNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Coordinata z non valida.
        /// </summary>
        public static string MessageBox_ImportZCoordinate {
            get {
                return ResourceManager.GetString("MessageBox_ImportZCoordinate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non sono presenti paramenti nel modello..
        /// </summary>
        public static string MessageBox_NoRetainingWalls {
            get {
                return ResourceManager.GetString("MessageBox_NoRetainingWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è possibile aggiungere una nuova riga.
        ///
        ///È possibile aggiungere righe solo utilizzando il pulsante &apos;+&apos; situato in basso a sinistra..
        /// </summary>
        public static string MessageBox_RowHelper {
            get {
                return ResourceManager.GetString("MessageBox_RowHelper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo tirante.
        /// </summary>
        public static string MessageBox_TiebackNewName {
            get {
                return ResourceManager.GetString("MessageBox_TiebackNewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tirante al di fuori dei limiti..
        /// </summary>
        public static string MessageBox_TiebackOutOfBoundaries {
            get {
                return ResourceManager.GetString("MessageBox_TiebackOutOfBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il paramento specificato non è nel modello..
        /// </summary>
        public static string MessageBox_TiebackWallElementNotExisting {
            get {
                return ResourceManager.GetString("MessageBox_TiebackWallElementNotExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Z non può essere vuoto..
        /// </summary>
        public static string MessageBox_TiebackZempty {
            get {
                return ResourceManager.GetString("MessageBox_TiebackZempty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il nome scelto deve essere diverso dai nomi esistenti..
        /// </summary>
        public static string MessageBox_WalerNameExists {
            get {
                return ResourceManager.GetString("MessageBox_WalerNameExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I valori Angolo e Z non possono essere vuoti..
        /// </summary>
        public static string MessageBox_WallAttributeEmpty {
            get {
                return ResourceManager.GetString("MessageBox_WallAttributeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è presente la paratia con nome {0} nel modello..
        /// </summary>
        public static string MessageBox_WallNotExist {
            get {
                return ResourceManager.GetString("MessageBox_WallNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il paramento specificato non esiste..
        /// </summary>
        public static string MessageBox_WallPlacement {
            get {
                return ResourceManager.GetString("MessageBox_WallPlacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuno dei muri nel file ha la stessa posizione (forward/backward) del tirante importato..
        /// </summary>
        public static string MessageBox_WallWithPlacementNotExist {
            get {
                return ResourceManager.GetString("MessageBox_WallWithPlacementNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Formato non corretto..
        /// </summary>
        public static string MessageBox_WrongFormat {
            get {
                return ResourceManager.GetString("MessageBox_WrongFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Soletta.
        /// </summary>
        public static string MessageGroutMaterial {
            get {
                return ResourceManager.GetString("MessageGroutMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tensione di preconfinamento.
        /// </summary>
        public static string MessagePreload {
            get {
                return ResourceManager.GetString("MessagePreload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica.
        /// </summary>
        public static string ModifyWaler {
            get {
                return ResourceManager.GetString("ModifyWaler", resourceCulture);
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
        ///   Cerca una stringa localizzata simile a No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lf fisso (%).
        /// </summary>
        public static string PercentLfix {
            get {
                return ResourceManager.GetString("PercentLfix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Permanenti.
        /// </summary>
        public static string PermanentAnchor {
            get {
                return ResourceManager.GetString("PermanentAnchor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il comportamento elasto plastico è stato sviluppato ed implementato all&apos;interno della suite per simulare nel modello ad appoggi multipli nonlineari il rilassamento delle molle orizzontali dovuto allo scorrimento del bulbo del tirante..
        /// </summary>
        public static string PlasticBehaviorMessage {
            get {
                return ResourceManager.GetString("PlasticBehaviorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica.
        /// </summary>
        public static string PopUpApply {
            get {
                return ResourceManager.GetString("PopUpApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Preconfinamento.
        /// </summary>
        public static string PreLoad {
            get {
                return ResourceManager.GetString("PreLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Qskin (kPa).
        /// </summary>
        public static string Qskin {
            get {
                return ResourceManager.GetString("Qskin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva resistenza a taglio del bulbo.
        /// </summary>
        public static string SaveCustomBondStrength {
            get {
                return ResourceManager.GetString("SaveCustomBondStrength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva comportamento elasto-plastico.
        /// </summary>
        public static string SavePlasticBehavior {
            get {
                return ResourceManager.GetString("SavePlasticBehavior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezione (inclinazione, spessore, modulo elastico e interasse).
        /// </summary>
        public static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string SectionNameDistributionBeam {
            get {
                return ResourceManager.GetString("SectionNameDistributionBeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo di sezione.
        /// </summary>
        public static string SectionTypeDistributionBeam {
            get {
                return ResourceManager.GetString("SectionTypeDistributionBeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sismica.
        /// </summary>
        public static string SeismicText {
            get {
                return ResourceManager.GetString("SeismicText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a S.
        /// </summary>
        public static string Si {
            get {
                return ResourceManager.GetString("Si", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Slave Node.
        /// </summary>
        public static string SlaveNode {
            get {
                return ResourceManager.GetString("SlaveNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dati.
        /// </summary>
        public static string TabData {
            get {
                return ResourceManager.GetString("TabData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dati Dipendenti.
        /// </summary>
        public static string TabStageDependentData {
            get {
                return ResourceManager.GetString("TabStageDependentData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dati Tirante.
        /// </summary>
        public static string TieBackData {
            get {
                return ResourceManager.GetString("TieBackData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista tiranti.
        /// </summary>
        public static string TiebackList {
            get {
                return ResourceManager.GetString("TiebackList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ULF (kN).
        /// </summary>
        public static string UltimateLoad {
            get {
                return ResourceManager.GetString("UltimateLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Paratia.
        /// </summary>
        public static string Wall {
            get {
                return ResourceManager.GetString("Wall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spostamenti terreno.
        /// </summary>
        public static string WallMovement {
            get {
                return ResourceManager.GetString("WallMovement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tirante.
        /// </summary>
        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a X (m).
        /// </summary>
        public static string X {
            get {
                return ResourceManager.GetString("X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Z (m).
        /// </summary>
        public static string Z {
            get {
                return ResourceManager.GetString("Z", resourceCulture);
            }
        }
    }
}
