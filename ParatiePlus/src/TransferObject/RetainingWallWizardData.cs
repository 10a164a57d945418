/*
 * Holds the inputs and outputs of a retaining wall wizard as a set of settable properties with no
 * logic of their own. These cover geometry, surcharge, two soils, toe depth choices, and tieback,
 * strut and waler settings, with per-entry data kept as RetainingWallWizardTiebackData items in
 * Tiebacklist. The constructor gives every property except Section a starting value, so code
 * reading a new instance can use those members without null checks. Each property carries
 * DataMember with EmitDefaultValue = false, the data-contract setting that leaves out members
 * holding their type default, such as null or false.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ParatiePlus.TransferObject
{
    public class RetainingWallWizardData
    {
        /// <summary>
        /// Geometry and output lengths start as new PhysicalLength() with no value passed. The
        /// wizard parameters get explicit numbers: Allowable_Ic 0.3, TypLateralThrustRatio 0.5,
        /// TiebackAngle 25, TiebackRefAlpha 1, and 0 for B1, B2, H1, TiebackMaxForce,
        /// ExtraExcavation and MaxStrutSlenderness. Changing a number here changes the starting
        /// point of every new instance.
        /// </summary>
        public RetainingWallWizardData()
        {
            Wizard = RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION;
            Xmin_Rwall = new PhysicalLength();
            Xmax_Rwall = new PhysicalLength();
            Xwall_Rwall = new PhysicalLength();
            Xwall2_Rwall = new PhysicalLength();
            Ztop_Rwall = new PhysicalLength();
            Zwt_Rwall = new PhysicalLength();
            Zbase_Rwall = new PhysicalLength();
            He_Rwall = new PhysicalLength();
            H0_Rwall = new PhysicalLength();
            Hs_Rwall = new PhysicalLength();
            Dwt_Rwall = new PhysicalLength();
            B1 = new PhysicalLength(0.0);
            B2 = new PhysicalLength(0.0);
            H1 = new PhysicalLength(0.0);
            Q_Rwall = new PhysicalPressure();
            // Both soils start as new Soil objects rather than null, so the top and bottom soil
            // can be edited in place on a new instance.
            TopSoil_Rwall = new Soil();
            ZSoilChange_Rwall = new PhysicalLength();
            BottomSoil_Rwall = new Soil();
            // Starts empty. RetainingWallWizardTiebackData has an empty constructor, so entries
            // added later bring no defaults of their own.
            Tiebacklist = new List<RetainingWallWizardTiebackData>();
            Allowable_Ic = new PhysicalPure(0.3);
            TypLateralThrustRatio = new PhysicalPure(0.5);
            Dtoe_Rwall = new PhysicalLength();
            UserDtoe_Rwall = new PhysicalLength();
            // UserDtoe_Rwall is set up even while UseUserDtoe is false, so turning the flag on
            // never meets a null length.
            UseUserDtoe = false;
            Wall_Eqv_thk = new PhysicalLength();
            TiebackAngle = new PhysicalAngle(25);
            TiebackDrillingDiameter = new PhysicalLength();
            TiebackHorizontaleSpacing = new PhysicalLength();
            StrutHorizontaleSpacing = new PhysicalLength();
            StrutPrestress = false;
            TiebackRefResistance = new PhysicalPressure();
            TiebackRefAlpha = new PhysicalPure(1);
            TiebackMaxForce = new PhysicalForce(0);
            ExtraExcavation = new PhysicalLength(0);
            GenerateWalers = false;
            // WalerOption and WalerSteelMaterial get values even though GenerateWalers starts as
            // false, so they are ready if walers are turned on.
            WalerOption = RetainingWallWizardWalerOptionEnum.ALL;
            WalerSteelMaterial = new SteelMaterial();
            MaxStrutSlenderness = new PhysicalPure(0);
        }

        [DataMember(EmitDefaultValue = false)]
        public RetainingWallWizardEnum Wizard { get; set; }

        //geometria

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Xmin_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Xmax_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Xwall_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Xwall2_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Ztop_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Zwt_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Zbase_Rwall { get; set; }

        //da qua in poi sono di output

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength He_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength H0_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Hs_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Dwt_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength B1 { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength B2 { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength H1 { get; set; }

        //sovraccarico

        [DataMember(EmitDefaultValue = false)]
        public PhysicalPressure Q_Rwall { get; set; }

        //parametri di input

        [DataMember(EmitDefaultValue = false)]
        public Soil TopSoil_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength ZSoilChange_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Soil BottomSoil_Rwall { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<RetainingWallWizardTiebackData> Tiebacklist { get; set; }

        //troviamo dai valori elencati negli input il seguente valore
        [DataMember(EmitDefaultValue = false)]
        public PhysicalPure Allowable_Ic { get; set; }

        /// <summary>
        /// TypLateralThrustRatio and Allowable_Ic are plain PhysicalPure values set to 0.5 and 0.3
        /// by the constructor; nothing in this class recomputes them when other inputs change.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public PhysicalPure TypLateralThrustRatio { get; set; }


        //valori di output

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Dtoe_Rwall { get; set; }

        //valori di input non output

        //1 valore di prop toe di default ma puo essere modificat ocon un wizard
        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength UserDtoe_Rwall { get; set; }

        //bool se l'utente vuole prop toe personalizzato quindi nel caso uso user dtoe invece del automatico
        [DataMember(EmitDefaultValue = false)]
        public bool UseUserDtoe { get; set; }

        //variabile che capisce quando si fa il wizard se deve tenere in conto che il wall è equivalente o massiccio
        //serve quando in wall data metto uno spessore maggiore di uno
        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength Wall_Eqv_thk { get; set; }

        //sezione usata dal pali jet e diaframmi
        [DataMember(EmitDefaultValue = false)]
        public GeneralSection Section { get; set; }

        // tutti i dati degli ancoraggi
        [DataMember(EmitDefaultValue = false)]
        public PhysicalAngle TiebackAngle { get; set; }

        /// <summary>
        /// No DataMember Name is given, so under data-contract serialization the member name is the
        /// property name as spelled, Horizontale included; renaming the property changes its
        /// serialized name.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength TiebackHorizontaleSpacing { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength StrutHorizontaleSpacing { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength TiebackDrillingDiameter { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalPressure TiebackRefResistance { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalPure TiebackRefAlpha { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalForce TiebackMaxForce { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalLength ExtraExcavation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool GenerateWalers { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool StrutPrestress { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public PhysicalPure MaxStrutSlenderness { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public RetainingWallWizardWalerOptionEnum WalerOption { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public SteelMaterial WalerSteelMaterial { get; set; }
    }
}
