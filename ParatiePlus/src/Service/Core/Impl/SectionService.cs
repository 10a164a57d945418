using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ParatiePlus.Service.Core;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// The lookups can return null, so sections are reference types. Callers therefore receive the
    /// cached objects themselves, and a later unit change rewrites values that callers already
    /// hold.
    /// </summary>
    public class SectionService : ISectionService
    {
        #region Variables definition

        private static readonly ILog logger = LogManager.GetLogger(typeof(SectionService));

        private const UomSystemEnum ImperialUom = UomSystemEnum.IN_LB_S_K;
        /// <summary>
        /// Unit system of the sheet-pile catalog file. The beam and pipe readers name their source
        /// systems directly instead.
        /// </summary>
        private const UomSystemEnum MksUom = UomSystemEnum.M_KN_S_K;
        private const UomSystemEnum MetricUom = UomSystemEnum.CM_KN_S_K;

        /// <summary>
        /// Caches keyed by section code. The readers trim codes and let a later row with the same
        /// code replace an earlier one, while the Add methods rename a clashing section instead of
        /// replacing it.
        /// </summary>
        private Dictionary<string, BeamSection> listOfISections;
        private Dictionary<string, BeamSection> listOfCSections;
        private Dictionary<string, BeamSection> listOfPipeSection;
        /// <summary>
        /// Unit system the cached values are currently expressed in. It is set in Init before any
        /// reading and advanced only by UpdateUom, after every section has been converted.
        /// </summary>
        private UomSystemEnum catalogUom;
        private Dictionary<string, SheetPileSection> listOfSheetPileSections;
        #endregion

        #region Construction and initialization

        public SectionService()
        {
            logger.Debug("constructor SectionService");

            // Registration happens before Init fills the caches. WeakReferenceMessenger holds the
            // recipient weakly, so this subscription alone does not keep the service alive.
            WeakReferenceMessenger.Default.Register<ParatiePlus.Event.Event<UserRequestTO>>(this, UserRequestEventHandler);
            // Init builds empty dictionaries and then fills them, so the getters below never see
            // null once construction has finished, even if a catalog file fails to read.
            Init();
        }


        #endregion Construction and initialization

        #region Interface implementation

        /// <summary>
        /// Builds a new list from the dictionary values in enumeration order. Adding or removing
        /// items in it leaves the cache untouched, but the sections are the cached objects.
        /// </summary>
        public List<BeamSection> GetIBeamSectionsList()
        {
            // Convert Dictionary<,> to List<>
            BeamSection[] values = new BeamSection[listOfISections.Count];
            listOfISections.Values.CopyTo(values, 0);
            return new List<BeamSection>(values);
        }

        /// <summary>
        /// Same snapshot approach as the I-beam list, over the C-section cache.
        /// </summary>
        public List<BeamSection> GetCBeamSectionsList()
        {
            // Convert Dictionary<,> to List<>
            BeamSection[] values = new BeamSection[listOfCSections.Count];
            listOfCSections.Values.CopyTo(values, 0);
            return new List<BeamSection>(values);
        }

        /// <summary>
        /// Same snapshot approach, over the pipe cache.
        /// </summary>
        public List<BeamSection> GetPipeSectionsList()
        {
            // Convert Dictionary<,> to List<>
            BeamSection[] values = new BeamSection[listOfPipeSection.Count];
            listOfPipeSection.Values.CopyTo(values, 0);
            return new List<BeamSection>(values);
        }

        /// <summary>
        /// Same snapshot approach, over the sheet-pile cache.
        /// </summary>
        public List<SheetPileSection> GetSheetPileSectionsList()
        {
            // Convert Dictionary<,> to List<>
            SheetPileSection[] values = new SheetPileSection[listOfSheetPileSections.Count];
            listOfSheetPileSections.Values.CopyTo(values, 0);
            return new List<SheetPileSection>(values);
        }

        public BeamSection GetBeamSectionByCode(string code)
        {
            BeamSection section;
            // Catalog keys were trimmed when loaded, so trimming here lets padded input such as "
            // HE100A " match. A null code throws on Trim.
            string key = code.Trim();

            if (listOfISections.ContainsKey(key))
            {
                section = listOfISections[key];
                return section;
            }
            if (listOfCSections.ContainsKey(key))
            {
                section = listOfCSections[key];
                return section;
            }
            return null;
        }

        public SheetPileSection GetSheetPileSectionByCode(string code)
        {
            SheetPileSection section;
            // Only the sheet-pile cache is searched; an unknown code gives null.
            string key = code.Trim();

            if (listOfSheetPileSections.ContainsKey(key))
            {
                section = listOfSheetPileSections[key];
                return section;
            }
            return null;
        }

        public BeamSection GetPipeSectionByCode(string code)
        {
            BeamSection section;
            // Only the pipe cache is searched; an unknown code gives null.
            string key = code.Trim();

            if (listOfPipeSection.ContainsKey(key))
            {
                section = listOfPipeSection[key];
                return section;
            }
            return null;
        }

        public List<ConcreteSectionTypeEnum> GetConcreteSectionTypes()
        {
            List<ConcreteSectionTypeEnum> list = new List<ConcreteSectionTypeEnum>();
            // Enum.GetValues returns the members sorted by underlying value, so the list follows
            // that order.
            ConcreteSectionTypeEnum[] values = new ConcreteSectionTypeEnum[Enum.GetValues(typeof(ConcreteSectionTypeEnum)).Length];
            Enum.GetValues(typeof(ConcreteSectionTypeEnum)).CopyTo(values, 0);
            return new List<ConcreteSectionTypeEnum>(values);
        }

        public List<SteelSectionTypeEnum> GetSteelSectionTypes()
        {
            List<SteelSectionTypeEnum> list = new List<SteelSectionTypeEnum>();
            SteelSectionTypeEnum[] values;

            // When the application service enables version 21, 0, the array is sized to hold every
            // steel section type.
            if (ServiceLocator.ApplicationService.EnableForVersion(21, 0))
            {
                values = new SteelSectionTypeEnum[Enum.GetValues(typeof(SteelSectionTypeEnum)).Length];
            }
            else
            {
                values = new SteelSectionTypeEnum[5]; // older versions offer only the first 5 metal section types
            }
            
            // Copies only values.Length leading members of the sorted enum values. With the
            // five-slot array, just the five lowest-valued types survive.
            Array.Copy(Enum.GetValues(typeof(SteelSectionTypeEnum)), values, values.Length);

            return new List<SteelSectionTypeEnum>(values);
        }

        public List<WalerSectionTypeEnum> GetWalerSectionTypes()
        {
            List<WalerSectionTypeEnum> list = new List<WalerSectionTypeEnum>();
            // Every waler type is returned, in underlying-value order.
            WalerSectionTypeEnum[] values = new WalerSectionTypeEnum[Enum.GetValues(typeof(WalerSectionTypeEnum)).Length];
            Enum.GetValues(typeof(WalerSectionTypeEnum)).CopyTo(values, 0);
            return new List<WalerSectionTypeEnum>(values);
        }

        public List<AnnularRingSectionTypeEnum> GetAnnularRingSectionTypes()
        {
            List<AnnularRingSectionTypeEnum> list = new List<AnnularRingSectionTypeEnum>();
            // Every annular ring type is returned, in underlying-value order.
            AnnularRingSectionTypeEnum[] values = new AnnularRingSectionTypeEnum[Enum.GetValues(typeof(AnnularRingSectionTypeEnum)).Length];
            Enum.GetValues(typeof(AnnularRingSectionTypeEnum)).CopyTo(values, 0);
            return new List<AnnularRingSectionTypeEnum>(values);
        }

        public PhysicalMomentOfInertiaPerUnit CalculateEquivalentInertiaPerUnit(GeneralSection wallSection)
        {
            // Pure delegation; the result is whatever FormulasLibrary computes for the given
            // section.
            return FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(wallSection);
        }

        public PhysicalAreaPerUnit CalculateEquivalentAreaPerUnit(GeneralSection wallSection)
        {
            return FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(wallSection);
        }

        public PhysicalLength CalculateEquivalentThickness(GeneralSection wallSection)
        {
            return FormulasLibrary.FormulasLibrary.CalculateEquivalentThickness(wallSection);
        }

        public PhysicalLength CalculateCombinedElementDistance(CombinedWallSection wallSection)
        {
            // The library returns a bare double here, which is wrapped as a PhysicalLength without
            // any unit conversion.
            return new PhysicalLength(FormulasLibrary.FormulasLibrary.CalculateCombinedElementDistance(wallSection));
        }

        #endregion Interface implementation

        #region Event Management

        private void UserRequestEventHandler(object recipient, ParatiePlus.Event.Event<UserRequestTO> e)
        {
            // Only MODIFY events are examined. Among them, only UOM_CHANGE does work; other MODIFY
            // request types are ignored without logging.
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug("EVENT RCV - UserRequestEventHandler - MODIFY");

                // UOM_CHANGE

                if (e.Target.UserRequestType == UserRequestTypeEnum.UOM_CHANGE)
                {
                    logger.Debug("Updating Section catalog UOM system");
                    // Converts the caches from the old system to the new one. It must run after
                    // Environment.CurrentUomSystem has changed, or it has nothing to do.
                    UpdateUom();
                }
            }
            else
            {
                logger.Debug("EVENT RCV - UserRequestEventHandler - Unknown case");
            }
        }
        #endregion Event Management

        #region Internal Methods

        private void Init()
        {
            // Fresh dictionaries mean a second call would discard user-added sections along with
            // the old catalog data.
            listOfISections = new Dictionary<string, BeamSection>();
            listOfCSections = new Dictionary<string, BeamSection>();
            listOfPipeSection = new Dictionary<string, BeamSection>();
            listOfSheetPileSections = new Dictionary<string, SheetPileSection>();

            // This must precede the readers, because each reader converts rows into catalogUom as
            // they are parsed.
            catalogUom = Environment.CurrentUomSystem;

            ReadBeamSectionsCatalog();
            ReadPipeSectionsCatalog();
            ReadSheetPileSectionsCatalog();
        }

        private void ReadBeamSectionsCatalog()
        {
            string pathSteelCatalog = ServiceLocator.ApplicationService.BeamSectionPath;

            StreamReader sr = null;
            int countLine = 0;
            string line = string.Empty;

            try
            {
                
                sr = new StreamReader(pathSteelCatalog);

                using (sr)
                {
                    // CODICE | PESO LINEARE KG/M | NORMA | TIPO | A GROSS CM² | d cm | bf cm | tw cm | tf cm | Kdes cm | Ix cm⁴ | Zx cm³ | Sx cm³ | rx cm | Iy cm⁴ | Zy cm³ | Sy cm³ | ry cm | J cm⁴ | Cw cm⁶
                    // HE100AA UNINORMAl | 11.0  | 0     | H  | 14  | 9.6 | 5.6 | 0.5 | 1.1 | 1.5 | 73.2  | 76.7  | 16.2  | 2.31  | 27.5  | 23.7  | 9.83  | 1.39  | 0.232 | 0.0983
                    while ((line=sr.ReadLine()) != null)
                    {
                        ++countLine;
                        // The first two lines are skipped as header rows.
                        if (countLine > 2)
                        {
                            char[] delimiter = new char[] { '\t' };
                            string[] temp = line.Split(delimiter);
                            // Rows with fewer than 20 tab fields are skipped silently. Extra
                            // fields beyond the twentieth are ignored.
                            if (temp.Length >= 20)
                            {
                                // Normal steel str section
                                BeamSection section = new BeamSection();
                                section.Code = temp[0].Trim();
                                section.W   = new PhysicalLoad(FromStringToDouble(temp[1]));
                                section.Standard = FromStringToInt(temp[2]);
                                section.Type    = (temp[3].Trim()=="H") ? BeamTypeEnum.IBeam : BeamTypeEnum.CBeam;
                                section.A   = new PhysicalArea(FromStringToDouble(temp[4]));
                                section.D   = new PhysicalLength(FromStringToDouble(temp[5]));
                                section.Bf  = new PhysicalLength(FromStringToDouble(temp[6]));
                                section.Tw  = new PhysicalLength(FromStringToDouble(temp[7]));
                                section.Tf  = new PhysicalLength(FromStringToDouble(temp[8]));
                                section.Kdes    = new PhysicalLength(FromStringToDouble(temp[9]));
                                section.Ix  = new PhysicalMomentOfInertia(FromStringToDouble(temp[10]));
                                section.Zx  = new PhysicalPlasticModulus(FromStringToDouble(temp[11]));
                                section.Sx  = new PhysicalSectionModulus(FromStringToDouble(temp[12]));
                                section.Rx  = new PhysicalLength(FromStringToDouble(temp[13]));
                                section.Iy  = new PhysicalMomentOfInertia(FromStringToDouble(temp[14]));
                                section.Zy  = new PhysicalPlasticModulus(FromStringToDouble(temp[15]));
                                section.Sy  = new PhysicalSectionModulus(FromStringToDouble(temp[16]));
                                section.Ry  = new PhysicalLength(FromStringToDouble(temp[17]));
                                section.J   = new PhysicalTorsionalConstant(FromStringToDouble(temp[18]));
                                section.Cw  = new PhysicalWarpingConstant(FromStringToDouble(temp[19]));

                                // Beam rows are always read as CM_KN_S_K whatever their Standard
                                // field says. If catalogUom is already CM_KN_S_K, the values stay
                                // as written in the file.
                                UomSystemEnum fromUom = UomSystemEnum.CM_KN_S_K;
                                if (catalogUom != fromUom)
                                {
                                    ConvertBeamSection(section, fromUom, catalogUom);
                                }

                                // A repeated code overwrites the earlier row in the same cache, so
                                // the last occurrence in the file is kept.
                                if (section.Type == BeamTypeEnum.IBeam)
                                {
                                    if (listOfISections.ContainsKey(section.Code))
                                    {
                                        listOfISections[section.Code] = section;
                                    }
                                    else
                                    {
                                        listOfISections.Add(section.Code, section);
                                    }
                                }
                                else
                                {
                                    if (listOfCSections.ContainsKey(section.Code))
                                    {
                                        listOfCSections[section.Code] = section;
                                    }
                                    else
                                    {
                                        listOfCSections.Add(section.Code, section);
                                    }
                                }
                            }
                        } 
                    }
                }
            }
            catch (Exception e)
            {
                // Reached on the first failing I/O call. Rows parsed before it remain cached, and
                // the rest of the file is not read.
                logger.Error(e);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Reads the pipe catalog into the pipe cache with the same two-line skip, tab split and
        /// last-row-wins rule as the beam reader.
        /// </summary>
        private void ReadPipeSectionsCatalog()
        {
            string pathSteelCatalog = ServiceLocator.ApplicationService.PipeSectionPath;

            StreamReader sr = null;
            int countLine = 0;
            string line = string.Empty;

            try
            {
                
                sr = new StreamReader( pathSteelCatalog );

                while ((line=sr.ReadLine()) != null)
                {
                    ++countLine;
                    if (countLine > 2)
                    {
                        char[] delimiter = new char[] { '\t' };
                        string[] temp = line.Split(delimiter);
                        // Only the first four fields are used: code, standard, diameter and
                        // thickness. Shorter rows are skipped.
                        if (temp.Length>=4)
                        {
                            //Per le sezioni in acciaio il campo "standard" ha questi significati: 0 => Uninorm; 1 => Amnerican
                            BeamSection section = new BeamSection();
                            section.Type    = BeamTypeEnum.OBeam;
                            section.Code    = temp[0].Trim();
                            section.Standard = FromStringToInt(temp[1]);
                            section.D       = new PhysicalLength(FromStringToDouble(temp[2]));
                            section.Thk     = new PhysicalLength(FromStringToDouble(temp[3]));
                            
                            // A Standard of 1 marks a row as IN_LB_S_K; any other value, including
                            // the 0 returned by a failed parse, is treated as CM_KN_S_K.
                            UomSystemEnum fromUom = (section.Standard == 1) ? UomSystemEnum.IN_LB_S_K : UomSystemEnum.CM_KN_S_K;
                            if (catalogUom != fromUom)
                            {
                                ConvertPipeSection(section, fromUom, catalogUom);
                            }
                            if (listOfPipeSection.ContainsKey( section.Code ))
                            {
                                listOfPipeSection[ section.Code ] = section;
                            }
                            else
                            {
                                listOfPipeSection.Add( section.Code, section );
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
        }

        /// <summary>
        /// Reads the sheet-pile catalog with the same header skip, tab split and last-row-wins rule
        /// as the other readers. Its values are read as MKS and converted to catalogUom.
        /// </summary>
        private void ReadSheetPileSectionsCatalog()
        {
            string pathSheetPileSectionCatalog = ServiceLocator.ApplicationService.SheetPileSectionPath;

            StreamReader sr = null;
            int countLine = 0;
            string line = string.Empty;
            // UomSystem.G is read once and used below to derive the weight field.
            double gCost = UomSystem.G;

            try
            {
                sr = new StreamReader(pathSheetPileSectionCatalog);
                using (sr)
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        ++countLine;
                        if (countLine > 2)
                        {
                            char[] delimiter = new char[] { '\t' };
                            string[] temp = line.Split(delimiter);
                            // At least 29 fields are required. Columns 12, 16 and 18 to 25 are
                            // present but never read.
                            if (temp.Length >= 29)
                            {
                                SheetPileSection section = new SheetPileSection();
                                section.Code = temp[0].Trim();
                                section.Manufacturer = temp[1].Trim();
                                section.Country = temp[2].Trim();
                                section.Shape = temp[3].Trim();
                                section.Interlock = temp[4].Trim();
                                section.HotRolled = temp[5].Trim();
                                section.B = new PhysicalLength(FromStringToDouble(temp[6].Trim()));
                                section.H = new PhysicalLength(FromStringToDouble(temp[7].Trim()));
                                section.Tf = new PhysicalLength(FromStringToDouble(temp[8].Trim()));
                                section.S = new PhysicalLength(FromStringToDouble(temp[9].Trim()));
                                section.Alpha = new PhysicalPure(FromStringToDouble(temp[10].Trim()));
                                section.A = new PhysicalAreaPerUnit(FromStringToDouble(temp[11].Trim()));
                                // W is not taken directly from the file. It is UomSystem.G divided
                                // by 1000, times column 13; for example, a column value of 1000
                                // gives exactly G.
                                section.W = new PhysicalMassDensity((gCost / 1000 * FromStringToDouble(temp[13].Trim())));
                                section.Ix = new PhysicalMomentOfInertiaPerUnit(FromStringToDouble(temp[14].Trim()));
                                section.Welx = new PhysicalSectionModulusPerUnit(FromStringToDouble(temp[15].Trim()));
                                section.Wplx = new PhysicalSectionModulusPerUnit(FromStringToDouble(temp[17].Trim()));

                                // The combined-wall inertia, area and distance are read as stored
                                // values from the last three columns, not computed here.
                                section.CombiWallInertia = new PhysicalMomentOfInertiaPerUnit(FromStringToDouble(temp[26].Trim()));
                                section.CombiWallArea = new PhysicalAreaPerUnit(FromStringToDouble(temp[27].Trim()));
                                section.CombiWallDistance = new PhysicalLength(FromStringToDouble(temp[28].Trim()));

                                UomSystemEnum fromUom = MksUom;

                                if (catalogUom != fromUom)
                                {
                                    // Conversion goes through the generic recursive UOM changer,
                                    // not a hand-written property list.
                                    ConvertSheetPileSection(section, fromUom, catalogUom);
                                }

                                if (listOfSheetPileSections.ContainsKey(section.Code))
                                {
                                    listOfSheetPileSections[section.Code] = section;
                                }
                                else
                                {
                                    listOfSheetPileSections.Add(section.Code, section);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
        }

        /// <summary>
        /// Converts the 17 dimensional properties in place by overwriting each quantity's Value;
        /// Code, Type and Standard are left alone. The values must actually be in fromUom, because
        /// converting the same section twice would apply the factor twice.
        /// </summary>
        private void ConvertBeamSection(BeamSection beamSection, UomSystemEnum fromUom, UomSystemEnum toUom)
        {
            beamSection.A.Value = UomSystem.Convert(beamSection.A, fromUom, toUom);
            beamSection.Bf.Value = UomSystem.Convert(beamSection.Bf, fromUom, toUom);
            beamSection.Cw.Value = UomSystem.Convert(beamSection.Cw, fromUom, toUom);
            beamSection.D.Value = UomSystem.Convert(beamSection.D, fromUom, toUom);
            beamSection.Ix.Value = UomSystem.Convert(beamSection.Ix, fromUom, toUom);
            beamSection.Iy.Value = UomSystem.Convert(beamSection.Iy, fromUom, toUom);
            beamSection.J.Value = UomSystem.Convert(beamSection.J, fromUom, toUom);
            beamSection.Kdes.Value = UomSystem.Convert(beamSection.Kdes, fromUom, toUom);
            beamSection.Rx.Value = UomSystem.Convert(beamSection.Rx, fromUom, toUom);
            beamSection.Ry.Value = UomSystem.Convert(beamSection.Ry, fromUom, toUom);
            beamSection.Sx.Value = UomSystem.Convert(beamSection.Sx, fromUom, toUom);
            beamSection.Sy.Value = UomSystem.Convert(beamSection.Sy, fromUom, toUom);
            beamSection.Tf.Value = UomSystem.Convert(beamSection.Tf, fromUom, toUom);
            beamSection.Tw.Value = UomSystem.Convert(beamSection.Tw, fromUom, toUom);
            beamSection.W.Value = UomSystem.Convert(beamSection.W, fromUom, toUom);
            beamSection.Zx.Value = UomSystem.Convert(beamSection.Zx, fromUom, toUom);
            beamSection.Zy.Value = UomSystem.Convert(beamSection.Zy, fromUom, toUom);
        }

        private void ConvertPipeSection(BeamSection pipeSection, UomSystemEnum fromUom, UomSystemEnum toUom)
        {
            // Pipes carry only D and Thk, so only those two quantities are converted.
            pipeSection.D.Value = UomSystem.Convert(pipeSection.D, fromUom, toUom);
            pipeSection.Thk.Value = UomSystem.Convert(pipeSection.Thk, fromUom, toUom);
        }

        private void ConvertSheetPileSection(SheetPileSection sheetPileSection, UomSystemEnum fromUom, UomSystemEnum toUom)
        {
            // The whole section object is handed to UomChangeManager.ChangeProjectUomRecursive.
            UomChangeManager.ChangeProjectUomRecursive(sheetPileSection, fromUom, toUom);
        }

        /// <summary>
        /// Update the uom of single values registered in service (i.e. metal section catalog, ...)
        /// </summary>
        private void UpdateUom()
        {
            // The equality guard makes repeated UOM_CHANGE events for the same system no-ops.
            if (catalogUom != Environment.CurrentUomSystem)
            {
                // Every cache is converted from the same catalogUom, so the caches stay consistent
                // with each other and with catalogUom.
                foreach (var item in listOfCSections)
                {
                    BeamSection beamSection = item.Value;
                    ConvertBeamSection(beamSection, catalogUom, Environment.CurrentUomSystem);
                }
                foreach (var item in listOfISections)
                {
                    BeamSection beamSection = item.Value;
                    ConvertBeamSection(beamSection, catalogUom, Environment.CurrentUomSystem);
                }
                foreach (var item in listOfPipeSection)
                {
                    BeamSection pipeSection = item.Value;
                    ConvertPipeSection(pipeSection, catalogUom, Environment.CurrentUomSystem);
                }
                foreach (var item in listOfSheetPileSections)
                {
                    SheetPileSection sheetPileSection = item.Value;
                    ConvertSheetPileSection(sheetPileSection, catalogUom, Environment.CurrentUomSystem);
                }
                // Updated only after all four caches have been converted. Moving this line earlier
                // would make the conversions run from the new system to itself.
                catalogUom = Environment.CurrentUomSystem;
            }
        }

        /// <summary>
        /// Adds a user sheet pile and renames it on a code clash instead of overwriting. The passed
        /// object's Code is changed in place, so the caller sees the final code. If the cache is
        /// null, nothing is added.
        /// </summary>
        public void AddSheetPileSection(SheetPileSection sheetPileSection)
        {
            if (this.listOfSheetPileSections != null)
            {
                bool inserted = false;
                int i = 1;

                if (!listOfSheetPileSections.ContainsKey(sheetPileSection.Code))
                {
                    listOfSheetPileSections.Add(sheetPileSection.Code, sheetPileSection);
                    return;
                }

                while (!inserted)
                {

                    i++;
                    // The suffix is appended to the already-changed code, so suffixes pile up. For
                    // example, "AZ" clashes and becomes "AZ (2)"; if that also exists, it becomes
                    // "AZ (2) (3)".
                    sheetPileSection.Code = sheetPileSection.Code + " (" + i.ToString() + ")";
                    if (!listOfSheetPileSections.ContainsKey(sheetPileSection.Code))
                    {
                        listOfSheetPileSections.Add(sheetPileSection.Code, sheetPileSection);
                        inserted = true;
                    }

                }
            }
        }

        /// <summary>
        /// Same rename-on-clash insertion as the sheet-pile method, into the I-beam cache. Callers
        /// must pass a non-null Code, since Dictionary keys cannot be null.
        /// </summary>
        public void AddIBeamSection(BeamSection beamSection)
        {
            if (this.listOfISections != null)
            {
                bool inserted = false;
                int i = 1;

                if (!listOfISections.ContainsKey(beamSection.Code))
                {
                    listOfISections.Add(beamSection.Code, beamSection);
                    return;
                }

                while (!inserted)
                {

                    i++;
                    // Suffixes accumulate in the same way: "X", then "X (2)", then "X (2) (3)".
                    beamSection.Code = beamSection.Code + " (" + i.ToString() + ")";
                    if (!listOfISections.ContainsKey(beamSection.Code))
                    {
                        listOfISections.Add(beamSection.Code, beamSection);
                        inserted = true;
                    }

                }
            }

        }

        /// <summary>
        /// Same rename-on-clash insertion, into the pipe cache used by GetPipeSectionByCode.
        /// </summary>
        public void AddOBeamSection(BeamSection beamSection)
        {
            if (this.listOfPipeSection != null)
            {
                bool inserted = false;
                int i = 1;

                if (!listOfPipeSection.ContainsKey(beamSection.Code))
                {
                    listOfPipeSection.Add(beamSection.Code, beamSection);
                    return;
                }

                while (!inserted)
                {

                    i++;
                    // Each retry appends to the code from the previous attempt.
                    beamSection.Code = beamSection.Code + " (" + i.ToString() + ")";
                    if (!listOfPipeSection.ContainsKey(beamSection.Code))
                    {
                        listOfPipeSection.Add(beamSection.Code, beamSection);
                        inserted = true;
                    }

                }
            }
        }

        /// <summary>
        /// Same rename-on-clash insertion, into the C-section cache.
        /// </summary>
        public void AddCBeamSection(BeamSection beamSection)
        {
            if (this.listOfCSections != null)
            {
                bool inserted = false;
                int i = 1;

                if (!listOfCSections.ContainsKey(beamSection.Code))
                {
                    listOfCSections.Add(beamSection.Code, beamSection);
                    return;
                }

                while (!inserted)
                {

                    i++;
                    // Each retry appends to the code from the previous attempt.
                    beamSection.Code = beamSection.Code + " (" + i.ToString() + ")";
                    if (!listOfCSections.ContainsKey(beamSection.Code))
                    {
                        listOfCSections.Add(beamSection.Code, beamSection);
                        inserted = true;
                    }

                }
            }
        }
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// convert the numeric string in a double value. As a premise to this function, in the datafile it must always be . as a decimal separatore char
        /// </summary>
        /// <param name="data">the numeric string</param>
        /// <returns>a double value</returns>
        private double FromStringToDouble(string data)
        {
            double ris = 0.0;
            try
            {
                ris = Convert.ToDouble(data.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception ex)
            {
                // Any parse failure, including a null or empty field, is logged and yields 0.0, so
                // a bad cell becomes a zero property instead of skipping the row.
                logger.Error("Cannot convert the double number: " + data, ex);
            }
            return ris;
        }

        /// <summary>
        /// convert string to integer value
        /// </summary>
        /// <param name="data">the string to be parsed</param>
        /// <returns>the integer value</returns>
        private int FromStringToInt(string data)
        {
            int ris = 0;
            try
            {
                // Parsing uses the current culture. Failure is logged and returns 0, which the
                // pipe reader then treats as a CM_KN_S_K standard.
                ris = Convert.ToInt32(data);
            }
            catch (Exception ex)
            {
                logger.Error("Cannot convert the int number: " + data, ex);
            }
            return ris;
        }
        #endregion
    }
}
