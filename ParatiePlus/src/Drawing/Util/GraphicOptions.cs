using System.Collections.Generic;
using System.Windows;
using ParatieAnalysis.Result;
using System;
using QuaveVia;

namespace ParatiePlus.Drawing.Util
{
    /// <summary>
    /// Opzioni grafiche per analisi output
    /// </summary>
    public class GraphicOptions
    {
        #region Fields
        /// <summary>
        /// Keyed by result type. Every type that Draw(type) may be asked about must be registered
        /// in the constructor, or the query shows a message box and throws.
        /// </summary>
        private Dictionary<ResultType, bool> _drawResult;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GraphicOptions()
        {
            // Model parts default to visible. The helper markers (grid, snap points, click point)
            // and the analysis-only overlays default to hidden.
            DrawDesignSection = true;
            DrawTopLine = true;
            DrawWater = true;
            DrawSurcharges = true;
            DrawStructuralElement = true;
            DrawSoil = true;
            DrawLoads = true;
            DrawSoilColor = true;
            DrawSoilTexture = true;
            DrawGraph = true;
            DrawGraphColor = true;
            DrawEditCanvas = true;
            ConsiderDragAndDrop = true;
            DrawStageBackground = true;
            DrawStageGrid = false;
            DrawSnapPoint = false;
            DrawPoint = false;
            DrawZoom1_1 = true;
            DrawAnalysisStratigraphy = false;
            DrawAnalysisTopLine_Ka = false;
            DrawAnalysisTopLine_Kp = false;

            // Result diagrams all start hidden, and the user turns them on one by one. Properties
            // not assigned here keep the bool default of false, such as DrawSlipRestraintResult,
            // DrawElPlResult, DrawSeepageMesh and most slope stability flags.
            // DesignAssumptionIdAndStageIdForVspGraph is not assigned either, so it stays null.
            DrawEnvelopeResult = false;
            // The field has no initializer, so the map is created here, before the first Draw call
            // below needs it.
            if (_drawResult == null)
                _drawResult = new Dictionary<ResultType, bool>();
            // This list sets which types Draw(type) knows about. A new ResultType needs a line
            // here, and a title case in GetResultsDiagramRes if it gets a diagram.
            Draw(ResultType.DISPLACEMENT, false);
            Draw(ResultType.ZDISPLACEMENT, false);
            Draw(ResultType.BEAM_MOMENT, false);
            Draw(ResultType.BEAM_SHEAR, false);
            Draw(ResultType.BEAM_AXIAL, false);
            Draw(ResultType.SLAB_MOMENT, false);
            Draw(ResultType.SLAB_SHEAR, false);
            Draw(ResultType.BEAM_HOOP_FORCE, false);
            Draw(ResultType.SOIL_SIGMAH, false);
            Draw(ResultType.SOIL_SIGMAV, false);
            Draw(ResultType.SOIL_PORE, false);
            Draw(ResultType.SOIL_GRADIENT, false);
            Draw(ResultType.SOIL_USTAR, false);
            Draw(ResultType.SOIL_SU_A, false);
            Draw(ResultType.SOIL_APPCOHE_A, false);
            Draw(ResultType.SOIL_APPCOHE_P, false);
            Draw(ResultType.SOIL_SU_P, false);
            Draw(ResultType.ENVELOPE_RATIO_MOMENT_CAVER, false);
            Draw(ResultType.ENVELOPE_RATIO_SHEAR_CAVER, false);
            Draw(ResultType.ENVELOPE_CRACK_WIDTH, false);
            Draw(ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD, false);
            Draw(ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD, false);
            Draw(ResultType.AXIAL_LEFT_LEG, false);
            Draw(ResultType.AXIAL_RIGHT_LEG, false);
            Draw(ResultType.CWALL_MOMENT, false);
            Draw(ResultType.JOINT_PLASTIC_DEFORMATION, false);
            Draw(ResultType.JOINT_UNIT_SHEAR_FORCE, false);
            Draw(ResultType.ONE_LEG_MOMENT, false);
            Draw(ResultType.ONE_LEG_SHEAR, false);
            Draw(ResultType.SOIL_ZTAU, false);
            Draw(ResultType.ENVELOPE_RATIO_CONCRETE, false);
            Draw(ResultType.ENVELOPE_RATIO_REBAR, false);
            Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD, false);
            Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER, false);
            Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD, false);
            Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER, false);
            Draw(ResultType.SOIL_EVC, false);
            Draw(ResultType.SOIL_EUR, false);
            Draw(ResultType.SOIL_PEQ, false);
            Draw(ResultType.SOIL_KVC, false);
            Draw(ResultType.SOIL_KUR, false);
            Draw(ResultType.SOIL_EU, false);
            Draw(ResultType.SOIL_KU, false);
            DrawSpanBucklingResult = false;
            DrawSpanLateralResult = false;
            DrawWireResult = false;
            DrawCelaResult = false;
            DrawTrusResult = false;
            DrawSlabResult = false;
            DrawThrustResult = false;
            DrawSeepageIsoExcessPressures = false;
            DrawSeepageIsoTotalPressures = false;
            DrawSeepageContourPressures = false;
            DrawSeepageArrows = false;
            DrawExtraInfo = true;
            IsGraphAPrintableVersion = false;
            DrawGraphAxisX = true;
            DrawGraphAxisZ = false;
            DrawGraphGrid = true;
            DrawGraphMinMax = true;
            IsStageAPrintableVersion = false;
            // Starts empty rather than null, so callers can add pairs straight away.
            DesignAssumptionIdAndStageIdForEnvelopeGraph = new List<Tuple<int, int>>();
            DrawSoilSummaryTable = true;
            DrawSlopeStabilitySliceEiForces = false;
            DrawSlopeStabilitySliceXiForces = false;
            DrawSlopeStabilitySliceSmForces = false;
            DrawSlopeStabilitySliceNpForces = false;
        }
        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Disegna la sezione di progetto (fondo scavo, pareti, ...)
        /// </summary>
        public bool DrawDesignSection { get; set; }

        /// <summary>
        /// Disegna la profilo del piano campagna (topline)
        /// </summary>
        public bool DrawTopLine { get; set; }

        /// <summary>
        /// Disegna le linee freatiche
        /// </summary>
        public bool DrawWater { get; set; }

        /// <summary>
        /// Disegna i carichi superficiali
        /// </summary>
        public bool DrawSurcharges { get; set; }

        /// <summary>
        /// Disegna gli elementi strutturali
        /// </summary>
        public bool DrawStructuralElement { get; set; }

        /// <summary>
        /// Disegna gli strati di terreno
        /// </summary>
        public bool DrawSoil { get; set; }

        /// <summary>
        /// Disegna il terreno colorato con la legenda indicata
        /// </summary>
        public bool DrawSoilColor { get; set; }

        /// <summary>
        /// Disegna il terreno colorato con la tessitura
        /// </summary>
        public bool DrawSoilTexture { get; set; }

        /// <summary>
        /// Disegna un riquadro con grafici di spostamento, momento, taglio, forza normale
        /// </summary>
        public bool DrawGraph { get; set; }

        /// <summary>
        /// Canvas colorato
        /// </summary>
        public bool DrawGraphColor { get; set; }

        /// <summary>
        /// Disegna gli oggetti di input che si possono modificare direttamente sul 
        /// canvas della paratia
        /// </summary>
        public bool DrawEditCanvas { get; set; }

        /// <summary>
        /// Considera (o no) gli eventuali spostamenti degli oggetti per il drawing
        /// </summary>
        public bool ConsiderDragAndDrop { get; set; }

        /// <summary>
        /// Disegna uno sfondo nelle fasi
        /// </summary>
        public bool DrawStageBackground { get; set; }

        /// <summary>
        /// Disegna una griglia nelle fasi
        /// </summary>
        public bool DrawStageGrid { get; set; }

        /// <summary>
        /// Disegna i punti che risultano punti di snap
        /// </summary>
        public bool DrawSnapPoint { get; set; }

        /// <summary>
        /// Disegna il punto in cui è stato fatto click
        /// </summary>
        public bool DrawPoint { get; set; }

        /// <summary>
        /// Disegna rettangolo 1 m x 1 m
        /// </summary>
        public bool DrawZoom1_1 { get; set; }

        /// <summary>
        /// Disegna la stratigrafia nell'analisi (possibilmente diversa da quella fisica della paratia -> <see cref="DrawSoil"/>)
        /// </summary>
        public bool DrawAnalysisStratigraphy { get; set; }

        /// <summary>
        /// Disegna profilo attivo kA nella spalla di terreno nell'analisi
        /// </summary>
        public bool DrawAnalysisTopLine_Ka { get; set; }

        /// <summary>
        /// Disegna profilo passivo kp nella spalla di terreno nell'analisi
        /// </summary>
        public bool DrawAnalysisTopLine_Kp { get; set; }

        /// <summary>
        /// True per disegnare i risultati dell'inviluppo generale sulla paratia
        /// </summary>
        public bool DrawEnvelopeResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sul tirante
        /// </summary>
        public bool DrawWireResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sul collegamento armato
        /// </summary>
        public bool DrawSlipRestraintResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sulla puntone\trave
        /// </summary>
        public bool DrawCelaResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sul tralicciato
        /// </summary>
        public bool DrawTrusResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sull'elemento Elpl
        /// </summary>
        public bool DrawElPlResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle forze sulla soletta
        /// </summary>
        public bool DrawSlabResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato delle spinte
        /// </summary>
        public bool DrawThrustResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato dell'instabilita' per buckling
        /// </summary>
        public bool DrawSpanBucklingResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato dei controlli di instabilita' laterale
        /// </summary>
        public bool DrawSpanLateralResult { get; set; }

        /// <summary>
        /// True per disegnare il risultato di isopiezometrica delle sovrapressioni da analisi di filtrazione
        /// </summary>
        public bool DrawSeepageIsoExcessPressures { get; set; }

        /// <summary>
        /// True per disegnare il risultato di isopiezometrica totali da analisi di filtrazione
        /// </summary>
        public bool DrawSeepageIsoTotalPressures { get; set; }

        /// <summary>
        /// True per disegnare il risultato dei contorni di sovrapressioni da analisi di filtrazione su MESH
        /// </summary>
        public bool DrawSeepageContourPressures { get; set; }

        /// <summary>
        /// True per disegnare le frecce orientate dei moduli velocità da analisi di filtrazione su MESH
        /// </summary>
        public bool DrawSeepageArrows { get; set; }

        /// <summary>
        /// Disegna la mesh analisi di filtrazione
        /// </summary>
        public bool DrawSeepageMesh { get; set; }

        /// <summary>
        /// Scrive nell'analisi eventuali informazioni extra
        /// </summary>
        public bool DrawExtraInfo { get; set; }

        /// <summary>
        /// Disegna i carichi
        /// </summary>
        public bool DrawLoads { get; set; }

        /// <summary>
        /// Disegna le condizioni al contorno
        /// </summary>
        public bool DrawBoundaryConditions { get; set; }

        /// <summary>
        /// True to draw the slope stability conditions. Not set in the constructor, so it starts
        /// false.
        /// </summary>
        public bool DrawSlopeStabilityConditions { get; set; }

        /// <summary>
        /// True to draw the slope stability results. Starts false.
        /// </summary>
        public bool DrawResultSlopeStability { get; set; }

        /// <summary>
        /// True per disegnare le superfici critiche
        /// </summary>
        public bool DrawSlopeStabilityCriticalSurfaces { get; set; }

        /// <summary>
        /// True per disegnare i risultati delle superfici critiche
        /// </summary>
        public bool DrawResultSlopeStabilityCriticalSurface { get; set; }

        /// <summary>
        /// True per disegnare le superfici di contorno Fs
        /// </summary>
        public bool DrawSlopeStabilityFoSContour { get; set; }

        /// <summary>
        /// True per disegnare le forze Ei
        /// </summary>
        public bool DrawSlopeStabilitySliceEiForces { get; set; }

        /// <summary>
        /// True per disegnare le forze Xi
        /// </summary>
        public bool DrawSlopeStabilitySliceXiForces { get; set; }

        /// <summary>
        /// True per disegnare le forze Np
        /// </summary>
        public bool DrawSlopeStabilitySliceNpForces { get; set; }

        /// <summary>
        /// True per disegnare le forze Sm
        /// </summary>
        public bool DrawSlopeStabilitySliceSmForces { get; set; }

        /// <summary>
        /// True per disegnare una tabella di riepilogo dei terreni usati nell'analisi
        /// </summary>
        public bool DrawSoilSummaryTable { get; set; }

        /// <summary>
        /// True per disegnare il risultato dei cedimenti
        /// </summary>
        public bool DrawSettlementKJHH { get; set; }

        /// <summary>
        /// True per disegnare il risultato dei cedimenti
        /// </summary>
        public bool DrawSettlementPPLUS { get; set; }

        /// <summary>
        /// True per disegnare il risultato dei cedimenti Boone Westland
        /// </summary>
        public bool DrawSettlementBooneWestland { get; set; }


        #endregion

        #region Graphic Option

        /// <summary>
        /// True stampa versione A del diagramma risultato
        /// </summary>
        public bool IsGraphAPrintableVersion { get; set; }

        /// <summary>
        /// True disegna la griglia del diagramma di risultato
        /// </summary>
        public bool DrawGraphGrid { get; set; }

        /// <summary>
        /// True stampa l'asse x del diagramma di risultato
        /// </summary>
        public bool DrawGraphAxisX { get; set; }

        /// <summary>
        /// True stampa l'asse z del diagramma di risultato
        /// </summary>
        public bool DrawGraphAxisZ { get; set; }

        /// <summary>
        /// True stampa i massimi e minimi nel diagramma di risultato
        /// </summary>
        public bool DrawGraphMinMax { get; set; }

        /// <summary>
        /// True indica la versione stampabile della fase
        /// </summary>
        public bool IsStageAPrintableVersion { get; set; }

        /// <summary>
        /// Contiene una lista di coppie rappresentante l'Id dell'ipotesi di progetto e l'Id della fase di cui si 
        /// vuole disegnare il diagramma dell'inviluppo.
        /// </summary>
        public List<Tuple<int, int>> DesignAssumptionIdAndStageIdForEnvelopeGraph { get; set; }
        /// <summary>
        /// Contiene una lista di tuple rappresentante l'Id dell'ipotesi di progetto, l'Id della fase e la lista
        /// dei risultati di stabilita' del pendio da disegnare.
        /// </summary>
        public List<Tuple<int, int, List<SlopeStabilityResults>>> DesignAssumptionIdAndStageIdForVspGraph { get; set; }

        #endregion GRAPHIC OPTIONS

        #region Result

        /// <summary>
        /// Indica se disegnare o no i risultati tipo
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Draw(ResultType type)
        {
            // Only types registered with the setter are answered. An unregistered type is a hard
            // error and not a silent false.
            if (_drawResult.ContainsKey(type))
                return _drawResult[type];
            // A modal box is shown before the exception, so this must run on the WPF UI thread.
            // Callers also get a NotSupportedException after the user dismisses the box.
            MessageBox.Show("GraphicOptions.Draw: type " + type.ToString() + " unknown");
            throw new NotSupportedException("GraphicOptions.Draw");
        }

        /// <summary>
        /// indica se disegnare o no i risultati tipo
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Draw(ResultType type, bool value)
        {
            // Adds or overwrites the entry. Setting the same type twice keeps the last value and
            // never throws on a duplicate.
            if (_drawResult.ContainsKey(type))
                _drawResult[type] = value;
            else
                _drawResult.Add(type, value);
        }

        /// <summary>
        /// Restituisce il titolo del diagramma del risultato.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetResultsDiagramRes(ResultType type)
        {
            // Maps each result type to its diagram title. Most titles come from the localized
            // resources. The homogenized soil and Peq types return fixed symbols that stay the
            // same in every language.
            switch (type)
            {
                case ResultType.DISPLACEMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleYDisplacement;

                case ResultType.ZDISPLACEMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleZDisplacement;

                case ResultType.AXIAL_LEFT_LEG:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleAxialLeft;
                case ResultType.AXIAL_RIGHT_LEG:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleAxialRight;
                case ResultType.CWALL_MOMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCwallMoment;
                case ResultType.JOINT_PLASTIC_DEFORMATION:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleJointDeformation;
                case ResultType.JOINT_UNIT_SHEAR_FORCE:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleJointForce;
                case ResultType.ONE_LEG_MOMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleOneLegMoment;
                case ResultType.ONE_LEG_SHEAR:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleOneLegShear;

                case ResultType.SOIL_SIGMAH:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilSigmah;
                case ResultType.SOIL_SIGMAV:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilSigmav;
                case ResultType.SOIL_ZTAU:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilZtau;
                case ResultType.SOIL_PORE:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilPore;
                case ResultType.SOIL_GRADIENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilGradient;
                case ResultType.SOIL_USTAR:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilUstar;
                case ResultType.SOIL_SU_A:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilSuA;
                case ResultType.SOIL_SU_P:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilSuP;
                case ResultType.SOIL_EVC:
                    return "Evc";
                case ResultType.SOIL_EUR:
                    return "Eur";
                case ResultType.SOIL_KVC:
                    return "Kvc";
                case ResultType.SOIL_KUR:
                    return "Kur";
                case ResultType.SOIL_EU:
                    return "Eu";
                case ResultType.SOIL_KU:
                    return "Ku";
                case ResultType.SOIL_PEQ:
                    return "Peq";
                case ResultType.BEAM_MOMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleBeamMoment;
                case ResultType.BEAM_SHEAR:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleBeamShear;
                case ResultType.SLAB_MOMENT:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSlabMoment;
                case ResultType.SLAB_SHEAR:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSlabShear;
                case ResultType.BEAM_HOOP_FORCE:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleBeamHoopForce;
                case ResultType.BEAM_AXIAL:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleBeamAxial;

                case ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSteelRatioMoment;
                case ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSteelRatioShear;
                case ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCaverRatioMoment;
                case ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCaverRatioShear;
                case ResultType.ENVELOPE_CRACK_WIDTH:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCrackWidth;
                case ResultType.ENVELOPE_RATIO_CONCRETE:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCaverRatioConcrete;
                case ResultType.ENVELOPE_RATIO_REBAR:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleCaverRatioRebar;
                case ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD:
                    // The capacity envelope types have no title. Asking for one shows a box and
                    // throws, so they must not reach a diagram that needs a title.
                    MessageBox.Show("GraphicOptions.GetResultsDiagramRes: ENVELOPE_MOMENT_CAPACITY_STEELWORLD unknown");
                    throw new NotSupportedException("GraphicOptions.GetResultsDiagramRes: ENVELOPE_MOMENT_CAPACITY_STEELWORLD unknown");
                case ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD:
                    MessageBox.Show("GraphicOptions.GetResultsDiagramRes: ENVELOPE_SHEAR_CAPACITY_STEELWORLD unknown");
                    throw new NotSupportedException("GraphicOptions.GetResultsDiagramRes: ENVELOPE_SHEAR_CAPACITY_STEELWORLD unknown");
                case ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER:
                    MessageBox.Show("GraphicOptions.GetResultsDiagramRes: ENVELOPE_MOMENT_CAPACITY_CAVER unknown");
                    throw new NotSupportedException("GraphicOptions.GetResultsDiagramRes: ENVELOPE_MOMENT_CAPACITY_CAVER unknown");
                case ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER:
                    MessageBox.Show("GraphicOptions.GetResultsDiagramRes: ENVELOPE_SHEAR_CAPACITY_CAVER unknown");
                    throw new NotSupportedException("GraphicOptions.GetResultsDiagramRes: ENVELOPE_SHEAR_CAPACITY_CAVER unknown");
                case ResultType.SOIL_APPCOHE_A:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilAppcoheA;
                case ResultType.SOIL_APPCOHE_P:
                    return ParatiePlusLocalization.ResultsDiagramRes.TitleSoilAppcoheP;
                // Any type without a case, including new enum members, also shows a box and
                // throws.
                default:
                    MessageBox.Show("GraphicOptions.GetResultsDiagramRes: " + type.ToString() + " unknown");
                    throw new NotSupportedException("GraphicOptions.GetResultsDiagramRes " + type.ToString());
            }
        }

        #endregion Result
    }
}
