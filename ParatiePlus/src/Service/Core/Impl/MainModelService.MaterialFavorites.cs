/*
 * Saves and loads the project's material favorites as XML with DataContractSerializer, and
 * provides lookups and a default for wall sections. Each Write...FavoritesFile method pairs one
 * project material list with the current unit system in a catalog object and writes it to the
 * given file. The matching Read...FavoritesFile method restores such an object, and falls back to
 * an object stamped with the current unit system when reading fails. ReadMaterialsFavoritesFile
 * replaces five project material lists with the lists read from paths held by the application
 * service, while AddMaterialsFavoritesFile appends to them. Both convert the read materials when
 * the stored unit system differs from the current one. The section members read and change the
 * shared _project, and SetGeneralSections announces its change through the default
 * WeakReferenceMessenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Model = ParatiePlusModel.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Serializes the project's concrete material list, together with the current unit system,
        /// into the given file. A failure is logged and then rethrown with a bare throw, so callers
        /// still get the original exception and its stack. The finally block closes the writer
        /// whether or not the write succeeded.
        /// </summary>
        public void WriteConcreteMaterialsFavoritesFile(string fileName)
        {
            // The writer is declared outside the try so the finally block can reach it. It stays
            // null when XmlWriter.Create itself throws, and then no close is attempted.
            XmlWriter xmlWriter = null;
            try
            {
                ConcreteMaterialCatalogTO concreteMaterialCatalogTO = new ConcreteMaterialCatalogTO();
                // The unit system is stored in the file so a later read can compare it with the
                // system current at that time and convert the values when the two differ.
                concreteMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
                concreteMaterialCatalogTO.Materials = this._project.ConcreteMaterialList;

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                List<Type> types = new List<Type>();
                types.Add(typeof(PhysicalPressure));
                types.Add(typeof(ConcreteMaterialCatalogTO));

                DataContractSerializer ser = new DataContractSerializer(typeof(List<ConcreteMaterialCatalogTO>));
                
                // XmlWriter.Create with a path creates the file, or overwrites one that already
                // exists, so earlier favorites in that file are replaced rather than merged.
                xmlWriter = XmlWriter.Create(fileName, settings);
                ser.WriteObject(xmlWriter, concreteMaterialCatalogTO);
            }
            catch (Exception ex)
            {
                logger.Error("WriteConcreteMaterialsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    // Closing flushes the writer's buffered output to the file and releases the
                    // file handle. Without it, the file could be left incomplete or still open.
                    xmlWriter.Close();
                }
            }
        } //WriteConcreteMaterialsFavoritesFile

        /// <summary>
        /// Writes the project's steel rebar list with the current unit system. The steps match the
        /// concrete writer: errors are logged and rethrown, and the writer is always closed.
        /// </summary>
        public void WriteSteelRebarMaterialsFavoritesFile(string fileName)
        {
            XmlWriter xmlWriter = null;
            try
            {
                SteelRebarMaterialCatalogTO steelRebarMaterialCatalogTO = new SteelRebarMaterialCatalogTO();
                steelRebarMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
                steelRebarMaterialCatalogTO.Materials = this._project.SteelRebarMaterialList;
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                List<Type> types = new List<Type>();
                types.Add(typeof(PhysicalPressure));
                types.Add(typeof(SteelRebarMaterialCatalogTO));

                DataContractSerializer ser = new DataContractSerializer(typeof(List<SteelRebarMaterialCatalogTO>));
                xmlWriter = XmlWriter.Create(fileName, settings);
                ser.WriteObject(xmlWriter, steelRebarMaterialCatalogTO);
            }
            catch (Exception ex)
            {
                logger.Error("WriteSteelRebarMaterialsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        } //WriteSteelRebarMaterialsFavoritesFile

        /// <summary>
        /// Writes the project's wood material list with the current unit system. Errors are logged
        /// and rethrown, and the writer is closed in the finally block.
        /// </summary>
        public void WriteWoodMaterialsFavoritesFile(string fileName)
        {
            XmlWriter xmlWriter = null;
            try
            {
                WoodMaterialCatalogTO woodMaterialCatalogTO = new WoodMaterialCatalogTO();
                woodMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
                woodMaterialCatalogTO.Materials = this._project.WoodMaterialList;
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                List<Type> types = new List<Type>();
                types.Add(typeof(PhysicalPressure));
                types.Add(typeof(WoodMaterialCatalogTO));

                DataContractSerializer ser = new DataContractSerializer(typeof(List<WoodMaterialCatalogTO>));
                xmlWriter = XmlWriter.Create(fileName, settings);
                ser.WriteObject(xmlWriter, woodMaterialCatalogTO);
            }
            catch (Exception ex)
            {
                logger.Error("WriteWoodMaterialsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        } //WriteWoodMaterialsFavoritesFile

        /// <summary>
        /// Writes the project's user material list with the current unit system. Errors are logged
        /// and rethrown, and the writer is closed in the finally block.
        /// </summary>
        public void WriteUserMaterialsFavoritesFile(string fileName)
        {
            XmlWriter xmlWriter = null;
            try
            {
                UserMaterialCatalogTO userMaterialCatalogTO = new UserMaterialCatalogTO();
                userMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
                userMaterialCatalogTO.Materials = this._project.UserMaterialList;
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                List<Type> types = new List<Type>();
                types.Add(typeof(PhysicalPressure));
                types.Add(typeof(UserMaterialCatalogTO));

                DataContractSerializer ser = new DataContractSerializer(typeof(List<UserMaterialCatalogTO>));
                xmlWriter = XmlWriter.Create(fileName, settings);
                ser.WriteObject(xmlWriter, userMaterialCatalogTO);
            }
            catch (Exception ex)
            {
                logger.Error("WriteUserMaterialsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        } //WriteUserMaterialsFavoritesFile

        /// <summary>
        /// Replaces the project's steel, concrete, steel rebar, wood and user material lists with
        /// favorites read from the paths supplied by the application service. In each category,
        /// conversion runs only when the read list is non-empty and its stored unit system differs
        /// from the current one. A failed read returns a catalog stamped with the current system,
        /// so it does not trigger conversion. Each loop walks the project list that was just
        /// assigned, so the converted values are the ones the project now holds.
        /// </summary>
        public void ReadMaterialsFavoritesFile()
        {

            SteelMaterialCatalogTO steelMaterialCatalogTO = ReadSteelMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelMaterialFavoritesFilePath);
            this._project.SteelMaterialList = steelMaterialCatalogTO.Materials;
            // Example: a file written under a different unit system has each steel material
            // converted from that stored system to the current one. A file saved under the current
            // system, or one with no entries, is taken as it is.
            if (steelMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != steelMaterialCatalogTO.Uom)
                foreach (SteelMaterial steel in this._project.SteelMaterialList)
                    UomChangeManager.ChangeProjectUom(steel, steelMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            ConcreteMaterialCatalogTO concreteMaterialCatalogTO = ReadConcreteMaterialsFavoritesFile(ServiceLocator.ApplicationService.ConcreteMaterialFavoritesFilePath);
            this._project.ConcreteMaterialList= concreteMaterialCatalogTO.Materials;
            if (concreteMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != concreteMaterialCatalogTO.Uom)
                foreach (ConcreteMaterial concrete in this._project.ConcreteMaterialList)
                    UomChangeManager.ChangeProjectUom(concrete, concreteMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            SteelRebarMaterialCatalogTO steelRebarMaterialCatalogTO = ReadSteelRebarMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelRebarMaterialFavoritesFilePath);
            this._project.SteelRebarMaterialList= steelRebarMaterialCatalogTO.Materials;
            if (steelRebarMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != steelRebarMaterialCatalogTO.Uom)
                foreach (SteelRebarMaterial steelRebar in this._project.SteelRebarMaterialList)
                    UomChangeManager.ChangeProjectUom(steelRebar, steelRebarMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            WoodMaterialCatalogTO woodMaterialCatalogTO = ReadWoodMaterialsFavoritesFile(ServiceLocator.ApplicationService.WoodMaterialFavoritesFilePath);
            this._project.WoodMaterialList = woodMaterialCatalogTO.Materials;
            if (woodMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != woodMaterialCatalogTO.Uom)
                foreach (WoodMaterial rebar in this._project.WoodMaterialList)
                    UomChangeManager.ChangeProjectUom(rebar, woodMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            UserMaterialCatalogTO userMaterialCatalogTO = ReadUserMaterialsFavoritesFile(ServiceLocator.ApplicationService.UserMaterialFavoritesFilePath);
            this._project.UserMaterialList = userMaterialCatalogTO.Materials;
            if (userMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != userMaterialCatalogTO.Uom)
                foreach (UserMaterial material in this._project.UserMaterialList)
                   UomChangeManager.ChangeProjectUom(material, userMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

        }  //ReadMaterialsFavoritesFile
        /// <summary>
        /// Appends the favorites of each of the five categories to the project's existing lists
        /// instead of replacing them. A category whose project list is null gains no entries.
        /// Calling this again appends the same favorites again, because no step checks for entries
        /// already present.
        /// </summary>
        public void AddMaterialsFavoritesFile()
        {

            SteelMaterialCatalogTO steelMaterialCatalogTO = ReadSteelMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelMaterialFavoritesFilePath);
            if (this._project.SteelMaterialList != null)
                this._project.SteelMaterialList.AddRange(steelMaterialCatalogTO.Materials);
            // The conversion runs only over the entries just read, not over the materials already
            // in the project list.
            if (steelMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != steelMaterialCatalogTO.Uom)
                foreach (SteelMaterial steel in steelMaterialCatalogTO.Materials)
                    UomChangeManager.ChangeProjectUom(steel, steelMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            ConcreteMaterialCatalogTO concreteMaterialCatalogTO = ReadConcreteMaterialsFavoritesFile(ServiceLocator.ApplicationService.ConcreteMaterialFavoritesFilePath);
            if (this._project.ConcreteMaterialList != null)
                this._project.ConcreteMaterialList.AddRange(concreteMaterialCatalogTO.Materials);
            if (concreteMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != concreteMaterialCatalogTO.Uom)
                foreach (ConcreteMaterial concrete in concreteMaterialCatalogTO.Materials)
                    UomChangeManager.ChangeProjectUom(concrete, concreteMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            SteelRebarMaterialCatalogTO steelRebarMaterialCatalogTO = ReadSteelRebarMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelRebarMaterialFavoritesFilePath);
            if (this._project.SteelRebarMaterialList != null)
                this._project.SteelRebarMaterialList.AddRange(steelRebarMaterialCatalogTO.Materials);
            if (steelRebarMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != steelRebarMaterialCatalogTO.Uom)
                foreach (SteelRebarMaterial steelRebar in steelRebarMaterialCatalogTO.Materials)
                    UomChangeManager.ChangeProjectUom(steelRebar, steelRebarMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            WoodMaterialCatalogTO woodMaterialCatalogTO = ReadWoodMaterialsFavoritesFile(ServiceLocator.ApplicationService.WoodMaterialFavoritesFilePath);
            if (this._project.WoodMaterialList != null)
                this._project.WoodMaterialList.AddRange(woodMaterialCatalogTO.Materials);
            if (woodMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != woodMaterialCatalogTO.Uom)
                foreach (WoodMaterial rebar in woodMaterialCatalogTO.Materials)
                    UomChangeManager.ChangeProjectUom(rebar, woodMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);

            UserMaterialCatalogTO userMaterialCatalogTO = ReadUserMaterialsFavoritesFile(ServiceLocator.ApplicationService.UserMaterialFavoritesFilePath);
            if (this._project.UserMaterialList != null)
                this._project.UserMaterialList.AddRange(userMaterialCatalogTO.Materials);
            if (userMaterialCatalogTO.Materials.Count > 0 && Model.Environment.CurrentUomSystem != userMaterialCatalogTO.Uom)
                foreach (UserMaterial material in userMaterialCatalogTO.Materials)
                    UomChangeManager.ChangeProjectUom(material, userMaterialCatalogTO.Uom, Model.Environment.CurrentUomSystem);
        }  //AddMaterialsFavoritesFile

        /// <summary>
        /// Reads a steel favorites catalog from fileName. The result object is created first and
        /// given the current unit system. A missing, locked or malformed file therefore produces
        /// that fallback object after the error is logged, instead of an exception reaching the
        /// caller.
        /// </summary>
        public SteelMaterialCatalogTO ReadSteelMaterialsFavoritesFile(string fileName)
        {
            FileStream fileStream = null;
            SteelMaterialCatalogTO steelMaterialCatalogTO = new SteelMaterialCatalogTO();
            steelMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
            try
            {
                // FileMode.Open throws when the file does not exist. The catch below handles that,
                // so the caller gets the fallback catalog.
                fileStream = new System.IO.FileStream(fileName,System.IO.FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    // Clearing the local leaves the stream to the reader's using block. As a
                    // result, the finally block closes the stream only when creating the reader
                    // threw.
                    fileStream = null;
                    List<Type> types = new List<Type>();
                    types.Add(typeof(PhysicalPressure));
                    types.Add(typeof(SteelMaterialCatalogTO));

                    DataContractSerializer ser = new DataContractSerializer(typeof(List<SteelMaterialCatalogTO>), types);
                    // Passing true makes the serializer check the root element's name against the
                    // contract it was built for before reading the content.
                    steelMaterialCatalogTO = (SteelMaterialCatalogTO)ser.ReadObject(reader, true);


                    // On success the method returns from inside the using block, so the reader is
                    // disposed before the caller receives the catalog.
                    return steelMaterialCatalogTO;
                }
            }
            catch (Exception ex)
            {
                // The error is logged but not rethrown. Execution continues to the final return,
                // which hands back the fallback object created at the start.
                logger.Error(ex);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return steelMaterialCatalogTO;
        } //ReadSteelMaterialsFavoritesFile

        /// <summary>
        /// Reads a concrete favorites catalog in the same way as the steel reader. On any failure
        /// it logs the error and returns an object stamped with the current unit system.
        /// </summary>
        public ConcreteMaterialCatalogTO ReadConcreteMaterialsFavoritesFile(string fileName)
        {
            FileStream fileStream = null;
            ConcreteMaterialCatalogTO concreteMaterialCatalogTO = new ConcreteMaterialCatalogTO();
            concreteMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    // Hands the stream over to the reader's using block, so the finally block
                    // closes it only if creating the reader failed.
                    fileStream = null;
                    List<Type> types = new List<Type>();
                    types.Add(typeof(PhysicalPressure));
                    types.Add(typeof(ConcreteMaterialCatalogTO));

                    DataContractSerializer ser = new DataContractSerializer(typeof(List<ConcreteMaterialCatalogTO>), types);
                    concreteMaterialCatalogTO = (ConcreteMaterialCatalogTO)ser.ReadObject(reader, true);


                    return concreteMaterialCatalogTO;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return concreteMaterialCatalogTO;
        } //ReadConcreteMaterialsFavoritesFile

        /// <summary>
        /// Reads a steel rebar favorites catalog. It follows the same steps and the same logged
        /// fallback as the steel reader.
        /// </summary>
        public SteelRebarMaterialCatalogTO ReadSteelRebarMaterialsFavoritesFile(string fileName)
        {
            FileStream fileStream = null;
            SteelRebarMaterialCatalogTO steelRebarMaterialCatalogTO = new SteelRebarMaterialCatalogTO();
            steelRebarMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    List<Type> types = new List<Type>();
                    types.Add(typeof(PhysicalPressure));
                    types.Add(typeof(SteelRebarMaterialCatalogTO));

                    DataContractSerializer ser = new DataContractSerializer(typeof(List<SteelRebarMaterialCatalogTO>), types);
                    steelRebarMaterialCatalogTO = (SteelRebarMaterialCatalogTO)ser.ReadObject(reader, true);


                    return steelRebarMaterialCatalogTO;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);            
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return steelRebarMaterialCatalogTO;
        } //ReadSteelRebarMaterialsFavoritesFile

        /// <summary>
        /// Reads a wood favorites catalog. It follows the same steps and the same logged fallback
        /// as the steel reader.
        /// </summary>
        public WoodMaterialCatalogTO ReadWoodMaterialsFavoritesFile(string fileName)
        {
            FileStream fileStream = null;
            WoodMaterialCatalogTO woodMaterialCatalogTO = new WoodMaterialCatalogTO();
            woodMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    List<Type> types = new List<Type>();
                    types.Add(typeof(PhysicalPressure));
                    types.Add(typeof(WoodMaterialCatalogTO));

                    DataContractSerializer ser = new DataContractSerializer(typeof(List<WoodMaterialCatalogTO>), types);
                    woodMaterialCatalogTO = (WoodMaterialCatalogTO)ser.ReadObject(reader, true);


                    return woodMaterialCatalogTO;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return woodMaterialCatalogTO;
        } //ReadWoodMaterialsFavoritesFile
        /// <summary>
        /// Reads a user material favorites catalog. It follows the same steps and the same logged
        /// fallback as the steel reader.
        /// </summary>
        public UserMaterialCatalogTO ReadUserMaterialsFavoritesFile(string fileName)
        {
            FileStream fileStream = null;
            UserMaterialCatalogTO userMaterialCatalogTO = new UserMaterialCatalogTO();
            userMaterialCatalogTO.Uom = Model.Environment.CurrentUomSystem;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    fileStream = null;
                    List<Type> types = new List<Type>();
                    types.Add(typeof(PhysicalPressure));
                    types.Add(typeof(UserMaterialCatalogTO));

                    DataContractSerializer ser = new DataContractSerializer(typeof(List<UserMaterialCatalogTO>), types); 
                    userMaterialCatalogTO = (UserMaterialCatalogTO)ser.ReadObject(reader, true);


                    return userMaterialCatalogTO;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return userMaterialCatalogTO;
        } //ReadUserMaterialsFavoritesFile

        /// <summary>
        /// Returns null when no project is loaded; otherwise it returns the project's own list.
        /// </summary>
        public List<GeneralSection> GetGeneralSections()
        {
            if (this._project == null)
                return null;

            return this._project.GeneralSectionList;
        }

        /// <summary>
        /// Replaces the project's general section list, then broadcasts a MODIFY event that carries
        /// that same list to recipients registered for Event&lt;List&lt;GeneralSection&gt;&gt;.
        /// </summary>
        public void SetGeneralSections(List<GeneralSection> wallSections)
        {
            this._project.GeneralSectionList = wallSections;

            logger.Debug("EVENT SND - List<GeneralSection> Event - MODIFY");
            // The message is sent after the assignment, so a recipient that calls
            // GetGeneralSections while handling it already sees the new list.
            WeakReferenceMessenger.Default.Send(new Event<List<GeneralSection>>(EventType.MODIFY, wallSections));
        }

        /// <summary>
        /// Scans the list in order and returns the first section with a matching Id, so with
        /// duplicate ids the earliest entry wins. Returns null when there is no project, no list,
        /// or no match.
        /// </summary>
        public GeneralSection GetGeneralSectionById(int id)
        {
            if (this._project != null && this._project.GeneralSectionList != null)
            {
                foreach (var generalSection in this._project.GeneralSectionList)
                {
                    if (generalSection.Id == id)
                        return generalSection;
                }
            }
            return null;
        }

        /// <summary>
        /// Tests the element's runtime type against four element types in turn and returns that
        /// element's Section. A null element or any other type falls through to null, because the
        /// is test is false for null.
        /// </summary>
        public GeneralSection GetGeneralSectionByStructuralElement(BaseStructuralElement element)
        {
            if (element is WallElement)
                return ((WallElement)element).Section;
            if (element is Strut)
                return ((Strut)element).Section;
            if (element is Slab)
                return ((Slab)element).Section;
            if (element is Raker)
                return ((Raker)element).Section;

            return null;

        }


        /// <summary>
        /// Only a CombinedWallElement yields a section. Any other element, including null, gives
        /// null.
        /// </summary>
        public CombinedWallSection GetCombinedWallSectionByStructuralElement(BaseStructuralElement element)
        {
            if (element is CombinedWallElement)
                return ((CombinedWallElement)element).Section;

            return null;
        }

        /// <summary>
        /// Builds a combined wall section with default geometry, flags and materials, and appends
        /// it to the project's CombinedWallSectionList. A project must already be loaded, since
        /// _project is used without a null check.
        /// </summary>
        public void CreateDefaultCombinedWallSection()
        {
            CombinedWallSection createdCombinedWallSection = new CombinedWallSection(GuidGenerator.GenerateNewGuid());
            createdCombinedWallSection.Name = "Default Section";
            createdCombinedWallSection.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
            createdCombinedWallSection.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;

            // The default lengths are given in the M_KN_S_K system and converted into the
            // project's unit system before being wrapped in new PhysicalLength objects. Example:
            // in a project that uses M_KN_S_K, thickness stays 0.6, diameter 0.6 and spacing 1.0.
            createdCombinedWallSection.ConcreteThickness = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.6), UomSystemEnum.M_KN_S_K, this._project.ProjectUom).Value);
            createdCombinedWallSection.ConcreteDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.6), UomSystemEnum.M_KN_S_K, this._project.ProjectUom).Value);
            createdCombinedWallSection.ConcreteSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.0), UomSystemEnum.M_KN_S_K, this._project.ProjectUom).Value);
            createdCombinedWallSection.ConcreteDistance = new PhysicalLength(0); ;

            // The section takes the first concrete material when the list has one. Otherwise the
            // property keeps whatever value the constructor gave it.
            if (this._project.ConcreteMaterialList != null && this._project.ConcreteMaterialList.Count > 0)
                createdCombinedWallSection.ConcreteMaterial = this._project.ConcreteMaterialList[0];

            createdCombinedWallSection.SteelSectionType = SteelSectionTypeEnum.I;
            createdCombinedWallSection.SteelSection = null;
            createdCombinedWallSection.SteelSpacing = new PhysicalLength(0);
            createdCombinedWallSection.SteelODiameter = new PhysicalLength(0);
            createdCombinedWallSection.SteelOThickness = new PhysicalLength(0);
            if (this._project.SteelMaterialList != null && this._project.SteelMaterialList.Count > 0)
                createdCombinedWallSection.SteelMaterial = this._project.SteelMaterialList[0];
            // Rebar is cleared explicitly first, so it stays null when the project has no rebar
            // material.
            createdCombinedWallSection.SteelRebarMaterial = null;
            if (this._project.SteelRebarMaterialList != null && this._project.SteelRebarMaterialList.Count > 0)
                createdCombinedWallSection.SteelRebarMaterial = this._project.SteelRebarMaterialList[0];

            createdCombinedWallSection.HasLagging = false;
            createdCombinedWallSection.LaggingThickness = new PhysicalLength(0);

            createdCombinedWallSection.IsAvailableForRaker = true;
            createdCombinedWallSection.IsAvailableForSlab = true;
            createdCombinedWallSection.IsAvailableForWallElement = true;
            createdCombinedWallSection.IsAvailableForTruss = true;

            // The equivalent thickness is computed only after the geometry and materials are set,
            // because the whole section is passed to the calculation.
            createdCombinedWallSection.EquivalentThickness = ServiceLocator.SectionService.CalculateEquivalentThickness(createdCombinedWallSection);
            createdCombinedWallSection.ShearStiffness = new PhysicalUnitWeight(0);
            createdCombinedWallSection.ShearResistance = new PhysicalPressure(0);

            createdCombinedWallSection.ReducingFactorForStiffness = new PhysicalPure(1);
            createdCombinedWallSection.ReducingFactorForStrength = new PhysicalPure(1);

            // The section is added to the project only after every field is set.
            this._project.CombinedWallSectionList.Add(createdCombinedWallSection);
        }

    }
}
