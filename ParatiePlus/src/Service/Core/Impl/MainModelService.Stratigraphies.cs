/*
 * Builds and keeps up the project's stratigraphies. It makes the default sets for the
 * slope/embankment/levee wizards or the retaining-wall wizard, imports sets from DXF polylines or
 * layer mappings, and updates layers when soils or the whole list change. Every method reads or
 * writes `_project.StratigraphyList`, which is shared with the rest of `MainModelService`, and
 * layer soils are meant to be the `Soil` objects held in `_project.SoilList`. `SetStratigraphies`
 * replaces the list, re-cuts each stage's layers, warns through a message box when a top line sits
 * above the soil, and only then sends a MODIFY message. The add and remove layer methods send ADD
 * and DELETE messages through `WeakReferenceMessenger` so that listeners can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Event;
using System.Windows;
using log4net;
using ParatiePlus.TransferObject;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Util;
using ParatiePlusModelAnalyzer;
using ParatiePlusLocalization;
namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Creates the default stratigraphies.
        /// </summary>
        public void CreateDefaultStratigraphies(SlopeStabWizardData wdata=null)
        {
            // Picks how many horizontal layers "Base Horizontal" gets. A null `wdata` or the SLOPE
            // wizard gives one layer, and any other wizard (embankment, simple embankment, levee)
            // gives two.
            int numMaxLayers = 1;
            if (wdata != null && wdata.Wizard != SlopeStabWizardEnum.SLOPE)
            {
                numMaxLayers = 2;
            }
                

            //Base Horizontal
            Stratigraphy HorStratigraphies = new Stratigraphy();

            HorStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            HorStratigraphies.Name = "Base Horizontal";
            HorStratigraphies.HorizontalLayers = true;

            // Layers are built only when the project has at least one soil. With an empty
            // `SoilList` the "Base Horizontal" stratigraphy is still added to the project, but
            // with no layers.
            if (_project.SoilList.Count > 0)
            {
                //se wdata != null e' anche importante modificare localmente wdata con i valori standard di ParatiePlus
                if (wdata != null)
                {
                    // Swaps each soil field of the wizard for the project soil with the same
                    // `Name`, so the layers below reference objects inside `SoilList` and not the
                    // wizard's own copies. A field with no name match keeps its old object. If two
                    // project soils share a name, the later one in the list wins.
                    foreach (Soil soil in _project.SoilList)
                    {
                        // Only the fields that belong to the active wizard are matched, so fields
                        // of other wizards in `wdata` are left untouched.
                        if(wdata.Wizard == SlopeStabWizardEnum.EMBANKMENT || wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
                        { 
                            if (wdata.BottomSoil_Embk != null && wdata.BottomSoil_Embk.Name == soil.Name)
                            {
                                wdata.BottomSoil_Embk = soil;
                            }
                            if (wdata.TopSoil_Embk != null && wdata.TopSoil_Embk.Name == soil.Name)
                            {
                                wdata.TopSoil_Embk = soil;
                            }
                        }
                        else if(wdata.Wizard == SlopeStabWizardEnum.SLOPE)
                        {
                            if (wdata.NaturalSoil_Slope != null && wdata.NaturalSoil_Slope.Name == soil.Name)
                            {
                                wdata.NaturalSoil_Slope = soil;
                            }
                        }
                        else if (wdata.Wizard == SlopeStabWizardEnum.LEVEE)
                        {
                            if (wdata.NaturalSoil_Levee != null && wdata.NaturalSoil_Levee.Name == soil.Name)
                            {
                                wdata.NaturalSoil_Levee = soil;
                            }
                            if (wdata.LeveeSoil_Levee != null && wdata.LeveeSoil_Levee.Name == soil.Name)
                            {
                                wdata.LeveeSoil_Levee = soil;
                            }
                        }
                    }
                }
                // The first layer always starts at elevation 0 and uses the default `Ko` 0.5 and
                // `Ocr` 1 used for every layer in this file. If the wizard value matches none of
                // the branches below, `Soil` is left unassigned.
                SoilLayer soilLayer = new SoilLayer();
                soilLayer.Id = GuidGenerator.GenerateNewGuid();
                soilLayer.SoilLayerType = SoilLayerTypeEnum.HORIZONTAL;
                soilLayer.HorizontalElevation = new PhysicalLength(0);
                soilLayer.Ko = 0.5;
                soilLayer.Ocr = 1;
                // Example: the EMBANKMENT wizard gives `numMaxLayers` 2. This layer at 0 then
                // takes `BottomSoil_Embk`, and the second layer at -10 takes `TopSoil_Embk`. For
                // LEVEE the pair is `NaturalSoil_Levee` at 0 and `LeveeSoil_Levee` at -10.
                if (numMaxLayers > 1)
                {
                    if (wdata != null)
                    {
                        if (wdata.Wizard == SlopeStabWizardEnum.EMBANKMENT || wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
                        {
                            soilLayer.Soil = wdata.BottomSoil_Embk;
                        }
                        else if (wdata.Wizard == SlopeStabWizardEnum.SLOPE)
                        {
                            soilLayer.Soil = wdata.NaturalSoil_Slope;
                        }

                        else if (wdata.Wizard == SlopeStabWizardEnum.LEVEE)
                        {
                            soilLayer.Soil = wdata.NaturalSoil_Levee;
                        }
                    }
                    else
                    {
                        soilLayer.Soil = _project.SoilList[1];
                    }
                }
                else
                {
                    // Single-layer case. With no wizard data the layer takes the first project
                    // soil, and the SLOPE wizard gives its `NaturalSoil_Slope`.
                    if (wdata != null)
                    {
                        if (wdata.Wizard == SlopeStabWizardEnum.EMBANKMENT || wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
                        {
                            soilLayer.Soil = wdata.TopSoil_Embk;
                        }
                        else if (wdata.Wizard == SlopeStabWizardEnum.SLOPE)
                        {
                            soilLayer.Soil = wdata.NaturalSoil_Slope;
                        }

                        else if (wdata.Wizard == SlopeStabWizardEnum.LEVEE)
                        {
                            soilLayer.Soil = wdata.LeveeSoil_Levee;
                        }
                    }
                    else
                    {
                        soilLayer.Soil = _project.SoilList[0];
                    }
                }
                

                HorStratigraphies.SoilLayers.Add(soilLayer);

                // Second horizontal layer, whose elevation is fixed at -10 whatever the wizard
                // geometry is.
                if (numMaxLayers > 1)
                {
                    SoilLayer soilLayer1 = new SoilLayer();
                    soilLayer1.Id = GuidGenerator.GenerateNewGuid();
                    soilLayer1.SoilLayerType = SoilLayerTypeEnum.HORIZONTAL;
                    soilLayer1.HorizontalElevation = new PhysicalLength(-10);
                    soilLayer1.Ko = 0.5;
                    soilLayer1.Ocr = 1;
                    if (wdata != null)
                    {
                        if (wdata.Wizard == SlopeStabWizardEnum.EMBANKMENT || wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
                        {
                            soilLayer1.Soil = wdata.TopSoil_Embk;
                        }
                        else if (wdata.Wizard == SlopeStabWizardEnum.SLOPE)
                        {
                            soilLayer1.Soil = wdata.NaturalSoil_Slope;
                        }

                        else if (wdata.Wizard == SlopeStabWizardEnum.LEVEE)
                        {
                            soilLayer1.Soil = wdata.LeveeSoil_Levee;
                        }
                    }
                    else
                    {
                        soilLayer1.Soil = _project.SoilList[0];
                    }
                    HorStratigraphies.SoilLayers.Add(soilLayer1);
                }

            }


            //Complex Stratigraphy
            Stratigraphy ComplexStratigraphies = new Stratigraphy();

            // The complex example set is always created and added, but it gets layers only when at
            // least four soils exist.
            ComplexStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            ComplexStratigraphies.Name = "Complex Stratigraphy";
            ComplexStratigraphies.HorizontalLayers = false;

            // The complex set indexes soils 0 to 3, so it needs at least four soils in SoilList.
            // The check below ensures that.
            if (_project.SoilList.Count > 3)
            {
                // Background block: a closed rectangle from x -25 to 25 and z 0 to -30, filled
                // with soil 0. The layers that follow are added after it in `SoilLayers`, in the
                // order they appear here.
                SoilLayer soilLayer4 = new SoilLayer();
                soilLayer4.Id = GuidGenerator.GenerateNewGuid();
                soilLayer4.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer4.Ko = 0.5;
                soilLayer4.Ocr = 1;
                soilLayer4.Points.Add(new PointXZ(-25, 0));
                soilLayer4.Points.Add(new PointXZ(25, 0));
                soilLayer4.Points.Add(new PointXZ(25,-30));
                soilLayer4.Points.Add(new PointXZ(-25,-30));
                soilLayer4.Soil = _project.SoilList[0];

                ComplexStratigraphies.SoilLayers.Add(soilLayer4);

                SoilLayer soilLayer1 = new SoilLayer();
                soilLayer1.Id = GuidGenerator.GenerateNewGuid();
                soilLayer1.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer1.Ko = 0.5;
                soilLayer1.Ocr = 1;
                // Polyline that runs flat at z -20 from x -25 to -10, rises to z -10 at x 25, then
                // closes along the base at z -30. Its soil is soil 2.
                soilLayer1.Points.Add(new PointXZ(-25, -20));
                soilLayer1.Points.Add(new PointXZ(-10, -20));
                soilLayer1.Points.Add(new PointXZ(25,-10));
                soilLayer1.Points.Add(new PointXZ(25, -30));
                soilLayer1.Points.Add(new PointXZ(-25, -30));
                soilLayer1.Soil = _project.SoilList[2];

                ComplexStratigraphies.SoilLayers.Add(soilLayer1);

                SoilLayer soilLayer3 = new SoilLayer();
                soilLayer3.Id = GuidGenerator.GenerateNewGuid();
                soilLayer3.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer3.Ko = 0.5;
                soilLayer3.Ocr = 1;
                // Polyline sloping from z -25 at x -25 to z -20 at x 25, closed along the z -30
                // base. Its soil is soil 3.
                soilLayer3.Points.Add(new PointXZ(-25, -25));
                soilLayer3.Points.Add(new PointXZ(25, -20));
                soilLayer3.Points.Add(new PointXZ(25, -30));
                soilLayer3.Points.Add(new PointXZ(-25,-30));
                soilLayer3.Soil = _project.SoilList[3];

                ComplexStratigraphies.SoilLayers.Add(soilLayer3);

                SoilLayer soilLayer2 = new SoilLayer();
                soilLayer2.Id = GuidGenerator.GenerateNewGuid();
                // Three-point lens, a triangle through (10,-20), (-15,-10) and (0,0), using soil 2
                // again, the same soil as the second polyline.
                soilLayer2.SoilLayerType = SoilLayerTypeEnum.LENS;
                soilLayer2.Ko = 0.5;
                soilLayer2.Ocr = 1;
                soilLayer2.Points.Add(new PointXZ(10, -20));
                soilLayer2.Points.Add(new PointXZ(-15, -10));
                soilLayer2.Points.Add(new PointXZ(0, 0));
                soilLayer2.Soil = _project.SoilList[2];

                ComplexStratigraphies.SoilLayers.Add(soilLayer2);

            }

            // Both stratigraphies are appended on every call, even when empty, so each call adds
            // exactly two entries to `StratigraphyList`.
            _project.StratigraphyList.Add( HorStratigraphies );
            _project.StratigraphyList.Add( ComplexStratigraphies );
        }

        /// <summary>
        /// Retaining-wall variant of the defaults. When the project has soils it always builds two
        /// horizontal layers from the wizard's elevations. It reads `wdata` without a null check in
        /// that branch, so it needs non-null wizard data whenever `SoilList` is not empty.
        /// </summary>
        private void CreateDefaultStratigraphiesForRw(RetainingWallWizardData wdata)
        {
          
            //Base Horizontal
            Stratigraphy HorStratigraphies = new Stratigraphy();

            HorStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            HorStratigraphies.Name = "Base Horizontal";
            HorStratigraphies.HorizontalLayers = true;

            if (_project.SoilList.Count > 0)
            {
                //se wdata != null e' anche importante modificare localmente wdata con i valori standard di ParatiePlus
                if (wdata != null)
                {
                    // Same name matching as the slope wizards: the wall's top and bottom soil
                    // fields are re-pointed to the project soils with equal `Name`.
                    foreach (Soil soil in _project.SoilList)
                    {
                        if (wdata.BottomSoil_Rwall != null && wdata.BottomSoil_Rwall.Name == soil.Name)
                        {
                            wdata.BottomSoil_Rwall = soil;
                        }
                        if (wdata.TopSoil_Rwall != null && wdata.TopSoil_Rwall.Name == soil.Name)
                        {
                            wdata.TopSoil_Rwall = soil;
                        }

                    }
                }


                SoilLayer soilLayerTop = new SoilLayer();
                soilLayerTop.Id = GuidGenerator.GenerateNewGuid();
                soilLayerTop.SoilLayerType = SoilLayerTypeEnum.HORIZONTAL;
                // The top layer starts at the higher of the wall top and the water table. For
                // example, a `Ztop` of 0 and a `Zwt` of 2 give a starting elevation of 2.
                soilLayerTop.HorizontalElevation = new PhysicalLength(Math.Max(wdata.Ztop_Rwall.Value.Value, wdata.Zwt_Rwall.Value.Value));
                soilLayerTop.Ko = 0.5;
                soilLayerTop.Ocr = 1;
                soilLayerTop.Soil = wdata.TopSoil_Rwall;
                HorStratigraphies.SoilLayers.Add(soilLayerTop);


                SoilLayer soilLayerBottom = new SoilLayer();
                soilLayerBottom.Id = GuidGenerator.GenerateNewGuid();
                soilLayerBottom.SoilLayerType = SoilLayerTypeEnum.HORIZONTAL;
                // The bottom layer starts at the soil-change elevation the wizard gives, so the
                // top soil covers the band between that elevation and the top value above.
                soilLayerBottom.HorizontalElevation = new PhysicalLength(wdata.ZSoilChange_Rwall.Value.Value);
                soilLayerBottom.Ko = 0.5;
                soilLayerBottom.Ocr = 1;
                soilLayerBottom.Soil = wdata.BottomSoil_Rwall;
                HorStratigraphies.SoilLayers.Add(soilLayerBottom);
            }


            //Complex Stratigraphy
            Stratigraphy ComplexStratigraphies = new Stratigraphy();

            ComplexStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            ComplexStratigraphies.Name = "Complex Stratigraphy";
            ComplexStratigraphies.HorizontalLayers = false;

            // Same four-layer example geometry and soil indexes as in
            // `CreateDefaultStratigraphies`, guarded by the same need for at least four soils.
            if (_project.SoilList.Count > 3)
            {
                SoilLayer soilLayer4 = new SoilLayer();
                soilLayer4.Id = GuidGenerator.GenerateNewGuid();
                soilLayer4.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer4.Ko = 0.5;
                soilLayer4.Ocr = 1;
                soilLayer4.Points.Add(new PointXZ(-25, 0));
                soilLayer4.Points.Add(new PointXZ(25, 0));
                soilLayer4.Points.Add(new PointXZ(25, -30));
                soilLayer4.Points.Add(new PointXZ(-25, -30));
                soilLayer4.Soil = _project.SoilList[0];

                ComplexStratigraphies.SoilLayers.Add(soilLayer4);

                SoilLayer soilLayer1 = new SoilLayer();
                soilLayer1.Id = GuidGenerator.GenerateNewGuid();
                soilLayer1.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer1.Ko = 0.5;
                soilLayer1.Ocr = 1;
                soilLayer1.Points.Add(new PointXZ(-25, -20));
                soilLayer1.Points.Add(new PointXZ(-10, -20));
                soilLayer1.Points.Add(new PointXZ(25, -10));
                soilLayer1.Points.Add(new PointXZ(25, -30));
                soilLayer1.Points.Add(new PointXZ(-25, -30));
                soilLayer1.Soil = _project.SoilList[2];

                ComplexStratigraphies.SoilLayers.Add(soilLayer1);

                SoilLayer soilLayer3 = new SoilLayer();
                soilLayer3.Id = GuidGenerator.GenerateNewGuid();
                soilLayer3.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                soilLayer3.Ko = 0.5;
                soilLayer3.Ocr = 1;
                soilLayer3.Points.Add(new PointXZ(-25, -25));
                soilLayer3.Points.Add(new PointXZ(25, -20));
                soilLayer3.Points.Add(new PointXZ(25, -30));
                soilLayer3.Points.Add(new PointXZ(-25, -30));
                soilLayer3.Soil = _project.SoilList[3];

                ComplexStratigraphies.SoilLayers.Add(soilLayer3);

              
                SoilLayer soilLayer2 = new SoilLayer();
                soilLayer2.Id = GuidGenerator.GenerateNewGuid();
                soilLayer2.SoilLayerType = SoilLayerTypeEnum.LENS;
                soilLayer2.Ko = 0.5;
                soilLayer2.Ocr = 1;
                soilLayer2.Points.Add(new PointXZ(10, -20));
                soilLayer2.Points.Add(new PointXZ(-15, -10));
                soilLayer2.Points.Add(new PointXZ(0, 0));
                soilLayer2.Soil = _project.SoilList[2];

                ComplexStratigraphies.SoilLayers.Add(soilLayer2);

            }

            // As in the other default method, both stratigraphies are added even when they have no
            // layers.
            _project.StratigraphyList.Add(HorStratigraphies);
            _project.StratigraphyList.Add(ComplexStratigraphies);
        }

        /// <summary>
        /// Imports the PolylineList from DXF import form with stratigraphy object to the model.
        /// </summary>
        public void ImportStratigraphiesFromDXF(List<List<PointXZ>> polylineList)
        {
            // Turns each polyline, except the first entry of `polylineList`, into a POLYLINE layer
            // with soil 0. The skip uses reference comparison, so any later entry that is the same
            // list object as the first is skipped too. Nothing is imported without at least one
            // soil, and the result is not assigned to any design section.
            Stratigraphy ComplexStratigraphies = new Stratigraphy();

            ComplexStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            ComplexStratigraphies.Name = "Imported Stratigraphy";
            ComplexStratigraphies.HorizontalLayers = false;

            if (_project.SoilList.Count > 0)
            {
                foreach (List<PointXZ> polyline in polylineList)
                {       
                    if (polyline != polylineList[0])
                    {
                        SoilLayer soilLayer = new SoilLayer();
                        soilLayer.Id = GuidGenerator.GenerateNewGuid();
                        soilLayer.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                        soilLayer.Ko = 0.5;
                        soilLayer.Ocr = 1;
                        // Points are copied one at a time into the layer's own `Points` collection
                        // and are not closed or padded, unlike the mapping-based overload.
                        foreach (PointXZ point in polyline)
                        {
                            soilLayer.Points.Add(point);
                        }
                        soilLayer.Soil = _project.SoilList[0];
                        ComplexStratigraphies.SoilLayers.Add(soilLayer);

                    }

                }           
            }

            _project.StratigraphyList.Add(ComplexStratigraphies);
        }
        /// <summary>
        /// Builds an "Imported Stratigraphy" from DXF layer mappings. Soil mappings become layers
        /// with the soil chosen in the mapping, and a water mapping sets the custom water line of
        /// the first stage. The bounds only serve to close open soil polylines down to `zmin`.
        /// </summary>
        public void ImportStratigraphiesFromDXF(DXFImportTO dxfImportObject,PhysicalLength xmin, PhysicalLength xmax, PhysicalLength zmin, PhysicalLength zmax)
        {
            Stratigraphy ComplexStratigraphies = new Stratigraphy();

            ComplexStratigraphies.Id = GuidGenerator.GenerateNewGuid();
            ComplexStratigraphies.Name = "Imported Stratigraphy";
            ComplexStratigraphies.HorizontalLayers = false;

            // Needs at least one design section with at least one stage, because only the water of
            // the first stage of the first section is changed.
            Water water = _project.DesignSectionList[0].StageList[0].Water;

            if (_project.SoilList.Count > 0)
            {
                foreach (DXFImportMapTO dxfImport in dxfImportObject.LayerMapping)
                {
                    switch (dxfImport.MappedTo.LayerMappingType)
                    {
                        case DXFLayerType.SOIL_LAYER:
                            SoilLayer soilLayer = new SoilLayer();
                            soilLayer.Id = GuidGenerator.GenerateNewGuid();
                            // A mapping whose first and last points are equal is already closed
                            // and becomes a LENS. Any other mapping is treated as an open POLYLINE
                            // that is closed below.
                            soilLayer.SoilLayerType = dxfImport.MappedPoints[0].Equals(dxfImport.MappedPoints[dxfImport.MappedPoints.Count - 1]) ? SoilLayerTypeEnum.LENS : SoilLayerTypeEnum.POLYLINE;
                            soilLayer.Ko = 0.5;
                            soilLayer.Ocr = 1;

                            foreach (PointXZ point in dxfImport.MappedPoints)
                            {
                                soilLayer.Points.Add(point);
                            }
                            // Example: an open line from (-20,0) to (20,-2), with `xmin` -30,
                            // `xmax` 30 and `zmin` -40, gets (30,-40) and then (-30,-40) appended.
                            // The order keeps the outline from crossing itself when the line is
                            // drawn left to right.
                            if (soilLayer.SoilLayerType != SoilLayerTypeEnum.LENS)
                            {
                                //se la polilinea non ha punti iniziali e finali che combaciano, aggiungi due punti alla fine con valori di xmax e xmin a quota zmin
                                PointXZ pMax = new PointXZ(xmax.Value.Value, zmin.Value.Value);
                                PointXZ p1Min = new PointXZ(xmin.Value.Value, zmin.Value.Value);
                                soilLayer.Points.Add(pMax);
                                soilLayer.Points.Add(p1Min);
                            }

                            soilLayer.Soil = dxfImport.MappedTo.Soil;



                            ComplexStratigraphies.SoilLayers.Add(soilLayer);
                            break;

                        case DXFLayerType.WATER:
                            // The water line takes the raw points of the DXF layer and not
                            // `MappedPoints`. If several WATER mappings exist, the last one
                            // processed wins.
                            water.WaterType = WaterTypeEnum.CUSTOM;
                            water.WaterLinePoints = dxfImport.DXFLayer.GetPoints();
                            break;

                        default:
                            break;
                    }

                }
            }

            // Beyond adding the import to the list, it also becomes the active stratigraphy of the
            // first design section. This happens even when no soil existed and the stratigraphy is
            // empty.
            _project.StratigraphyList.Add(ComplexStratigraphies);
            _project.DesignSectionList[0].Stratigraphy = ComplexStratigraphies;
        }

        /// <summary>
        /// Gets the stratigraphies.
        /// </summary>
        /// <returns></returns>
        public List<Stratigraphy> GetStratigraphies()
        {
            // Returns the project's own list object, so changes a caller makes to it change the
            // model directly.
            return _project.StratigraphyList;
        }

        /// <summary>
        /// After soils are edited, re-points every layer whose soil `Id` matches an entry of
        /// `soilList` to that new object. This covers stratigraphy layers and the left and right
        /// wall analysis layers of each design section. Layers whose soil `Id` is absent keep their
        /// old object, and with duplicate Ids the last match wins.
        /// </summary>
        public void ModifyStratigraphies(List<Soil> soilList)
        {
            foreach (Stratigraphy stratigraphy in _project.StratigraphyList)
            {
                foreach(SoilLayer soilLayer in stratigraphy.SoilLayers)
                {
                    for (int i = 0; i < soilList.Count; i++)
                    {
                        if(soilLayer.Soil.Id == soilList[i].Id)
                        {
                            soilLayer.Soil = soilList[i];
                        }
                    }
                }
            }

            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                // Collects both wall sides into one list so that a single loop updates them. A
                // side that is null is skipped rather than copied.
                List<AnalysisSoilLayer> analysisLayers = new List<AnalysisSoilLayer>();

                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                   analysisLayers.AddRange(designSection.AnalysisStratigraphy.LeftWallAnalysisLayers);
                }

                if(designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                   analysisLayers.AddRange(designSection.AnalysisStratigraphy.RightWallAnalysisLayers);
                }


                foreach (AnalysisSoilLayer soilLayer in analysisLayers)
                {
                    for (int i = 0; i < soilList.Count; i++)
                    {
                        if (soilLayer.SoilLayer.Soil.Id == soilList[i].Id)
                        {
                            soilLayer.SoilLayer.Soil = soilList[i];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the whole stratigraphy list with the given object, not a copy, and re-cuts the
        /// layers of every stage that uses each stratigraphy. It then checks the top lines and
        /// warns about them, and only after that sends the MODIFY message.
        /// </summary>
        public void SetStratigraphies(List<Stratigraphy> stratigraphyList)
        {
            _project.StratigraphyList = stratigraphyList;
            foreach (Stratigraphy stratigraphy in stratigraphyList)
            {
                foreach(Stage stage in GetStageByStratigraphy(stratigraphy))
                {
                    CutLayers(stage);
                }
            }
            List<Stage> listStagesWithTopLineAboveStratigraphy = new List<Stage>();
            // The analyzer fills the list with the stages whose top line lies above the
            // stratigraphy. The boolean it returns decides whether the warning is shown.
            if (ParatiePlusModelAnalyzer.SoilAnalyzer.IsTopLineAboveStratigraphy(_project, ref listStagesWithTopLineAboveStratigraphy))
            {
                string message = ParatiePlusLocalization.TopLinePointPropertyRes.TopLineAboveSoil + "\r\n";


                foreach (Stage stage in listStagesWithTopLineAboveStratigraphy)
                {
                    // Each affected stage adds a line such as "Design Section:DS1 Stage:
                    // Excavation", where the names come from the stage's parent and the stage
                    // itself.
                    message += "\r\n Design Section:" + stage.Parent.Name + " Stage: " + stage.Name + "\r\n";
                }
                // The warning is a modal box, so the call waits for the user to close it before
                // the event below is sent.
                MessageBox.Show(message, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // The MODIFY message is sent only when the `Notify` flag is set. The warning above is
            // shown regardless of that flag.
            if (Notify)
            {
                logger.Debug("EVENT SND - List<Stratigraphy> Event - MODIFY");
                WeakReferenceMessenger.Default.Send<Event<List<Stratigraphy>>>(new Event<List<Stratigraphy>>(EventType.MODIFY, stratigraphyList));
            }
        }

        /// <summary>
        /// Adds the soil layer.
        /// </summary>
        /// <param name="stratigraphy">The stratigraphy.</param>
        /// <param name="soilLayer">The soil layer.</param>
        public void AddSoilLayer(Stratigraphy stratigraphy, SoilLayer soilLayer)
        {
            // Both branches give `SoilLayers.Count` (0 for an empty list), so the layer always
            // ends up last, in the same way as `Add`.
            int pos;
            if (stratigraphy.SoilLayers.Count == 0)
            {
                pos = 0;
            }
            else
            {
                pos = stratigraphy.SoilLayers.Count;
            }
            stratigraphy.SoilLayers.Insert(pos, soilLayer);
            logger.Debug("EVENT SND - SoilLayer - ADD");
            // The ADD event carries the layer object itself, so listeners receive the same
            // instance that was inserted.
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(new Event<SoilLayer>(EventType.ADD, soilLayer));
        }

        /// <summary>
        /// Removes the soil layer.
        /// </summary>
        /// <param name="soilLayer">The soil layer.</param>
        public void RemoveSoilLayer(Stratigraphy stratigraphy, SoilLayer soilLayer)
        {
            // With a null stratigraphy nothing is removed, but the DELETE event is still sent.
            if (stratigraphy != null)
            {
                stratigraphy.SoilLayers.Remove(soilLayer);
            }
            // Because the parameter is cleared here, the DELETE event goes out with a null
            // payload, and listeners cannot tell from it which layer was removed.
            soilLayer = null;
            logger.Debug("EVENT SND - SoilLayer - DELETE");
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(new Event<SoilLayer>(EventType.DELETE, soilLayer));
        }

        public void RemoveSoilLayer(SoilLayer soilLayer)
        {
            // Finds the owning stratigraphy first and passes whatever is found to the two-argument
            // overload. A null result skips the removal, but the DELETE event is still sent.
            Stratigraphy stratigraphy = GetStratigraphyBySoilLayer(soilLayer);
            RemoveSoilLayer(stratigraphy,soilLayer);
        }
    }
}
