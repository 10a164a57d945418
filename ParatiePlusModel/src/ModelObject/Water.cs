using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Groundwater settings for both wall sides, the seepage inspectors, and the boundary
    /// conditions for the FLAC filtration analysis.
    /// </summary>
    public class Water : BaseModelObject
    {
        public Water() : base()
        {
            // All lists and quantities are created here so callers never see null after default
            // construction. WaterLinePoints is the exception and stays null until it is set.
            this.WaterLineParts = new List<WaterLinePart>();
            this.WellPointList = new List<WellPoint>();
            this.ZBalanceLeft = new PhysicalLength();
            this.ZBalanceRight = new PhysicalLength();
            this.WaterSurchargeLeftWallValue = new PhysicalLoad();
            this.WaterSurchargeRightWallValue = new PhysicalLoad();
            // Pressures follow the water lines automatically by default. Clearing a flag keeps the
            // user's pressure points for that side.
            this.UpdateLeftPressureFlag = true;
            this.UpdateRightPressureFlag = true;
            this.WaterTablePressureWallLeft_SideLeft = new List<PointZP>();
            this.WaterTablePressureWallLeft_SideRight = new List<PointZP>();
            this.WaterTablePressureWallRight_SideLeft = new List<PointZP>();
            this.WaterTablePressureWallRight_SideRight = new List<PointZP>();
            this.FluxViewPorts = new List<ViewPort>();
            this.PressureInspectors = new List<ViewPort>();
            this.PipingInspectors = new List<ViewPort>();
            this.WaterLoweringValue = new PhysicalLength();

            // By default no zero-pressure condition is applied on top, and both lateral edges are
            // symmetric.
            this.Flac_ZeroPressureOnTopLeft = false;
            this.Flac_ZeroPressureOnTopMiddle = false;
            this.Flac_ZeroPressureOnTopRight = false;

            this.Flac_LeftBoundaryCondition = EdgeBoundaryConditionEnum.SYMMETRIC;
            this.Flac_RightBoundaryCondition = EdgeBoundaryConditionEnum.SYMMETRIC;
        }

        public Water(int id) : this() {
            this.Id = id;
        }

        public WaterTypeEnum WaterType { get; set; }

        /// <summary>
        /// Well Point
        /// </summary>
        public List<WellPoint> WellPointList { get; set; }

        /// <summary>
        /// Water line part list
        /// </summary>
        public List<WaterLinePart> WaterLineParts { get; set; }

        /// <summary>
        /// For Spost water level
        /// </summary>
        public bool SameMiddleWaterLineElevation { get; set; }

        /// <summary>
        /// Activate Filtration analysis
        /// </summary>
        public bool UseFiltrationAnalysis { get; set; }

        /// <summary>
        /// Filtration property (only for FLAC case)
        /// </summary>
        private FiltrationProperty filtrationProperty;
        /// <summary>
        /// Created lazily with a new Guid when first read, so deserialized objects missing this
        /// element still return a usable instance.
        /// </summary>
        public FiltrationProperty FiltrationProperty
        {
            get {
                if (filtrationProperty == null)
                    filtrationProperty = new FiltrationProperty(GuidGenerator.GenerateNewGuid());
                return filtrationProperty;
            }
            set {
                filtrationProperty = value;
            }
        }

        /// <summary>
        /// The seepage mesh is not written to XML and must be rebuilt after loading.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public SeepageMesh Mesh { get; set; }

        /// <summary>
        /// Determina se il rivestimento è applicato per la parete di sinistra
        /// </summary>
        public bool LiningLeftWall { get; set; }

        /// <summary>
        /// Determina se il rivestimento è applicato per la parete di destra
        /// </summary>
        public bool LiningRightWall { get; set; }

        /// <summary>
        /// Power surcharge left wall
        /// </summary>
        public bool WaterSurchargeLeftWall { get; set; }

        /// <summary>
        /// Power surcharge right wall
        /// </summary>
        public bool WaterSurchargeRightWall { get; set; }

        /// <summary>
        /// Power surcharge value left wall
        /// </summary>
        public PhysicalLoad WaterSurchargeLeftWallValue { get; set; }

        /// <summary>
        /// Power surcharge value right wall
        /// </summary>
        public PhysicalLoad WaterSurchargeRightWallValue { get; set; }

        /// <summary>
        /// Setta lo zeroSpinta alla multiple delle z del concio laterale sinistro
        /// </summary>
        public bool ZBalanceLeftBottomFlag { get; set; }

        /// <summary>
        /// Questo valore rappresenta la profondità alla quale colcolare la spinta
        /// di acqua a sinistra
        /// </summary>
        public PhysicalLength ZBalanceLeft { get; set; }

        /// <summary>
        /// Setta lo zeroSpinta alla multiple delle z del concio laterale destro
        /// </summary>
        public bool ZBalanceRightBottomFlag { get; set; }

        /// <summary>
        /// Questo valore rappresenta la profondità alla quale colcolare la spinta
        /// di acqua a destra
        /// </summary>
        public PhysicalLength ZBalanceRight { get; set; }

        /// <summary>
        /// Aggiorna in automatico le pressioni a sinistra in funzione delle linee di falda.
        /// </summary>
        public bool UpdateLeftPressureFlag { get; set; }

        /// <summary>
        /// Aggiorna in automatico le pressioni a destra in funzione delle linee di falda.
        /// </summary>
        public bool UpdateRightPressureFlag { get; set; }

        /// <summary>
        /// Variabile che identifica il valore di abbassamento falda fissato dall'utente, in alternativa
        /// alla lettura del file .gef di valle.
        /// </summary>
        public PhysicalLength WaterLoweringValue { get; set; }

        /// <summary>
        /// Flag è settato a true se l'utente agisce sull'abbassamento falda globale (valle).
        /// Oppure l'altezza scavo non è stata trovata e quindi viene settato il flag in automatico
        /// ad un valore utenti.
        /// </summary>
        public bool WaterLoweringFlag { get; set; }

        /// <summary>
        /// Pressure profiles as depth and pressure points, one list for each side of each wall. For
        /// example, WallLeft_SideRight is the right face of the left wall.
        /// </summary>
        public List<PointZP> WaterTablePressureWallLeft_SideLeft { get; set; }

        public List<PointZP> WaterTablePressureWallLeft_SideRight { get; set; }

        public List<PointZP> WaterTablePressureWallRight_SideLeft { get; set; }

        public List<PointZP> WaterTablePressureWallRight_SideRight { get; set; }

        /// <summary>
        /// Equivalent of WaterLineParts but expressed with coordinates
        /// </summary>
        public List<PointXZ> WaterLinePoints { get; set; }

        /// <summary>
        /// Collection of ViewPort
        /// </summary>
        public List<ViewPort> FluxViewPorts { get; set; }

        /// <summary>
        /// Collection of ViewPort
        /// </summary>
        public List<ViewPort> PressureInspectors { get; set; }

        /// <summary>
        /// Collection of ViewPort
        /// </summary>
        public List<ViewPort> PipingInspectors { get; set; }

        /// <summary>
        /// Boundary condition
        /// </summary>
        public EdgeBoundaryConditionEnum Flac_LeftBoundaryCondition { get; set; }

        public EdgeBoundaryConditionEnum Flac_RightBoundaryCondition { get; set; }

        public bool Flac_UseLeftHorizontalCondition { get; set; }

        public bool Flac_ZeroPressureOnTopLeft { get; set; }

        public bool Flac_UseMiddleHorizontalCondition { get; set; }

        public bool Flac_ZeroPressureOnTopMiddle { get; set; }

        public bool Flac_UseRightHorizontalCondition { get; set; }

        public bool Flac_ZeroPressureOnTopRight { get; set; }
    }
}
