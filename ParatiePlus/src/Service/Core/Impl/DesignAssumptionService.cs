/*
 * Manages design assumptions in five ways: attaching a list to a design section and announcing it
 * through the weak-reference messenger, filtering a section's active, nominal or named
 * assumptions, writing lists to indented XML and reading them back with DataContractSerializer,
 * and lazily building a cached set of standard collections from XML files under the application
 * data folder. Saving sets every item's Id to 0 and stamps the collection name before writing.
 * Importing gives every loaded item a fresh id from GuidGenerator, so ids in a file are never
 * kept. Property values are matched by name against each assumption's PropertyList.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ParatiePlus.Service.Core.Impl
{
    public class DesignAssumptionService : IDesignAssumptionService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignAssumptionService));

        /// <summary>
        /// Filled on the first call to GetDesignAssumptionStandardList and then returned as is;
        /// nothing in this class clears it, so the XML files are read once per service instance.
        /// </summary>
        private List<DesignAssumptionStandard> _designAssumptionStandardList;

        public void SetDesignAssumption(DesignSection designSection, List<DesignAssumption> designAssumption)
        {
            // The list is stored on the section before the MODIFY event is sent, so anything
            // handling the event already finds the new list there.
            designSection.DesignAssumptionList = designAssumption;
            logger.Debug("EVENT SND - DesignAssumptionList Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<List<DesignAssumption>>(EventType.MODIFY, designAssumption));
        }

        /// <summary>
        /// Returns a new list, keeping the section's order; it is empty when the section has no
        /// list or no assumption is active.
        /// </summary>
        public List<DesignAssumption> GetDesignAssumptionActiveListByDesignSection(DesignSection designSection)
        {
            List<DesignAssumption> returnList = new List<DesignAssumption>();

            if (designSection.DesignAssumptionList != null)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive) returnList.Add(designAssumption);
                }
            }

            return returnList;
        }

        public void SaveDesignAssumptionList(string fileName, List<DesignAssumption> designAssumptionList, string collectionName)
        {
            XmlWriter writer = null;
            if (designAssumptionList != null)
            {
                // This changes the caller's own objects: ids become 0 and Collection is
                // overwritten before serialization starts, even if the write later fails.
                for (int i = 0; i < designAssumptionList.Count; i++)
                {
                    designAssumptionList[i].Id = 0;
                    designAssumptionList[i].Collection = collectionName;
                }
            }
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";

                DataContractSerializer dcs = new DataContractSerializer(typeof(List<DesignAssumption>));
                // XmlWriter.Create creates the file or overwrites an existing one; closing the
                // writer in the finally block flushes the indented output.
                writer = XmlWriter.Create(fileName, settings);
                dcs.WriteObject(writer, designAssumptionList);
            }
            catch (System.Exception ex)
            {
                logger.Error("Save DesignAssumption Collection Exception. ", ex);
                // Rethrowing with a bare throw keeps the original stack trace after logging.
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

        public List<DesignAssumption> ImportDesignAssumptionListFromFile(string fileName)
        {
            List<DesignAssumption> designAssumptionList = null;
            FileStream fileStream = null;
            try
            {
                // FileMode.Open throws if the file does not exist; the exception is logged and
                // rethrown below.
                fileStream = new FileStream(fileName, FileMode.Open);
                using (var reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas()))
                {
                    // Clearing the local once the reader exists means the finally block closes the
                    // stream only when reader creation itself failed.
                    fileStream = null;
                    // Passing true makes ReadObject check that the root element matches the
                    // expected List<DesignAssumption> contract before reading.
                    designAssumptionList = (List<DesignAssumption>)new DataContractSerializer(typeof(List<DesignAssumption>)).ReadObject(reader, true);

                    if (designAssumptionList != null)
                    {
                        for (int i = 0; i < designAssumptionList.Count; i++)
                        {
                            // Each imported item gets a new id, so loading the same file twice
                            // yields distinct objects with distinct ids.
                            designAssumptionList[i].Id = GuidGenerator.GenerateNewGuid();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Import DesignAssumption Collection FromFile Exception. ", ex);
                throw;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return designAssumptionList;
        }

        public List<DesignAssumptionStandard> GetDesignAssumptionStandardList()
        {
            if (_designAssumptionStandardList == null)
            {
                _designAssumptionStandardList = new List<DesignAssumptionStandard>();

                string DACollectionPath = ServiceLocator.ApplicationService.DataFolderPath + "\\DesignAssumption\\";
                _designAssumptionStandardList.Add(new DesignAssumptionStandard("EC (EUR)", "eu", ImportDesignAssumptionListFromFile(DACollectionPath + "eu_EC2.dac.xml")));
                _designAssumptionStandardList.Add(new DesignAssumptionStandard("NTC2008 (ITA)", "it", ImportDesignAssumptionListFromFile(DACollectionPath + "it_NTC2008.dac.xml")));

                // The NTC2018 collection is included only when EnableForVersion(18, 1) returns
                // true; otherwise the list holds the two earlier standards.
                if (ServiceLocator.ApplicationService.EnableForVersion(18, 1))
                {
                    _designAssumptionStandardList.Add(new DesignAssumptionStandard("NTC2018 (ITA)", "it", ImportDesignAssumptionListFromFile(DACollectionPath + "it_NTC2018.dac.xml")));
                }
            }
            return _designAssumptionStandardList;
        }

        /// <summary>
        /// Cambia il valore del coefficiente parziale 
        /// </summary>
        public void SetPropertyValueByName(DesignAssumption designAssumption, string nameProperty, double newValue)
        {
            // The loop has no break, so every property with a matching name is set; if no name
            // matches, nothing changes.
            foreach (DesignAssumptionProperty property in designAssumption.PropertyList)
            {
                if (property.Name == nameProperty) property.Value = newValue;
            }
        }
        /// <summary>
        /// Legge il valore di una delle variabili della design assumption
        /// </summary>
        public double GetPropertyValueByName(DesignAssumption designAssumption, string nameProperty)
        {
            // Returns the first match; 0.0 for an unknown name cannot be told apart from a
            // property whose stored value is zero.
            foreach (DesignAssumptionProperty property in designAssumption.PropertyList)
            {
                if (property.Name == nameProperty) return property.Value;
            }
            return 0.0;
        }


        public DesignAssumption CreateNominalDesignAssumption()
        {
            DesignAssumption nominalDesignAssumption = new DesignAssumption();
            nominalDesignAssumption.Id = GuidGenerator.GenerateNewGuid();
            nominalDesignAssumption.Name = "Nominal";
            nominalDesignAssumption.IsNominal = true;
            nominalDesignAssumption.IsStandard = false;
            nominalDesignAssumption.IsEditedByUser = false;
            nominalDesignAssumption.IsActive = true;
            nominalDesignAssumption.FlagName = "";
            // Each property present on the new object is set to 1.0 through
            // SetPropertyValueByName, which makes the nominal assumption neutral factor by factor.
            foreach (DesignAssumptionProperty property in nominalDesignAssumption.PropertyList)
            {
                SetPropertyValueByName(nominalDesignAssumption, property.Name, 1.0);
            }

            return nominalDesignAssumption;

        }

        /// <summary>
        /// Restituisce la design assumption nominale associata alla progettazione
        /// </summary>
        public DesignAssumption GetNominalDesignAssumptionByDesignSection(DesignSection designSection)
        {
            if (designSection.DesignAssumptionList != null)
            {
                foreach (DesignAssumption daTemp in designSection.DesignAssumptionList)
                {
                    // The first nominal assumption in list order wins; null comes back when the
                    // list is missing or has no nominal entry.
                    if (daTemp.IsNominal) return daTemp;
                }
            }
            return null;
        }

        /// <summary>
        /// Restituisce la DA a partire dal nomeDa 
        /// </summary>
        public DesignAssumption GetDesignAssumptionByName(string daName, DesignSection designSection)
        {
            DesignAssumption da = null;
            if (designSection.DesignAssumptionList != null)
            {
                // The scan does not stop at a match, so with duplicate names the last one in the
                // list is returned; string Equals compares case-sensitively.
                foreach (DesignAssumption daTemp in designSection.DesignAssumptionList)
                {
                    if (daTemp.Name.Equals(daName))
                    {
                        da = daTemp;
                    }
                }
            }

            return da;
        }

        public DesignAssumption GetById(int id)
        {
            // Searches every design section in the project and returns the first assumption with
            // this id, or null if none has it.
            foreach (var designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (var designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.Id == id)
                    {
                        return designAssumption;
                    }
                }
            }
            return null;
        }
    }
}
