/*
 * Writes saved per-stage data back into a design section, checks stage names for clashes, and
 * moves the project soil list into and out of .soils catalogue files. Catalogues are serialized
 * with DataContractSerializer as a List<object>. The first item is the unit system and the rest
 * are soils, and every reader relies on that layout. The loading paths differ:
 * ReadSoilsCatalogueFile replaces the project soils and AddSoilsCatalogueFile appends to them, and
 * both regenerate ids and convert units. ReadSoilListfromFile and ReadPrivateSoilsCatalogueFile
 * only return the soils. All soil methods share _project, and SetSoils tells listeners through the
 * messenger once the project is updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using static log4net.Appender.RollingFileAppender;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// This class handles the common operations for the module main model.
    /// For each add-on, the interface must be implemented with additional methods.
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Writes a saved snapshot of per-element data back into the section for one stage. For
        /// each element that the section tracks and the snapshot also holds, the section's inner
        /// stage dictionary gets the snapshot value under this stage. An existing entry is
        /// overwritten and a missing one is added. Elements absent from the snapshot keep what they
        /// have, and snapshot entries for elements the section no longer tracks are ignored.
        /// Example: wallA has entries for S1 and S2; restoring S3 adds S3→snapshot[wallA], while
        /// restoring S2 replaces the S2 value.
        /// </summary>
        public void RestoreDependentData(Stage stage,
                    Dictionary<Wall, WallStageDependentData> wallStageDependentDataLeftList,
                    Dictionary<WallElement, WallElementStageDependentData> wallElementStageDependentDataList,
                    Dictionary<TieBack, TieBackStageDependentData> tieBackStageDependentDataList,
                    Dictionary<Geogrid, GeogridStageDependentData> geogridStageDependentDataList,
                    Dictionary<Geopile, GeopileStageDependentData> geopileStageDependentDataList,
                    Dictionary<Strut, StrutStageDependentData> strutStageDependentDataList,
                    Dictionary<Raker, RakerStageDependentData> rakerStageDependentDataList,
                    Dictionary<Slab, SlabStageDependentData> slabStageDependentDataList,
                    Dictionary<Waler, WalerStageDependentData> walerStageDependentDataList,
                    Dictionary<FixedSupport, FixedSupportStageDependentData> fixedSupportStageDependentDataList,
                    Dictionary<Spring, SpringStageDependentData> springStageDependentDataList,
                    Dictionary<AnnularRing, AnnularRingStageDependentData> anularRingStageDependentDataList,
                    Dictionary<PrescribedCondition, PrescribedConditionStageDependentData> PrescribedConditionStageDependentDataList,
                    Dictionary<SurfaceSurcharge, SurfaceSurchargeStageDependentData> surfaceSurchargeStageDependentDataList,
                    Dictionary<SurfaceLineLoad, SurfaceLineLoadStageDependentData> surfaceLineLoadStageDependentDataList,
                    Dictionary<WallSurcharge, WallSurchargeStageDependentData> wallSurchargeStageDependentDataList,
                    Dictionary<WallLineLoad, WallLineLoadStageDependentData> WallLineLoadStageDependentDataList,
                    Dictionary<BaseMaterial, MaterialStageDependentData> materialStageDependentDataList,
                    Dictionary<AnalysisSoilLayer, SlopeStageDependentData> slopeStageDependentDataList,
                    AnalysisPropertyStageDependentData analysisPropertyStageDependentData,
                    List<SoilLayerStageDependentData> soilLayerStageDependentDataList)
        {
            // Every dictionary written below belongs to the stage's parent section, not to the
            // stage itself.
            DesignSection designSection = stage.Parent;

            //can rollback to deleted stages
            foreach (var wall in designSection.StageWallDependentDataDictionary.Keys)
            {
                // Only the inner dictionary of each key is modified, so enumerating the outer Keys
                // stays valid while entries are set or added.
                if (wallStageDependentDataLeftList.ContainsKey(wall))
                {
                    // Overwrite when this wall already has an entry for the stage; otherwise add
                    // one, so a stage with no entry for the wall receives one.
                    if (designSection.StageWallDependentDataDictionary[wall].ContainsKey(stage))
                    {
                        designSection.StageWallDependentDataDictionary[wall][stage] = wallStageDependentDataLeftList[wall];
                    }
                    else
                    {
                        designSection.StageWallDependentDataDictionary[wall].Add(stage, wallStageDependentDataLeftList[wall]);
                    }
                }
            }

            // Structural elements are driven by the section's element list, not by the
            // dictionaries' keys. Each element is type-tested, then its per-type dictionary is
            // scanned for a key that Equals it and that the snapshot also contains. Only the first
            // type test that succeeds runs for a given element. An element with no matching key or
            // no snapshot entry is left unchanged.
            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
            {
                if (structuralElement is WallElement)
                {
                    foreach (var wallElement in designSection.StageWallElementDependentDataDictionary.Keys)
                    {
                        // The snapshot is read with the dictionary key found here, while the
                        // section dictionary is indexed with the list element cast to its concrete
                        // type.
                        if (wallElement.Equals(structuralElement) && wallElementStageDependentDataList.ContainsKey(wallElement))
                        {
                            if (designSection.StageWallElementDependentDataDictionary[structuralElement as WallElement].ContainsKey(stage))
                            {
                                designSection.StageWallElementDependentDataDictionary[structuralElement as WallElement][stage] = wallElementStageDependentDataList[wallElement];
                            }
                            else
                            {
                                designSection.StageWallElementDependentDataDictionary[structuralElement as WallElement].Add(stage, wallElementStageDependentDataList[wallElement]);
                            }
                        }
                    }
                }
                else if (structuralElement is TieBack)
                {
                    foreach (var tieBack in designSection.StageTieBackDependentDataDictionary.Keys)
                    {
                        if (tieBack.Equals(structuralElement) && tieBackStageDependentDataList.ContainsKey(tieBack))
                        {
                            if (designSection.StageTieBackDependentDataDictionary[structuralElement as TieBack].ContainsKey(stage))
                            {
                                designSection.StageTieBackDependentDataDictionary[structuralElement as TieBack][stage] = tieBackStageDependentDataList[tieBack];
                            }
                            else
                            {
                                designSection.StageTieBackDependentDataDictionary[structuralElement as TieBack].Add(stage, tieBackStageDependentDataList[tieBack]);
                            }
                        }
                    }
                }
                else if (structuralElement is Geogrid)
                {
                    foreach (var geogrid in designSection.StageGeogridDependentDataDictionary.Keys)
                    {
                        if (geogrid.Equals(structuralElement) && geogridStageDependentDataList.ContainsKey(geogrid))
                        {
                            if (designSection.StageGeogridDependentDataDictionary[structuralElement as Geogrid].ContainsKey(stage))
                            {
                                designSection.StageGeogridDependentDataDictionary[structuralElement as Geogrid][stage] = geogridStageDependentDataList[geogrid];
                            }
                            else
                            {
                                designSection.StageGeogridDependentDataDictionary[structuralElement as Geogrid].Add(stage, geogridStageDependentDataList[geogrid]);
                            }
                        }
                    }
                }
                else if (structuralElement is Geopile)
                {
                    foreach (var geopile in designSection.StageGeopileDependentDataDictionary.Keys)
                    {
                        if (geopile.Equals(structuralElement) && geopileStageDependentDataList.ContainsKey(geopile))
                        {
                            if (designSection.StageGeopileDependentDataDictionary[structuralElement as Geopile].ContainsKey(stage))
                            {
                                designSection.StageGeopileDependentDataDictionary[structuralElement as Geopile][stage] = geopileStageDependentDataList[geopile];
                            }
                            else
                            {
                                designSection.StageGeopileDependentDataDictionary[structuralElement as Geopile].Add(stage, geopileStageDependentDataList[geopile]);
                            }
                        }
                    }
                }
                else if (structuralElement is Strut)
                {
                    foreach (var strut in designSection.StageStrutDependentDataDictionary.Keys)
                    {
                        if (strut.Equals(structuralElement) && strutStageDependentDataList.ContainsKey(strut))
                        {
                            if (designSection.StageStrutDependentDataDictionary[structuralElement as Strut].ContainsKey(stage))
                            {
                                designSection.StageStrutDependentDataDictionary[structuralElement as Strut][stage] = strutStageDependentDataList[strut];
                            }
                            else
                            {
                                designSection.StageStrutDependentDataDictionary[structuralElement as Strut].Add(stage, strutStageDependentDataList[strut]);
                            }
                        }
                    }
                }
                else if (structuralElement is Raker)
                {
                    foreach (var raker in designSection.StageRakerDependentDataDictionary.Keys)
                    {
                        if (raker.Equals(structuralElement) && rakerStageDependentDataList.ContainsKey(raker))
                        {
                            if (designSection.StageRakerDependentDataDictionary[structuralElement as Raker].ContainsKey(stage))
                            {
                                designSection.StageRakerDependentDataDictionary[structuralElement as Raker][stage] = rakerStageDependentDataList[raker];
                            }
                            else
                            {
                                designSection.StageRakerDependentDataDictionary[structuralElement as Raker].Add(stage, rakerStageDependentDataList[raker]);
                            }
                        }
                    }
                }
                else if (structuralElement is Slab)
                {
                    foreach (var slab in designSection.StageSlabDependentDataDictionary.Keys)
                    {
                        if (slab.Equals(structuralElement) && slabStageDependentDataList.ContainsKey(slab))
                        {
                            if (designSection.StageSlabDependentDataDictionary[structuralElement as Slab].ContainsKey(stage))
                            {
                                designSection.StageSlabDependentDataDictionary[structuralElement as Slab][stage] = slabStageDependentDataList[slab];
                            }
                            else
                            {
                                designSection.StageSlabDependentDataDictionary[structuralElement as Slab].Add(stage, slabStageDependentDataList[slab]);
                            }
                        }
                    }
                }
                else if (structuralElement is Waler)
                {
                    foreach (var waler in designSection.StageWalerDependentDataDictionary.Keys)
                    {
                        if (waler.Equals(structuralElement) && walerStageDependentDataList.ContainsKey(waler))
                        {
                            if (designSection.StageWalerDependentDataDictionary[structuralElement as Waler].ContainsKey(stage))
                            {
                                designSection.StageWalerDependentDataDictionary[structuralElement as Waler][stage] = walerStageDependentDataList[waler];
                            }
                            else
                            {
                                designSection.StageWalerDependentDataDictionary[structuralElement as Waler].Add(stage, walerStageDependentDataList[waler]);
                            }
                        }
                    }
                }
                else if (structuralElement is FixedSupport)
                {
                    foreach (var fixedSupport in designSection.StageFixedSupportDependentDataDictionary.Keys)
                    {
                        if (fixedSupport.Equals(structuralElement) && fixedSupportStageDependentDataList.ContainsKey(fixedSupport))
                        {
                            if (designSection.StageFixedSupportDependentDataDictionary[structuralElement as FixedSupport].ContainsKey(stage))
                            {
                                designSection.StageFixedSupportDependentDataDictionary[structuralElement as FixedSupport][stage] = fixedSupportStageDependentDataList[fixedSupport];
                            }
                            else
                            {
                                designSection.StageFixedSupportDependentDataDictionary[structuralElement as FixedSupport].Add(stage, fixedSupportStageDependentDataList[fixedSupport]);
                            }
                        }
                    }
                }
                else if (structuralElement is Spring)
                {
                    foreach (var spring in designSection.StageSpringDependentDataDictionary.Keys)
                    {
                        if (spring.Equals(structuralElement) && springStageDependentDataList.ContainsKey(spring))
                        {
                            if (designSection.StageSpringDependentDataDictionary[structuralElement as Spring].ContainsKey(stage))
                            {
                                designSection.StageSpringDependentDataDictionary[structuralElement as Spring][stage] = springStageDependentDataList[spring];
                            }
                            else
                            {
                                designSection.StageSpringDependentDataDictionary[structuralElement as Spring].Add(stage, springStageDependentDataList[spring]);
                            }
                        }
                    }
                }
                else if (structuralElement is AnnularRing)
                {
                    foreach (var rings in designSection.StageAnnularRingDependentDataDictionary.Keys)
                    {
                        if (rings.Equals(structuralElement) && anularRingStageDependentDataList.ContainsKey(rings))
                        {
                            if (designSection.StageAnnularRingDependentDataDictionary[structuralElement as AnnularRing].ContainsKey(stage))
                            {
                                designSection.StageAnnularRingDependentDataDictionary[structuralElement as AnnularRing][stage] = anularRingStageDependentDataList[rings];
                            }
                            else
                            {
                                designSection.StageAnnularRingDependentDataDictionary[structuralElement as AnnularRing].Add(stage, anularRingStageDependentDataList[rings]);
                            }
                        }
                    }
                }
            }

            // The non-structural items restored below (prescribed conditions, surcharges, line
            // loads, materials and slopes) are iterated straight from their dictionaries' keys.
            // They follow the same overwrite-or-add rule and skip keys that the snapshot lacks.
            foreach (var e in designSection.StagePrescribedConditionDependentDataDictionary.Keys)
            {
                if (PrescribedConditionStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StagePrescribedConditionDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StagePrescribedConditionDependentDataDictionary[e][stage] = PrescribedConditionStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StagePrescribedConditionDependentDataDictionary[e].Add(stage, PrescribedConditionStageDependentDataList[e]);
                    }
                }
            }

            foreach (var e in designSection.StageSurfaceSurchargeDependentDataDictionary.Keys)
            {
                if (surfaceSurchargeStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageSurfaceSurchargeDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StageSurfaceSurchargeDependentDataDictionary[e][stage] = surfaceSurchargeStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageSurfaceSurchargeDependentDataDictionary[e].Add(stage, surfaceSurchargeStageDependentDataList[e]);
                    }
                }
            }

            foreach (var e in designSection.StageSurfaceLineLoadDependentDataDictionary.Keys)
            {
                if (surfaceLineLoadStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageSurfaceLineLoadDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StageSurfaceLineLoadDependentDataDictionary[e][stage] = surfaceLineLoadStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageSurfaceLineLoadDependentDataDictionary[e].Add(stage, surfaceLineLoadStageDependentDataList[e]);
                    }
                }
            }

            foreach (var e in designSection.StageWallSurchargeDependentDataDictionary.Keys)
            {
                if (wallSurchargeStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageWallSurchargeDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StageWallSurchargeDependentDataDictionary[e][stage] = wallSurchargeStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageWallSurchargeDependentDataDictionary[e].Add(stage, wallSurchargeStageDependentDataList[e]);
                    }
                }
            }

            foreach (var e in designSection.StageWallLineLoadDependentDataDictionary.Keys)
            {
                if (WallLineLoadStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageWallLineLoadDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StageWallLineLoadDependentDataDictionary[e][stage] = WallLineLoadStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageWallLineLoadDependentDataDictionary[e].Add(stage, WallLineLoadStageDependentDataList[e]);
                    }
                }
            }

            foreach (var e in designSection.StageMaterialDependentDataDictionary.Keys)
            {
                if (materialStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageMaterialDependentDataDictionary[e].ContainsKey(stage))
                    {
                        designSection.StageMaterialDependentDataDictionary[e][stage] = materialStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageMaterialDependentDataDictionary[e].Add(stage, materialStageDependentDataList[e]);
                    }
                }
            }

            // Slope data is keyed by AnalysisSoilLayer and lives in
            // StageSlopeAngleStageDependentData; it is restored like the other per-item
            // dictionaries.
            foreach (var e in designSection.StageSlopeAngleStageDependentData.Keys)
            {
                if (slopeStageDependentDataList.ContainsKey(e))
                {
                    if (designSection.StageSlopeAngleStageDependentData[e].ContainsKey(stage))
                    {
                        designSection.StageSlopeAngleStageDependentData[e][stage] = slopeStageDependentDataList[e];
                    }
                    else
                    {
                        designSection.StageSlopeAngleStageDependentData[e].Add(stage, slopeStageDependentDataList[e]);
                    }
                }
            }

            // Analysis properties and soil layers hold one value per stage rather than one per
            // element, so the snapshot value is stored directly under the stage.
            if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
            {
                designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage] = analysisPropertyStageDependentData;
            }
            else
            {
                designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Add(stage, analysisPropertyStageDependentData);
            }

            if (designSection.StageSoilLayerStageDependentData.ContainsKey(stage))
            {
                // The list reference passed in is stored as is, so later changes made through that
                // list are visible in the section.
                designSection.StageSoilLayerStageDependentData[stage] = soilLayerStageDependentDataList;
            }
            else
            {
                designSection.StageSoilLayerStageDependentData.Add(stage, soilLayerStageDependentDataList);
            }
        }

        /// <summary>
        /// Return false if the new name belongs to other stages: it is not a valid name.
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool CheckStageNameChange(Stage stage, string newName)
        {
            // Only stages of the same parent section are compared. The name test is exact and
            // case-sensitive (string ==), and the stage's own Id is excluded so keeping the
            // current name stays valid. Example: with "A" (Id 1) and "B" (Id 2), renaming stage 2
            // to "A" returns false, while renaming stage 1 to "A" or stage 2 to "a" returns true.
            foreach (Stage loopStage in stage.Parent.StageList)
            {
                if (loopStage.Name == newName && loopStage.Id != stage.Id)
                {
                    return false;
                }
            }

            return true;
        }

        public Soil GetSoilById(int id)
        {
            // Stays null when no project soil has a matching Id.
            Soil soil = null;

            // Linear scan that stops at the first soil whose Id equals id; later soils with the
            // same Id are never returned.
            foreach (var loopSoil in _project.SoilList)
            {
                if (loopSoil.Id == id)
                {
                    soil = loopSoil;
                    break;
                }
            }

            return soil;
        }

        /// <summary>
        /// Get Soils
        /// </summary>
        /// <returns>Returns a list of soils.</returns>
        public List<Soil> GetSoils()
        {
            // Returns null when no project is loaded.
            if (_project == null)
            {
                return null;
            }

            // Returns the project's own list, so a caller that changes it changes the project.
            return _project.SoilList;
        }

        /// <summary>
        /// Set Soils
        /// </summary>
        /// <param name="soilList">The soil list is updated.</param>
        public void SetSoils(List<Soil> soilList)
        {
            //update work file
            _project.SoilList = soilList;

            //update for stratigraphies
            ModifyStratigraphies(soilList);

            // The project list is replaced and the stratigraphies are updated before the MODIFY
            // event goes out, so receivers read the new soils.
            logger.Debug("EVENT SND - List<Soil> Event - MODIFY");

            // Broadcasts through the shared WeakReferenceMessenger to recipients registered for
            // Event<List<Soil>>. The payload is the same list instance the project now holds.
            WeakReferenceMessenger.Default.Send(new Event<List<Soil>>(EventType.MODIFY, soilList));
        }


        /// <summary>
        /// Write a .soils catalogue file with all the soils contained in the current work project.
        /// </summary>
        public void WriteSoilsCatalogueFile()
        {
            // Uses the application's configured catalogue path. With no soils argument, the
            // overload below writes every soil in the project.
            WriteSoilsCatalogueFile(ServiceLocator.ApplicationService.SoilCatalogFilePath);
        }

        /// <summary>
        /// Write a .soils catalogue file with the given soils, or with all the soils contained in the current work project.
        /// </summary>
        /// <param name="fileName">soil file name</param>
        /// <param name="soils">soils</param>
        /// <exception cref="Exception"></exception>
        public void WriteSoilsCatalogueFile(string fileName, List<Soil> soils = null)
        {
            XmlWriter writer = null;
            try
            {
                // The serialized graph is a List<object> with the current unit system first and
                // the soils after it. Every reader here takes index 0 as the file's units, so that
                // position must stay first. Example: two soils produce [uom, soil1, soil2].
                List<object> soilListWithUom = new List<object>();
                soilListWithUom.Add(ParatiePlusModel.Model.Environment.CurrentUomSystem);
                // A null or empty soils argument falls back to the whole project list rather than
                // writing the unit system alone.
                if (soils != null && soils.Count > 0)
                {
                    soilListWithUom.AddRange(soils);
                }
                else
                {
                    soilListWithUom.AddRange(_project.SoilList);
                }

                // Output is indented with tabs.
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };

                writer = XmlWriter.Create(fileName, xmlWriterSettings);

                // UomSystemEnum and Soil are declared as known types because the list is typed as
                // object. Every reader here declares the same pair so it can deserialize what is
                // written.
                DataContractSerializer dcSerializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(UomSystemEnum), typeof(Soil) });
                dcSerializer.WriteObject(writer, soilListWithUom);

                // Called with the path of the file just written, after serialization and before
                // the finally block closes the writer.
                UpdateSoilDBKey(fileName);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown unchanged, so the caller still receives the
                // original exception; the finally block closes the writer either way.
                logger.Error("WriteSoilsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Reads a catalogue and returns its soils without changing the project, regenerating ids
        /// or converting units; the file's unit system is read but not applied.
        /// </summary>
        public List<Soil> ReadSoilListfromFile(string fileName)
        {
            FileStream fileStream = null;
            List<object> soilListWithUom = new List<object>();
            List<Soil> soilList = new List<Soil>();

            try
            {
                // FileMode.Open throws when the file does not exist, and with no catch here the
                // exception reaches the caller.
                fileStream = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader xmlDictionaryReader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    // Once the reader wraps the stream the local is cleared, so the finally block
                    // closes the stream only when creating the reader failed; the using block
                    // disposes the reader.
                    fileStream = null;
                    DataContractSerializer dcSerializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(UomSystemEnum), typeof(Soil) });
                    // With verifyObjectName set to true, ReadObject checks the root element
                    // against the expected List<object> contract. The as cast gives null for any
                    // other object, and the null check below handles that.
                    soilListWithUom = dcSerializer.ReadObject(xmlDictionaryReader, true) as List<object>;
                }

                if (soilListWithUom != null && soilListWithUom.Count > 0)
                {
                    // Index 0 is unboxed as the unit system, so a file whose first item is
                    // anything else makes this cast throw.
                    UomSystemEnum soilUom = (UomSystemEnum)soilListWithUom[0];
                    if (soilListWithUom.Count >= 1)
                    {
                        // Items from index 1 onward are soils. A file written as [uom, s1, s2]
                        // yields s1 and s2, and a file holding only the unit system yields an
                        // empty list. Any item that is not a Soil is added as null by the as cast.
                        for (int i = 1; i <= soilListWithUom.Count - 1; i++)
                        {
                            soilList.Add(soilListWithUom[i] as Soil);
                        }

                        //if the projects are migrated successfully the uoms will be the same.
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // Returns an empty list, never null, when the file holds no soils.
            return soilList;
        }

        /// <summary>
        /// Read a default .soils catalogue file and initialises the work project with all the soils contained in the file.
        /// </summary>
        public void ReadSoilsCatalogueFile()
        {
            // Replaces the project soils with those in the configured default catalogue.
            ReadSoilsCatalogueFile(ServiceLocator.ApplicationService.SoilCatalogFilePath);
        }

        /// <summary>
        /// Read a default .soils catalogue file and add all the soils to the work project.
        /// </summary>
        public void AddSoilsCatalogueFile()
        {
            // Appends the soils of the configured default catalogue to the project soils.
            AddSoilsCatalogueFile(ServiceLocator.ApplicationService.SoilCatalogFilePath);
        }

        /// <summary>
        /// Read a .soils catalogue file and add it into the project.
        /// </summary>
        /// <param name="fileName"></param>
        public void AddSoilsCatalogueFile(string fileName)
        {
            FileStream fileStream = null;
            List<object> soilListWithUom = new List<object>();
            try
            {
                // Appends the file's soils to the project list and gives every project soil a new
                // id. It then converts only the newly read soils from the file's unit system to
                // the current one. The stream handling and the [uom, soils...] layout match
                // ReadSoilListfromFile.
                fileStream = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader xmlDictionaryReader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    DataContractSerializer dcSerializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(UomSystemEnum), typeof(Soil) });
                    soilListWithUom = dcSerializer.ReadObject(xmlDictionaryReader, true) as List<object>;
                }

                if (soilListWithUom != null && soilListWithUom.Count > 0)
                {
                    UomSystemEnum soilUom = (UomSystemEnum)soilListWithUom[0];
                    if (soilListWithUom.Count >= 1)
                    {
                        List<Soil> soilList = new List<Soil>();
                        for (int i = 1; i <= soilListWithUom.Count - 1; i++)
                        {
                            soilList.Add(soilListWithUom[i] as Soil);
                        }

                        // When the project has no soil list the read soils are not added, yet the
                        // unit conversion below still runs on them.
                        if (_project.SoilList != null)
                        {
                            _project.SoilList.AddRange(soilList);
                        }

                        // Regenerates the id of every soil in the project, including soils that
                        // were there before this call, not only the appended ones.
                        AdjustSoilGuid();

                        // Only the soils read from this file are passed for conversion, with the
                        // file's units as source and the current environment units as target. The
                        // project list holds these same objects, so they are the ones it now
                        // contains.
                        UomChangeManager.ChangeSoilListUom(soilList, soilUom, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Read a .soils catalogue file and initialises the work project with its soils, generating new Guids.
        /// </summary>
        /// <param name="fileName"></param>
        public void ReadSoilsCatalogueFile(string fileName)
        {
            FileStream fileStream = null;
            List<object> soilListWithUom = new List<object>();

            try
            {
                // Replaces the project soil list with the file's soils, regenerates their ids, and
                // converts the whole list from the file's unit system to the current one.
                fileStream = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader xmlDictionaryReader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    DataContractSerializer dcSerializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(UomSystemEnum), typeof(Soil) });
                    soilListWithUom = dcSerializer.ReadObject(xmlDictionaryReader, true) as List<object>;
                }

                if (soilListWithUom != null && soilListWithUom.Count > 0)
                {
                    UomSystemEnum soilUom = (UomSystemEnum)soilListWithUom[0];
                    if (soilListWithUom.Count >= 1)
                    {
                        List<Soil> soilList = new List<Soil>();
                        for (int i = 1; i <= soilListWithUom.Count - 1; i++)
                        {
                            soilList.Add(soilListWithUom[i] as Soil);
                        }

                        // The previous project soils are dropped, not merged. Unlike SetSoils, no
                        // stratigraphy update and no MODIFY event happen here.
                        _project.SoilList = soilList;

                        // Ids are regenerated before unit alignment, and both steps act on the
                        // list just assigned.
                        AdjustSoilGuid();

                        // At this point the project list holds only the file's soils, so all of
                        // them are converted from soilUom.
                        AlignSoilListToCurrentUom(soilUom);
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Read a .soils catalogue file and returns a list of soils containing Soils for a private catalog object.
        /// </summary>
        /// <param name="fileName"></param>
        public List<Soil> ReadPrivateSoilsCatalogueFile(string fileName)
        {
            FileStream fileStream = null;
            List<object> soilListWithUom = new List<object>();
            List<Soil> soilList = new List<Soil>();

            try
            {
                // Behaves like ReadSoilListfromFile: the soils are returned as stored, the project
                // is not touched, ids are kept and units are not converted.
                fileStream = new FileStream(fileName, FileMode.Open);
                using (XmlDictionaryReader xmlDictionaryReader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    DataContractSerializer dcSerializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(UomSystemEnum), typeof(Soil) });
                    soilListWithUom = dcSerializer.ReadObject(xmlDictionaryReader, true) as List<object>;
                }

                if (soilListWithUom != null && soilListWithUom.Count > 0)
                {
                    UomSystemEnum soilUom = (UomSystemEnum)soilListWithUom[0];
                    if (soilListWithUom.Count >= 1)
                    {
                        for (int i = 1; i <= soilListWithUom.Count - 1; i++)
                        {
                            soilList.Add(soilListWithUom[i] as Soil);
                        }

                        //if the projects are migrated successfully the uoms will be the same.
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // Returns an empty list when the file holds only the unit system.
            return soilList;
        }

        /// <summary>
        /// Align the current soil list from the specified uom system to the current uom system.
        /// </summary>
        /// <param name="soilUom"></param>
        /// <returns></returns>
        private void AlignSoilListToCurrentUom(UomSystemEnum soilUom)
        {
            // Hands the whole project soil list to UomChangeManager, with soilUom as source and
            // Environment.CurrentUomSystem as target.
            UomChangeManager.ChangeSoilListUom(_project.SoilList, soilUom, ParatiePlusModel.Model.Environment.CurrentUomSystem);
        }

        /// <summary>
        /// Adjust the soil list changging generated Guids.
        /// </summary>
        private void AdjustSoilGuid()
        {
            //adjust the ids
            if (_project.SoilList != null)
            {
                // Each soil, by index, gets a freshly generated id from GuidGenerator that
                // replaces the one it was loaded with; a null list is skipped. Example: three
                // soils receive three new ids, so a lookup through GetSoilById with an id read
                // from the file no longer matches them.
                for (int i = 0; i < _project.SoilList.Count; i++)
                {
                    _project.SoilList[i].Id = GuidGenerator.GenerateNewGuid();
                }
            }
        }
    }
}
