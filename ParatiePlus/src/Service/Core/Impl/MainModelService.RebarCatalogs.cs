/*
 * Maintains the reinforcement-related parts of the main model service. It builds the shear
 * reinforcement leader text and placement, and it adds and removes longitudinal reinforcements on
 * a wall element's cage. It also loads, merges and rewrites the rebar and strand diameter
 * catalogs, and it finds or replaces water line parts inside the project's stages. The EU and US
 * rebar catalogs live in two fields: ReadRebarDiameterCatalogs fills them from files,
 * WriteRebarDiameterCatalogs overwrites them with built-in defaults before saving, and
 * GetRebarDiametersList merges them EU first for FindEquivalentRebarDiameter. Model changes to
 * reinforcements and water line parts are announced through WeakReferenceMessenger events after
 * the model itself is updated.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Messaging;
using Environment = ParatiePlusModel.Model.Environment;

#endregion

namespace ParatiePlus.Service.Core.Impl;

public partial class MainModelService : IMainModelService
{
    /// <summary>
    /// Set the leader annotation linked to a longitudinalReinforcement of type Shear Rebar Placement
    /// </summary>
    public void ResetShearReinforcementLeader(LongitudinalReinforcement longReinforcement, Leader l)
    {
        // With an empty shear list nothing is done and the leader keeps its current text and
        // points; otherwise its text and both points are recomputed below.
        if (longReinforcement.ShearReinforcementsList.Count > 0)
        {
            // The cage and its owning wall element are found from the reinforcement id, so the
            // leader can be placed against the wall's X and shaped by the section type.
            ReinforcementCage cage =
                ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(longReinforcement.Id);
            BaseWallElement wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(cage);
            Wall wall = wallElement.Wall;
            // Stays None for wall element kinds other than the two checked, which sends the tail
            // to the positive side in the tailOffset choice below.
            ConcreteSectionTypeEnum concreteSectionType = ConcreteSectionTypeEnum.None;
            if (wallElement is WallElement)
            {
                concreteSectionType = (wallElement as WallElement).Section.ConcreteSectionType;
            }
            else if (wallElement is CombinedWallElement)
            {
                concreteSectionType = (wallElement as CombinedWallElement).Section.ConcreteSectionType;
            }

            string leaderText = ReinfLongitRectPropertyRes.TabHeaderShear;
            // offSet is one length unit of the M_KN_S_K system converted into the project's unit
            // system, so the leader keeps the same physical distance whatever units the project
            // uses; in an M_KN_S_K project it is simply 1.
            double offSet = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K,
                                                                 ServiceLocator.MainModelService.GetProject().ProjectUom).Value)
                .Value.Value;
            // The step is shown multiplied by 1000 only when the current system is M_KN_S_K, so a
            // step of 0.15 is printed as 150.
            double scale = Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K ? 1000 : 1;

            // Counts only the entries that pass the check below, so the header is written once,
            // just before the first valid entry, even when earlier entries are skipped.
            int count = 0;
            foreach (ShearReinforcement shearReinforcement in longReinforcement.ShearReinforcementsList)
            {
                // Entries with no diameter, no stirrups or a diameter of zero or less add nothing
                // to the text.
                if (shearReinforcement.Diameter != null && shearReinforcement.StirrupsNumber > 0 &&
                    (double)shearReinforcement.Diameter.Diameter > 0)
                {
                    count++;
                    if (count <= 1)
                    {
                        // The first valid entry replaces whatever text the leader had with the
                        // header and a separator line, so repeated calls rebuild the text instead
                        // of growing it.
                        l.Text = leaderText;
                        l.Text += "\n" + @"-----------------------------------";
                    }
                    // For example a diameter named D10 with step 0.15 in an M_KN_S_K session gives
                    // "D10/150".
                    string text = shearReinforcement.Diameter.Name +
                                  "/" + (shearReinforcement.Step * scale);

                    // Bottom Z is StartingQuote minus Length, so a top of -1 with length 5 prints
                    // a bottom of -6; both values get the current system's length unit label.
                    text = text + " Top Z: " + NumericUtils.PrintFormat(shearReinforcement.StartingQuote) + " " +
                           UomSystem.GetUomLabel(
                               ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH,
                               Environment.CurrentUomSystem) + @" - Bottom Z: " +
                           NumericUtils.PrintFormat(shearReinforcement.StartingQuote - shearReinforcement.Length) + " " +
                           UomSystem.GetUomLabel(
                               ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH,
                               Environment.CurrentUomSystem);
                    // The stirrup count is printed only when it differs from 2, so an entry with
                    // no count shown has 2 stirrups.
                    if (shearReinforcement.StirrupsNumber != 2)
                    {
                        text = text + " " + ReinfLongitRectPropertyRes.LabelStirrupsNumber + " " +
                               NumericUtils.PrintFormat(shearReinforcement.StirrupsNumber);
                    }

                    l.Text = l.Text + "\n" + text;
                }
            }

            // The leading point sits on the wall's X, a quarter of the reinforcement length below
            // its starting quote; a start of 0 with length 8 gives y = -2.
            double x = wall.X.Value.Value;

            double y =
                longReinforcement.StartingQuote.Value.Value -
                        longReinforcement.Length.Value.Value / 4;
            l.LeadingPoint = new PointXZ(x, y);

            // Offset sections move the tail by -ExitCosine times offSet, all other sections by
            // +offSet; the tail also rises by 0.7 of |offSet|, so offSet 1 puts it 0.7 above the
            // leading point.
            double tailOffset = concreteSectionType == ConcreteSectionTypeEnum.Offset
                                 ? -wall.ExitCosine * offSet
                                 : offSet;
            l.TailPoint = new PointXZ(x + tailOffset, y + 0.7 * Math.Abs(offSet));
        }
    }

    /// <summary>
    /// Attaches the reinforcement to the element's cage, creating any missing cage parts, then
    /// selects it and sends an ADD event; a null element makes the call do nothing.
    /// </summary>
    public void AddLongitudinalReinforcementToWallElement(LongitudinalReinforcement longitudinalReinforcement,
                                                          BaseWallElement wallElement)
    {
        if (wallElement == null)
        {
            return;
        }
        // A section with no rebar material gets the default one, and the user is told which one
        // through a modal warning that blocks until it is dismissed.
        if (wallElement.GetSection().SteelRebarMaterial == null)
        {
            var section = wallElement.GetSection();
            section.SteelRebarMaterial = GetDefaultSteelRebarMaterial();
            MessageBox.Show(ReinfLongitRectPropertyRes.WarningNullReinfMaterial + " " + section.SteelRebarMaterial.Name,
                            "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        if (wallElement.ReinforcementCage == null)
        {
            // A missing cage is created with a fresh guid so the reinforcement always has a cage
            // to join.
            wallElement.ReinforcementCage = new ReinforcementCage(GuidGenerator.GenerateNewGuid());
        }
        if (wallElement.ReinforcementCage.SegmentLength == null || wallElement.ReinforcementCage.SegmentLength.Value == null)
        {
            // A missing segment length, or one whose value is null, is set to 1.
            wallElement.ReinforcementCage.SegmentLength = new PhysicalLength(1);
        }
        if (wallElement.ReinforcementCage.LongitudinalReinforcements == null)
        {
            wallElement.ReinforcementCage.LongitudinalReinforcements = new List<LongitudinalReinforcement>();
        }
        // There is no duplicate check, so adding the same reinforcement twice lists it twice.
        wallElement.ReinforcementCage.LongitudinalReinforcements.Add(longitudinalReinforcement);
        // The selection is set before the ADD event is sent, so listeners that handle the event
        // already see the new reinforcement as selected.
        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(longitudinalReinforcement);

        logger.Debug("EVENT SND - LongitudinalReinforcement - ADD");
        WeakReferenceMessenger.Default.Send(new Event<LongitudinalReinforcement>(EventType.ADD, longitudinalReinforcement));
    }

    public void RemoveLongitudinalReinforcementFromWallElement(LongitudinalReinforcement longitudinalReinforcement,
                                                               BaseWallElement wallElement)
    {
        // Returns silently when there is no element, cage or list to remove from; in that case no
        // event is sent.
        if (wallElement == null || wallElement.ReinforcementCage == null ||
            wallElement.ReinforcementCage.LongitudinalReinforcements == null)
        {
            return;
        }
        // List.Remove drops only the first matching entry; when the reinforcement is not in the
        // list, the list is unchanged but the DELETE event is still sent.
        wallElement.ReinforcementCage.LongitudinalReinforcements.Remove(longitudinalReinforcement);

        logger.Debug("EVENT SND - LongitudinalReinforcement - DELETE");
        WeakReferenceMessenger.Default.Send(new Event<LongitudinalReinforcement>(EventType.DELETE, longitudinalReinforcement));
    }

    /// <summary>
    /// Reads the US catalog and then the EU catalog, and converts every diameter from the unit
    /// system stored in its file to the current one when the two differ.
    /// </summary>
    public void ReadRebarDiameterCatalogs()
    {
            // A read that fails returns an empty catalog already in the current units, so the
            // conversion below is skipped for it.
            _rebarDiameterCatalogForUS = ReadRebarDiameterCatalog(ServiceLocator.ApplicationService.RebarDiameterCatalogForUSFilePath);

            // Eventuale conversione delle misure
            if (_rebarDiameterCatalogForUS.RebarDiameters.Count > 0 &&
                Environment.CurrentUomSystem != _rebarDiameterCatalogForUS.Uom)
            {
                foreach (RebarDiameter rebarDiameter in _rebarDiameterCatalogForUS.RebarDiameters)
                {
                    UomChangeManager.ChangeProjectUom(rebarDiameter, _rebarDiameterCatalogForUS.Uom,
                                                      Environment.CurrentUomSystem);
                }
            }

            _rebarDiameterCatalogForEU = ReadRebarDiameterCatalog(ServiceLocator.ApplicationService.RebarDiameterCatalogForEUFilePath);

            // Eventuale conversione delle misure
            if (_rebarDiameterCatalogForEU.RebarDiameters.Count > 0 &&
                Environment.CurrentUomSystem != _rebarDiameterCatalogForEU.Uom)
            {
                foreach (RebarDiameter rebarDiameter in _rebarDiameterCatalogForEU.RebarDiameters)
                {
                    UomChangeManager.ChangeProjectUom(rebarDiameter, _rebarDiameterCatalogForEU.Uom,
                                                      Environment.CurrentUomSystem);
                }
            }
    }

    /// <summary>
    /// Builds a new list on each call with EU entries first and then US entries, skipping a catalog
    /// that was never loaded; the diameter objects themselves are shared with the catalogs.
    /// </summary>
    public List<RebarDiameter> GetRebarDiametersList()
    {
        List<RebarDiameter> rebarDiameters = new List<RebarDiameter>();
        if (_rebarDiameterCatalogForEU != null)
        {
            rebarDiameters.AddRange(_rebarDiameterCatalogForEU.RebarDiameters);
        }
        if (_rebarDiameterCatalogForUS != null)
        {
            rebarDiameters.AddRange(_rebarDiameterCatalogForUS.RebarDiameters);
        }
        return rebarDiameters;
    }

    /// <summary>
    /// Returns the first catalog diameter whose Diameter matches the given one by content, so an EU
    /// entry wins over a US entry of equal size; null when nothing matches.
    /// </summary>
    public RebarDiameter FindEquivalentRebarDiameter(RebarDiameter rebarDiameter)
    {
        RebarDiameter equivalentDiameter = null;
        foreach (RebarDiameter diameterToConfront in GetRebarDiametersList())
        {
            if (diameterToConfront.Diameter.EqualsByContent(rebarDiameter.Diameter, false))
            {
                equivalentDiameter = diameterToConfront;
                break;
            }
        }
        return equivalentDiameter;
    }

    /// <summary>
    /// Loads the strand catalog from its file; if the file cannot be opened or read, the error is
    /// logged and an empty catalog in the current units is kept instead.
    /// </summary>
    public void ReadStrandDiameterCatalog()
    {
        FileStream fileStream = null;
        StrandDiameterCatalogTO strandDiameterCatalog = new StrandDiameterCatalogTO();
        strandDiameterCatalog.Uom = Environment.CurrentUomSystem;
        try
        {
            fileStream = new FileStream(ServiceLocator.ApplicationService.StrandDiameterCatalogFilePath,
                                        FileMode.Open
                );
            using (
                XmlDictionaryReader xmlReader = XmlDictionaryReader.CreateTextReader(fileStream,
                                                                                     new XmlDictionaryReaderQuotas())
                )
            {
                // Clearing the local makes the finally block close the stream only when the reader
                // was never created; once created, the stream is left to the using block.
                fileStream = null;
                List<Type> strandTypes = new List<Type>();
                strandTypes.Add(typeof (PhysicalLength));
                strandTypes.Add(typeof (PhysicalArea));
                strandTypes.Add(typeof (StrandDiameterCatalogTO));
                // PhysicalLength and PhysicalArea are registered as known types so the serializer
                // can rebuild the strand values stored in the file.
                DataContractSerializer ser =
                    new DataContractSerializer(typeof (List<StrandDiameterCatalogTO>), strandTypes);
                // The object read from the file is cast to a single catalog; if the read or the
                // cast throws, the catch logs it and the default empty catalog stays.
                strandDiameterCatalog = (StrandDiameterCatalogTO)ser.ReadObject(xmlReader, true);
            }
        }
        catch (Exception e)
        {
            logger.Error(e);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        _strandDiameterCatalog = strandDiameterCatalog;

        // Eventuale conversione delle misure
        if (_strandDiameterCatalog.StrandDiameters.Count > 0 &&
            Environment.CurrentUomSystem != _strandDiameterCatalog.Uom)
        {
            foreach (StrandDiameter strandDiameter in _strandDiameterCatalog.StrandDiameters)
            {
                UomChangeManager.ChangeProjectUom(strandDiameter, _strandDiameterCatalog.Uom,
                                                  Environment.CurrentUomSystem);
            }
            _strandDiameterCatalog.Uom = Environment.CurrentUomSystem;
        }
    }

    /// <summary>
    /// Returns a new list, empty when no strand catalog has been loaded, so callers can change it
    /// without altering the catalog.
    /// </summary>
    public List<StrandDiameter> GetStrandDiametersList()
    {
        List<StrandDiameter> strandDiameters = new List<StrandDiameter>();
        if (_strandDiameterCatalog != null)
        {
            strandDiameters.AddRange(_strandDiameterCatalog.StrandDiameters);
        }
        return strandDiameters;
    }

    /// <summary>
    /// Uses the same read pattern as the strand catalog and returns an empty catalog in the current
    /// units on any failure, so callers can still read RebarDiameters.Count.
    /// </summary>
    private RebarDiameterCatalogTO ReadRebarDiameterCatalog(string fileName)
    {
        RebarDiameterCatalogTO rebarDiameterCatalog = new RebarDiameterCatalogTO();
        rebarDiameterCatalog.Uom = Environment.CurrentUomSystem;

        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Open
                );
            using (
                XmlDictionaryReader xmlReader = XmlDictionaryReader.CreateTextReader(fileStream,
                                                                                     new XmlDictionaryReaderQuotas())
                )
            {
                fileStream = null;
                List<Type> rebarTypes = new List<Type>();
                rebarTypes.Add(typeof (PhysicalLength));
                rebarTypes.Add(typeof (RebarDiameterCatalogTO));
                DataContractSerializer ser =
                    new DataContractSerializer(typeof (List<RebarDiameterCatalogTO>), rebarTypes);
                rebarDiameterCatalog = (RebarDiameterCatalogTO)ser.ReadObject(xmlReader, true);
            }
        }
        catch (Exception e)
        {
            logger.Error(e);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
        return rebarDiameterCatalog;
    }

    /// <summary>
    /// Both in-memory catalogs are first replaced with the built-in defaults, in their own unit
    /// systems, and then written out EU first; an error is logged and rethrown, so a failed EU
    /// write skips the US file.
    /// </summary>
    public void WriteRebarDiameterCatalogs()
    {
        CreateDefaultRebarDiameterCatalogs();
        // Gestione Catalogo EU
        string fileName = ServiceLocator.ApplicationService.RebarDiameterCatalogForEUFilePath;
        XmlWriter fileWriter = null;
        try
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            List<Type> rebarTypes = new List<Type>();
            rebarTypes.Add(typeof (PhysicalLength));
            rebarTypes.Add(typeof (RebarDiameterCatalogTO));
            DataContractSerializer serializer =
                new DataContractSerializer(typeof (List<RebarDiameterCatalogTO>));
            // XmlWriter.Create replaces any existing file at the path, and the settings indent the
            // output with tabs.
            fileWriter = XmlWriter.Create(fileName, settings);
            serializer.WriteObject(fileWriter, _rebarDiameterCatalogForEU);
        }
        catch (Exception e)
        {
            logger.Error("WriteRebarDiameterCatalogForEUFile Exception. ", e);
            throw;
        }
        finally
        {
            if (fileWriter != null)
            {
                // Closing the writer flushes the serialized catalog to disk, so the file is only
                // complete once this has run.
                fileWriter.Close();
            }
        }
       
        // Gestione catalogo US
        fileName = ServiceLocator.ApplicationService.RebarDiameterCatalogForUSFilePath;
        // The US file is written with the same settings and serializer as the EU file, but from
        // the US catalog field.
        fileWriter = null;
        try
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            List<Type> rebarTypes = new List<Type>();
            rebarTypes.Add(typeof (PhysicalLength));
            rebarTypes.Add(typeof (RebarDiameterCatalogTO));
            DataContractSerializer serializer =
                new DataContractSerializer(typeof (List<RebarDiameterCatalogTO>));
            fileWriter = XmlWriter.Create(fileName, settings);
            serializer.WriteObject(fileWriter, _rebarDiameterCatalogForUS);
        }
        catch (Exception e)
        {
            logger.Error("WriteRebarDiameterCatalogForUSFile Exception. ", e);
            throw;
        }
        finally
        {
            if (fileWriter != null)
            {
                fileWriter.Close();
            }
        }
    }

    /// <summary>
    /// Builds the EU catalog in M_KN_S_K and the US catalog in IN_LB_S_K, with each diameter given
    /// in its catalog's own system; every call creates new guids, so the ids change each time.
    /// </summary>
    private void CreateDefaultRebarDiameterCatalogs()
    {
        _rebarDiameterCatalogForEU = new RebarDiameterCatalogTO();
        _rebarDiameterCatalogForEU.Uom = UomSystemEnum.M_KN_S_K;
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.006),Name="D6"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.008),Name="D8"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.010),Name="D10"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.012),Name="D12"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.014),Name="D14"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.016),Name="D16"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.020),Name="D20"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.025),Name="D25"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.028),Name="D28"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.032),Name="D32"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.040),Name="D40"});
        _rebarDiameterCatalogForEU.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.050),Name="D50"});

        _rebarDiameterCatalogForUS = new RebarDiameterCatalogTO();
        _rebarDiameterCatalogForUS.Uom = UomSystemEnum.IN_LB_S_K;
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.375),Name="#3"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.500),Name="#4"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.625),Name="#5"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.75),Name="#6"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(0.875),Name="#7"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(1),Name="#8"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(1.128),Name="#9"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(1.270),Name="#10"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(1.410),Name="#11"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(1.693),Name="#14"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(2.257),Name="#18"});
        _rebarDiameterCatalogForUS.RebarDiameters.Add(new RebarDiameter(GuidGenerator.GenerateNewGuid()){Diameter= new PhysicalLength(2.337),Name="#18J"});
    }

    /// <summary>
    /// Searches every section, stage and water line part in order and returns the first section
    /// that holds a part with this id; returns null when there is no project, no section list or no
    /// match.
    /// </summary>
    public DesignSection GetDesignSectionByWaterLinePartId(int waterLinePartId)
    {
        if (_project != null && _project.DesignSectionList != null)
        {
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                if (designSection.StageList != null)
                {
                    foreach (Stage stage in designSection.StageList)
                    {
                        if (stage.Water != null && stage.Water.WaterLineParts != null)
                        {
                            for (int i = 0; i < stage.Water.WaterLineParts.Count; i++)
                            {
                                if (stage.Water.WaterLineParts[i].Id == waterLinePartId)
                                {
                                    return designSection;
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the first part with the same id, sends a MODIFY event carrying the new object, then
    /// asks the water line service to update that stage's water.
    /// </summary>
    public void ModifyWaterLinePart(WaterLinePart waterLinePart)
    {
        if (_project != null && _project.DesignSectionList != null)
        {
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                if (designSection.StageList != null)
                {
                    foreach (Stage stage in designSection.StageList)
                    {
                        if (stage.Water != null && stage.Water.WaterLineParts != null)
                        {
                            for (int i = 0; i < stage.Water.WaterLineParts.Count; i++)
                            {
                                if (stage.Water.WaterLineParts[i].Id == waterLinePart.Id)
                                {
                                    stage.Water.WaterLineParts[i] = waterLinePart;

                                    logger.Debug("EVENT SND - WaterLinePart - MODIFY");
                                    WeakReferenceMessenger.Default.Send(new Event<WaterLinePart>(EventType.MODIFY, stage.Water.WaterLineParts[i]));

                                    ServiceLocator.WaterLineService.ModifyWater(stage, stage.Water);
                                    // Returning here leaves parts with the same id in later stages
                                    // unchanged; when no part matches, nothing is replaced and no
                                    // event is sent.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
