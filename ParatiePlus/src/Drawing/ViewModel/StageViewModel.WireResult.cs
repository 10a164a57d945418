/*
 * Rebuilds the drawing objects that show analysis results for the structural elements the stage's
 * parent reports as visible. When the envelope option is on, it reads design assumption and stage
 * id pairs from the application-wide graphic options and asks the analysis service for envelope
 * results per element. Otherwise it sorts the visible elements by concrete type and reads each
 * one's result for the current stage under a single design assumption. Each non-null result entry
 * and its unit strings go, with the shared geometry info and the four canvases, into a result
 * drawing object in one of several list properties. Slab results are kept only when the activation
 * service reports the slab active in the current stage.
 */
using ActiproSoftware.Windows;
using ParatieAnalysis.Output;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Conversion = ParatieAnalysis.Utils.Conversion;


namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {

        #region Methods - Public

        /// <summary>
        /// The method returns nothing: its output is the list properties it fills. It reads _stage,
        /// _geometryInfo, _graphicOptions and the four canvas properties, so these must be set
        /// before it is called.
        /// </summary>
        public void DrawResultWire()
        {
            // A design assumption held by this view model wins; the application-wide current one
            // is used only when the field is null.
            DesignAssumption currentDesignAssumption = _currentDesignAssumption != null ? _currentDesignAssumption : ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // Every list is replaced before any option is checked, so a call with result drawing
            // off or no design assumption leaves all of them empty instead of keeping objects from
            // an earlier call.
            ResultWireDOList = new List<ResultWireDO>();
            ResultCelaDOList = new List<ResultCelaDO>();
            ResultTrusDOList = new List<ResultTrusDO>();
            ResultAnnularRingDOList = new List<ResultAnnularRingDO>();
            ResultSlabSummaryDOList = new List<ResultSlabSummaryDO>();
            ResultSlipRestraintDOList = new List<ResultSlipRestraintDO>();
            // Nothing is gathered unless wire results are enabled and a design assumption was
            // found. In the envelope branch the design assumption only passes this gate; the ids
            // used there come from the envelope pair list.
            if (_graphicOptions.DrawWireResult && _graphicOptions.DrawWireResult && currentDesignAssumption != null)
            {
                // Envelope mode combines results over several design assumption and stage pairs
                // rather than showing one stage.
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    // Read from the application-wide graphic options rather than _graphicOptions,
                    // so the selected pairs are the same for every stage view. Item1 of each tuple
                    // is a design assumption id and Item2 a stage id.
                    List<Tuple<int, int>> DesignAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                    // With no pairs selected the envelope branch adds nothing and the lists stay
                    // empty; there is no fall back to single-stage results.
                    if (DesignAssumptionIdAndStageIdForEnvelopeGraph != null && DesignAssumptionIdAndStageIdForEnvelopeGraph.Count > 0)
                    {
                        // daIds is deduplicated but stageIds keeps one entry per pair, so pairs
                        // (1,10), (1,11), (2,10) give daIds [1,2] and stageIds [10,11,10].
                        List<int> daIds = new List<int>();
                        List<int> stageIds = new List<int>();
                        if (DesignAssumptionIdAndStageIdForEnvelopeGraph != null)
                            foreach (Tuple<int, int> tuple in DesignAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                if (!daIds.Contains(tuple.Item1))
                                    daIds.Add(tuple.Item1);
                                stageIds.Add(tuple.Item2);
                            }
                        // GetVisibleStructuralElementList is called again at the start of each
                        // loop below, so each pass walks whatever list that call returns at that
                        // moment.
                        if (_stage.Parent.GetVisibleStructuralElementList() != null)
                        {
                            // Each variable holds the service for the element currently in its
                            // loop and is overwritten for the next element.
                            ParatieAnalysis.Service.ParatieWireResultService paratieWireResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieElplResultService paratieElplResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieCelaResultService paratieCelaResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieTrussResultService paratieTrussResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieSlabResultService paratieSlabResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieCslipResultService paratieCslipResultServiceForEnvelope = null;
                            ParatieAnalysis.Service.ParatieAnnularRingResultService paratieAnnularRingResultServiceForEnvelope = null;

                            // Every element attached to a wall is offered to each result kind's
                            // service in turn, and no element type is tested here; whether a
                            // service and an entry come back decides which list, if any, gets a
                            // drawing object.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    // The stage ids, parent and deduplicated design assumption ids
                                    // select the envelope; the last argument is true here and
                                    // false in the single-stage lookups.
                                    paratieWireResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieWireResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieWireResultServiceForEnvelope != null)
                                    {
                                        // The envelope itself is keyed by the element's wall id
                                        // and the full pair list rather than the two split id
                                        // lists.
                                        Entry entry = paratieWireResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uom = paratieWireResultServiceForEnvelope.GetWireUom();
                                        if (entry != null)
                                        {
                                            // Every drawing object gets the same geometry info and
                                            // the same four canvases; only the entry, element and
                                            // unit string differ.
                                            ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, bse, uom);
                                            ResultWireDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                            // Slip restraint envelope results also go into ResultWireDOList and
                            // use ResultWireDO, with the slip unit string, so one element can add
                            // an object here and another in the wire pass above.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    paratieCslipResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCslipResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieCslipResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieCslipResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uom = paratieCslipResultServiceForEnvelope.GetCslipUom();
                                        if (entry != null)
                                        {
                                            ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, bse, uom);
                                            ResultWireDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                            // Elpl envelope results share ResultWireDOList and ResultWireDO as
                            // well, after the wire and slip passes, which sets their place in the
                            // list.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    paratieElplResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieElplResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieElplResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieElplResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uom = paratieElplResultServiceForEnvelope.GetElplUom();
                                        if (entry != null)
                                        {
                                            ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, bse, uom);
                                            ResultWireDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                            // Cela results get their own list and drawing type, which takes
                            // separate force and moment unit strings.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    paratieCelaResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCelaResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieCelaResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieCelaResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uomForce = paratieCelaResultServiceForEnvelope.GetCelaForceUom();
                                        string uomMoment = paratieCelaResultServiceForEnvelope.GetCelaMomentUom();
                                        if (entry != null)
                                        {
                                            ResultCelaDO rwdo = new ResultCelaDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, bse, uomForce, uomMoment);
                                            ResultCelaDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                            // ResultAnnularRingDO is constructed with the element, the entry and
                            // the force unit string.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    paratieAnnularRingResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieAnnularRingResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieAnnularRingResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieAnnularRingResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uomForce = paratieAnnularRingResultServiceForEnvelope.GetAnnularRingForceUom();
                                        string uomMoment = paratieAnnularRingResultServiceForEnvelope.GetAnnularRingMomentUom();
                                        if (entry != null)
                                        {
                                            ResultAnnularRingDO rwdo = new ResultAnnularRingDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, bse, uomForce);
                                            ResultAnnularRingDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                            // Truss results can yield two drawing objects per element: one drawn
                            // against the left wall and, for a strut, a second against the right
                            // wall.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse.Wall != null)
                                {
                                    paratieTrussResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieTrussResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieTrussResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieTrussResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uom = paratieTrussResultServiceForEnvelope.GetTrusUom();
                                        if (entry != null)
                                        {
                                            // This object is tied to Stage.Parent.WallLeft
                                            // whatever wall bse.Wall refers to; the entry itself
                                            // was looked up by bse.Wall.Id.
                                            ResultTrusDO rwdo = new ResultTrusDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, Stage.Parent.WallLeft, bse, uom);
                                            ResultTrusDOList.Add(rwdo);
                                        }
                                        // Only a Strut has a second wall. Its envelope is looked
                                        // up by SecondWall.Id and drawn against WallRight, so a
                                        // strut with entries on both walls adds two items to
                                        // ResultTrusDOList.
                                        Strut strut = bse as Strut;
                                        if (strut != null)
                                        {
                                            Entry entr = paratieTrussResultServiceForEnvelope.GetEnvelope(strut.SecondWall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                            string u = paratieTrussResultServiceForEnvelope.GetTrusUom();
                                            if (entr != null)
                                            {
                                                ResultTrusDO rwdo = new ResultTrusDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entr, Stage.Parent.WallRight, bse, u);
                                                ResultTrusDOList.Add(rwdo);
                                            }
                                        }
                                    }
                                }
                            }
                            // Slabs are chosen by type here rather than by having a wall, and the
                            // lookup key below is still the slab's wall id.
                            foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                            {
                                if (bse is Slab)
                                {
                                    paratieSlabResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieSlabResultServiceForEnvelope(stageIds, _stage.Parent, daIds, bse, true);
                                    if (paratieSlabResultServiceForEnvelope != null)
                                    {
                                        Entry entry = paratieSlabResultServiceForEnvelope.GetEnvelope(bse.Wall.Id, DesignAssumptionIdAndStageIdForEnvelopeGraph, bse);
                                        string uomMnt = paratieSlabResultServiceForEnvelope.GetMomentUom();
                                        string uomShear = paratieSlabResultServiceForEnvelope.GetShearUom();
                                        string uomAxial = paratieSlabResultServiceForEnvelope.GetAxialUom();
                                        bool isActive = false;
                                        // Activation is checked against the current _stage only,
                                        // even though the envelope spans the selected stages, so a
                                        // slab not active in this stage adds nothing.
                                        if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(bse, _stage))
                                        {
                                            isActive = true;
                                        }
                                        // A slab summary needs both a non-null entry and an active
                                        // slab.
                                        if (entry != null & isActive)
                                        {
                                            Slab slab = (Slab)bse;
                                            // The five values go in a fixed order: axial, shear a,
                                            // shear b, moment a, moment b, each paired with its
                                            // unit. The list carries no labels, so this order is
                                            // all that tells the values apart.
                                            List<Tuple<double, string>> r = new List<Tuple<double, string>>();
                                            // Entry fields hold text and are parsed to double with
                                            // Conversion.StringToDouble before drawing.
                                            r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Axial), uomAxial));
                                            r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Shear_a), uomShear));
                                            r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Shear_b), uomShear));
                                            r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Moment_a), uomMnt));
                                            r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Moment_b), uomMnt));
                                            // Like the first truss object, the slab summary is
                                            // placed against the parent's left wall.
                                            ResultSlabSummaryDO rwdo = new ResultSlabSummaryDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, r, _stage.Parent.WallLeft, slab);
                                            ResultSlabSummaryDOList.Add(rwdo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Single-stage mode: results for _stage under currentDesignAssumption only.
                    if (_stage.Parent.GetVisibleStructuralElementList() != null)
                    {
                        ParatieAnalysis.Service.ParatieAnnularRingResultService paratieAnnularRingResultService = null;
                        ParatieAnalysis.Service.ParatieCelaResultService paratieCelaResultService = null;
                        ParatieAnalysis.Service.ParatieCslipResultService paratieCslipResultService = null;
                        ParatieAnalysis.Service.ParatieElplResultService paratieElplResultService = null;
                        ParatieAnalysis.Service.ParatieSlabResultService paratieSlabResultService = null;
                        ParatieAnalysis.Service.ParatieTrussResultService paratieTrussResultService = null;
                        ParatieAnalysis.Service.ParatieWireResultService paratieWireResultService = null;

                        // Elements are first split by runtime type into one list per kind. An
                        // element matching none of these types gets no result object in this
                        // branch.
                        List<TieBack> tiebackList = new List<TieBack>();
                        List<Raker> rakerList = new List<Raker>();
                        List<Spring> springList = new List<Spring>();
                        List<FixedSupport> fixedSupportList = new List<FixedSupport>();
                        List<Strut> strutList = new List<Strut>();
                        List<Slab> singleSlabList = new List<Slab>();
                        List<SlipRestraint> slipRestraintList = new List<SlipRestraint>();
                        List<AnnularRing> annularRingList = new List<AnnularRing>();
                        foreach (BaseStructuralElement bse in _stage.Parent.GetVisibleStructuralElementList())
                        {
                            // Each type is tested with its own as cast, so an element whose type
                            // matches more than one of these through inheritance is added to every
                            // matching list and can yield several objects.
                            TieBack tieback = bse as TieBack;
                            Raker raker = bse as Raker;
                            Spring spring = bse as Spring;
                            FixedSupport fixedSupport = bse as FixedSupport;
                            Strut strut = bse as Strut;
                            Slab singleSlab = bse as Slab;
                            SlipRestraint slipRestraint = bse as SlipRestraint;
                            AnnularRing annularRing = bse as AnnularRing;

                            if (tieback != null)
                                tiebackList.Add(tieback);
                            if (raker != null)
                                rakerList.Add(raker);
                            if (spring != null)
                                springList.Add(spring);
                            if (fixedSupport != null)
                                fixedSupportList.Add(fixedSupport);
                            if (strut != null)
                                strutList.Add(strut);
                            if (singleSlab != null)
                                singleSlabList.Add(singleSlab);
                            if (slipRestraint != null)
                                slipRestraintList.Add(slipRestraint);
                            if (annularRing != null)
                                annularRingList.Add(annularRing);

                        }
                        // The loop order sets the order of objects in the shared lists: in
                        // ResultWireDOList, tieback objects come first, then slip restraints,
                        // rakers and fixed supports.
                        foreach (TieBack tieback in tiebackList)
                        {
                            // Each element gets its own service lookup with the stage, parent,
                            // design assumption and element; the last argument is false here and
                            // true in the envelope branch.
                            paratieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(_stage, _stage.Parent, currentDesignAssumption, tieback, false);
                            // A tieback with no wall is skipped after its service has been
                            // fetched.
                            if (paratieWireResultService != null && tieback.Wall != null)
                            {
                                // Single-stage lookups are keyed by wall id, design assumption id,
                                // stage id and element id, giving one entry for this element in
                                // this stage.
                                Entry entry = paratieWireResultService.GetWireResult(tieback.Wall.Id, currentDesignAssumption.Id, _stage.Id, tieback.Id);
                                string uom = paratieWireResultService.GetWireUom();
                                if (entry != null)
                                {
                                    ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, tieback, uom);
                                    ResultWireDOList.Add(rwdo);
                                }
                            }
                        }
                        // Slip restraints use the slip service but their objects go into
                        // ResultWireDOList with ResultWireDO, like tiebacks.
                        foreach (SlipRestraint slipRestraint in slipRestraintList)
                        {
                            paratieCslipResultService = ServiceLocator.AnalysisService.GetParatieCslipResultService(_stage, _stage.Parent, currentDesignAssumption, slipRestraint, false);
                            if (paratieCslipResultService != null)
                            {
                                Entry entry = paratieCslipResultService.GetCslipResult(slipRestraint.Wall.Id, currentDesignAssumption.Id, _stage.Id, slipRestraint.Id);
                                string uom = paratieCslipResultService.GetCslipUom();
                                if (entry != null)
                                {
                                    ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, slipRestraint, uom);
                                    ResultWireDOList.Add(rwdo);
                                }
                            }
                        }
                        // Rakers use the elpl service and also add ResultWireDO objects to
                        // ResultWireDOList.
                        foreach (Raker raker in rakerList)
                        {
                            paratieElplResultService = ServiceLocator.AnalysisService.GetParatieElplResultService(_stage, _stage.Parent, currentDesignAssumption, raker, false);
                            if (paratieElplResultService != null)
                            {
                                Entry entry = paratieElplResultService.GetElplResult(raker.Wall.Id, currentDesignAssumption.Id, _stage.Id, raker.Id);
                                string uom = paratieElplResultService.GetElplUom();
                                if (entry != null)
                                {
                                    ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, raker, uom);
                                    ResultWireDOList.Add(rwdo);
                                }
                            }
                        }
                        // Springs use the cela service; their objects carry both the force and the
                        // moment unit string.
                        foreach (Spring spring in springList)
                        {
                            paratieCelaResultService = ServiceLocator.AnalysisService.GetParatieCelaResultService(_stage, _stage.Parent, currentDesignAssumption, spring, false);
                            if (paratieCelaResultService != null)
                            {
                                Entry entry = paratieCelaResultService.GetCelaResult(spring.Wall.Id, currentDesignAssumption.Id, _stage.Id, spring.Id);
                                string uomForce = paratieCelaResultService.GetCelaForceUom();
                                string uomMoment = paratieCelaResultService.GetCelaMomentUom();
                                if (entry != null)
                                {
                                    ResultCelaDO rwdo = new ResultCelaDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, spring, uomForce, uomMoment);
                                    ResultCelaDOList.Add(rwdo);
                                }
                            }
                        }
                        // Annular rings use their own service and list, with the force unit passed
                        // to the drawing object.
                        foreach (AnnularRing annularRing in annularRingList)
                        {
                            paratieAnnularRingResultService = ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(_stage, _stage.Parent, currentDesignAssumption, annularRing, false);
                            if (paratieAnnularRingResultService != null)
                            {
                                Entry entry = paratieAnnularRingResultService.GetAnnularRingResult(annularRing.Wall.Id, currentDesignAssumption.Id, _stage.Id, annularRing.Id);
                                string uomForce = paratieAnnularRingResultService.GetAnnularRingForceUom();
                                string uomMoment = paratieAnnularRingResultService.GetAnnularRingMomentUom();
                                if (entry != null)
                                {
                                    ResultAnnularRingDO rwdo = new ResultAnnularRingDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, annularRing, uomForce);
                                    ResultAnnularRingDOList.Add(rwdo);
                                }
                            }
                        }
                        // Fixed supports use the wire service, as tiebacks do, and share
                        // ResultWireDOList with them.
                        foreach (FixedSupport fixedSupport in fixedSupportList)
                        {
                            paratieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(_stage, _stage.Parent, currentDesignAssumption, fixedSupport,false);
                            if (paratieWireResultService != null)
                            {
                                Entry entry = paratieWireResultService.GetWireResult(fixedSupport.Wall.Id, currentDesignAssumption.Id, _stage.Id, fixedSupport.Id);
                                string uom = paratieWireResultService.GetWireUom();
                                if (entry != null)
                                {
                                    ResultWireDO rwdo = new ResultWireDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, fixedSupport, uom);
                                    ResultWireDOList.Add(rwdo);
                                }
                            }
                        }
                        // Each strut is queried twice under the same strut id, once per wall it
                        // connects.
                        foreach (Strut strut in strutList)
                        {
                            paratieTrussResultService = ServiceLocator.AnalysisService.GetParatieTrussResultService(_stage, _stage.Parent, currentDesignAssumption, strut, false);
                            if (paratieTrussResultService != null)
                            {
                                Entry entry = paratieTrussResultService.GetTrussResult(strut.Wall.Id, currentDesignAssumption.Id, _stage.Id, strut.Id);
                                string uom = paratieTrussResultService.GetTrusUom();
                                if (entry != null)
                                {
                                    // The first truss object pairs the entry for strut.Wall with
                                    // the parent's left wall.
                                    ResultTrusDO rwdo = new ResultTrusDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entry, Stage.Parent.WallLeft, strut, uom);
                                    ResultTrusDOList.Add(rwdo);
                                }
                                // The second lookup runs even when the first returned null, so one
                                // strut adds zero, one or two objects to ResultTrusDOList.
                                Entry entr = paratieTrussResultService.GetTrussResult(strut.SecondWall.Id, currentDesignAssumption.Id, _stage.Id, strut.Id);
                                string u = paratieTrussResultService.GetTrusUom();
                                if (entr != null)
                                {
                                    ResultTrusDO rwdo = new ResultTrusDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, entr, Stage.Parent.WallRight, strut, u);
                                    ResultTrusDOList.Add(rwdo);
                                }
                            }
                        }
                        // Slabs are read with GetMomentAResult keyed by stage id, design
                        // assumption id and slab id, with no wall id; the single entry returned
                        // supplies all five values below.
                        foreach (Slab slab in singleSlabList)
                        {
                            paratieSlabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(_stage, _stage.Parent, currentDesignAssumption, slab,false);
                            if (paratieSlabResultService != null)
                            {
                                Entry entry = paratieSlabResultService.GetMomentAResult(_stage.Id, currentDesignAssumption.Id, slab.Id);
                                string uomMnt = paratieSlabResultService.GetMomentUom();
                                string uomShear = paratieSlabResultService.GetShearUom();
                                string uomAxial = paratieSlabResultService.GetAxialUom();
                                bool isActive = false;
                                // As in the envelope branch, an inactive slab in this stage gets
                                // no summary even when an entry exists.
                                if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(slab, _stage))
                                {
                                    isActive = true;
                                }
                                if (entry != null & isActive)
                                {
                                    // Same fixed order as the envelope branch: axial, shear a,
                                    // shear b, moment a, moment b, each with its unit, so both
                                    // branches give ResultSlabSummaryDO the same layout.
                                    List<Tuple<double, string>> r = new List<Tuple<double, string>>();
                                    r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Axial), uomAxial));
                                    r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Shear_a), uomShear));
                                    r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Shear_b), uomShear));
                                    r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Moment_a), uomMnt));
                                    r.Add(new Tuple<double, string>(Conversion.StringToDouble(entry.Moment_b), uomMnt));
                                    ResultSlabSummaryDO rwdo = new ResultSlabSummaryDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, r, _stage.Parent.WallLeft, slab);
                                    ResultSlabSummaryDOList.Add(rwdo);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion Methods - Public
    }
}
