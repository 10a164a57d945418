/*
 * Gathers the plane points that frame the active content of a stage, keeps the diameter catalogs
 * in the current unit system, and reads and writes a one-line version file. It also sends seismic
 * option changes through the shared messenger and supplies serialization helpers for projects.
 * Unit conversion starts when UserRequestEventHandler receives a MODIFY request of type
 * UOM_CHANGE, which calls UpdateUom on the catalog fields of this partial class.
 * GenericTypeResolver works in two halves: TryResolveType writes a type it cannot map under its
 * own namespace, and ResolveName turns that namespace back into a runtime type.
 */
using System.Diagnostics;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using GuiLabs.Undo;
using log4net;
using CommunityToolkit.Mvvm.Messaging;
using System.Runtime.Serialization.Json;
using ParatiePlusModelAnalyzer;
using System.IO;
using System.Windows.Controls;
using System.Runtime.Serialization;
using ParatiePlusLocalization;
using Clipper2Lib;
using System.IO.Compression;
using OxyPlot;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelChecker;
using System.Collections;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Net.Mail;
using System.Net.Security;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using System.Xml.Linq;
using ParatiePlusModel;
using ParatiePlus.TransferObject;
using ParatiePlus.Event;
using ParatiePlus.Util;
using Environment = ParatiePlusModel.Model.Environment;


namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// A single static logger serves every instance. The debug texts mark events sent with SND
        /// and events received with RCV, which makes message flow easy to follow in the log.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainModelService));

        /// <summary>
        /// Static, so every MainModelService instance records into the same ActionManager and
        /// therefore shares one action history.
        /// </summary>
        private static ActionManager actionManager = new ActionManager();

        public void ModifySeismicOptions(DesignSection designSection, SeismicOptions seismicOptions)
        {
            // The options are assigned before the event is sent, so any receiver that reads the
            // section while handling the MODIFY message already sees the new value.
            designSection.SeismicOptions = seismicOptions;
            logger.Debug("EVENT SND - SeismicOptions - MODIFY");
            // The payload is the new options object itself, not the design section, so receivers
            // only learn which options changed.
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<SeismicOptions>(ParatiePlus.Event.EventType.MODIFY, seismicOptions));
        }

        public List<PointXZ> GetSignificantPoints(Stage stage)
        {
            // The list is returned empty for a null stage. Points are appended in a fixed order of
            // element kinds, and duplicates are kept, so the same position can appear more than
            // once.
            List<PointXZ> pointsToZoom = new List<PointXZ>();
            if (stage != null)
            {
                IList<Strut> struts = ServiceLocator.StrutService.GetAllStrutsByStage(stage);
                foreach (var item in struts)
                {
                    // An element only contributes points when it is in the stage's active list for
                    // its kind. Elements that exist in the stage but are inactive leave the extent
                    // unchanged.
                    if (ServiceLocator.ActivationService.GetActiveStrutsByStage(stage).Contains(item))
                    {
                        // Two points at the element's elevation: one at each wall's X. Together
                        // they span the gap the element bridges between the walls.
                        pointsToZoom.Add(new PointXZ(item.SecondWall.X, item.Z));
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                IList<Slab> slabs = ServiceLocator.SlabService.GetAllSlabsByStage(stage);
                foreach (var item in slabs)
                {
                    if (ServiceLocator.ActivationService.GetActiveSlabsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.SecondWall.X, item.Z));
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                var wallElements = ServiceLocator.WallElementService.GetAllWallElementsByStage(stage);
                foreach (var item in wallElements)
                {
                    if (ServiceLocator.ActivationService.GetActiveWallElementsByStage(stage).Contains(item))
                    {
                        // A wall element adds its top (Z) and bottom (ZMin) at a single X, so it
                        // widens the extent vertically only.
                        pointsToZoom.Add(new PointXZ(item.X, item.Z));
                        pointsToZoom.Add(new PointXZ(item.X, item.ZMin));
                    }
                }
                var geopiles = ServiceLocator.GeopileService.GetAllGeopilesByStage(stage);
                foreach (var item in geopiles)
                {
                    if (ServiceLocator.ActivationService.GetActiveGeopilesByStage(stage).Contains(item))
                    {
                        // A geopile adds its top and bottom elevations at its X position.
                        pointsToZoom.Add(new PointXZ(item.X, item.TopElevation));
                        pointsToZoom.Add(new PointXZ(item.X, item.BottomElevation));
                    }
                }
                var combWallElements = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByStage(stage);
                foreach (var item in combWallElements)
                {
                    if (ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.X, item.Z));
                        pointsToZoom.Add(new PointXZ(item.X, item.ZMin));
                    }
                }
                var tieBacks = ServiceLocator.TieBackService.GetAllTiebacksByStage(stage);
                foreach (var item in tieBacks)
                {
                    if (ServiceLocator.ActivationService.GetActiveTieBacksByStage(stage).Contains(item))
                    {
                        // Three points: the head, the end of the free length, and the end of the
                        // bond length, each measured back along the angle. For a head at X 0, Z
                        // -2, free length 5, bond length 5 and an angle whose cosine is 0.8 and
                        // sine 0.6, the points are (0, -2), (-4, -5) and (-8, -8).
                        pointsToZoom.Add(new PointXZ(item.X, item.Z));
                        pointsToZoom.Add(new PointXZ(item.X.Value.Value - item.FreeLength.Value.Value * Math.Cos(item.Angle.ToRadiant()),
                                               item.Z.Value.Value - item.FreeLength.Value.Value * Math.Sin(item.Angle.ToRadiant())));
                        pointsToZoom.Add(new PointXZ(item.X.Value.Value - (item.FreeLength.Value.Value + item.BondLength.Value.Value) * Math.Cos(item.Angle.ToRadiant()),
                                              item.Z.Value.Value - (item.FreeLength.Value.Value + item.BondLength.Value.Value) * Math.Sin(item.Angle.ToRadiant())));
                    }
                }
                var springs = ServiceLocator.SpringService.GetAllSpringsByStage(stage);
                foreach (var item in springs)
                {
                    if (ServiceLocator.ActivationService.GetActiveSpringsByStage(stage).Contains(item))
                    {
                        // Springs, rakers, annular rings, slip restraints and fixed supports each
                        // add one point: the wall's X at the element's elevation.
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                var rakers = ServiceLocator.RakerService.GetAllRakersByStage(stage);
                foreach (var item in rakers)
                {
                    if (ServiceLocator.ActivationService.GetActiveRakersByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                // Candidates here come from the whole project. Only rings that are in this stage's
                // active list add a point.
                var annularRings = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();
                foreach (var item in annularRings)
                {
                    if (ServiceLocator.ActivationService.GetActiveAnnularRingsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                var slipRestraints = ServiceLocator.SlipRestraintService.GetAllSlipRestraintsByStage(stage);
                foreach (var item in slipRestraints)
                {
                    if (ServiceLocator.ActivationService.GetActiveSlipRestraintsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                var fixedSups = ServiceLocator.FixedSupportService.GetAllFixedSupportsByStage(stage);
                foreach (var item in fixedSups)
                {
                    if (ServiceLocator.ActivationService.GetActiveFixedSupportsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Z));
                    }
                }
                var geogrids = ServiceLocator.GeogridService.GetAllGeogridsByStage(stage);
                foreach (var geogrid in geogrids)
                {
                    if (ServiceLocator.ActivationService.GetActiveGeogridsByStage(stage).Contains(geogrid))
                    {
                        // Every soil nail position found for the geogrid adds both of its end
                        // points. A geogrid with no nails adds nothing.
                        var soilNailsForGeogrid = ModelAnalyzer.GetSoilNailsPositionsForGeogrid(geogrid, ServiceLocator.ApplicationService.CurrentStage);
                        if (soilNailsForGeogrid.Count > 0)
                        {
                            foreach (var SoilNail in soilNailsForGeogrid)
                            {
                                pointsToZoom.Add(SoilNail.Item1);
                                pointsToZoom.Add(SoilNail.Item2);
                            }
                        }
                    }
                }
                var surchargesSurface = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(stage);
                foreach (var item in surchargesSurface)
                {
                    if (ServiceLocator.ActivationService.GetActiveSurfaceSurchargesByStage(stage).Contains(item))
                    {
                        // A surface surcharge adds its start and end X, both at its Quota
                        // elevation.
                        pointsToZoom.Add(new PointXZ(item.StartX, item.Quota));
                        pointsToZoom.Add(new PointXZ(item.EndX, item.Quota));

                    }
                }
                var surchargesWall = ServiceLocator.WallSurchargeService.GetAllWallSurchargesByStage(stage);
                foreach (var item in surchargesWall)
                {
                    if (ServiceLocator.ActivationService.GetActiveWallSurchargesByStage(stage).Contains(item))
                    {
                        // A wall surcharge spans from its top to its lower elevation on the wall's
                        // X.
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.TopElevation));
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.LowerElevation));
                    }
                }
                var lineLadsWall = ServiceLocator.WallLineLoadService.GetAllWallLineLoadsByStage(stage);
                foreach (var item in lineLadsWall)
                {
                    if (ServiceLocator.ActivationService.GetActiveWallLineLoadsByStage(stage).Contains(item))
                    {
                        pointsToZoom.Add(new PointXZ(item.Wall.X, item.Elevation));
                    }
                }
                var wellPoints = ServiceLocator.WellPointService.GetAllWellPointsByStage(stage);
                foreach (var item in wellPoints)
                {
                    // Every item returned for the stage is used here. A well point adds its single
                    // (X, Z) point, and any other item adds its bottom and top elevations at its
                    // X.
                    if (item.IsWellPoint == true)
                    {
                        pointsToZoom.Add(new PointXZ(item.X, item.Z));
                    }
                    else
                    {
                        pointsToZoom.Add(new PointXZ(item.X, item.BottomElevation));
                        pointsToZoom.Add(new PointXZ(item.X, item.TopElevation));
                    }
                }
                // Every point of every top line part is added, so the ground profile always falls
                // inside the extent.
                if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                {
                    foreach (var item in stage.TopLine.TopLineParts)
                    {
                        pointsToZoom.AddRange(item.Points);
                    }
                }
                // Both the parts list and the points list have to be non-null before the water
                // line points are added.
                if (stage.Water != null && stage.Water.WaterLineParts != null && stage.Water.WaterLinePoints != null)
                {
                    pointsToZoom.AddRange(stage.Water.WaterLinePoints);
                }
            }
            return pointsToZoom;
        }

        /// <summary>
        /// Each catalog converts its entries from the unit system the catalog records to the
        /// current one. Only after that is its Uom overwritten, so a later change converts from the
        /// right source. A null catalog is skipped.
        /// </summary>
        private void UpdateUom()
        {
            if (_strandDiameterCatalog != null)
            {
                foreach (var crossSection in _strandDiameterCatalog.StrandDiameters)
                {
                    // The catalog's recorded Uom is the source of the conversion. Setting it
                    // before this loop would make the source and the target the same.
                    Util.UomChangeManager.ChangeProjectUomRecursive(crossSection, _strandDiameterCatalog.Uom, Environment.CurrentUomSystem);
                }
                _strandDiameterCatalog.Uom = Environment.CurrentUomSystem;
            }
            if (_rebarDiameterCatalogForEU != null)
            {
                foreach (var crossSection in _rebarDiameterCatalogForEU.RebarDiameters)
                {
                    Util.UomChangeManager.ChangeProjectUomRecursive(crossSection, _rebarDiameterCatalogForEU.Uom, Environment.CurrentUomSystem);
                }
                _rebarDiameterCatalogForEU.Uom = Environment.CurrentUomSystem;
            }
            if (_rebarDiameterCatalogForUS != null)
            {
                foreach (var crossSection in _rebarDiameterCatalogForUS.RebarDiameters)
                {
                    Util.UomChangeManager.ChangeProjectUomRecursive(crossSection, _rebarDiameterCatalogForUS.Uom, Environment.CurrentUomSystem);
                }
                _rebarDiameterCatalogForUS.Uom = Environment.CurrentUomSystem;
            }
        }

        /// <summary>
        /// Only a MODIFY event that carries a UOM_CHANGE request leads to conversion. Other request
        /// types are logged and ignored, and so is any other event type.
        /// </summary>
        private void UserRequestEventHandler(Object recipient, ParatiePlus.Event.Event<UserRequestTO> e)
        {
            switch (e.Type)
            {
                case ParatiePlus.Event.EventType.MODIFY:
                    logger.Debug("EVENT RCV - UserRequestEventHandler - MODIFY");
                    if (e.Target.UserRequestType == UserRequestTypeEnum.UOM_CHANGE)
                    {
                        logger.Debug("Updating catalog UOM system");
                        UpdateUom();
                    }
                    break;
                default:
                    logger.Debug("EVENT RCV - UserRequestEventHandler - Unknown case");
                    break;
            }
        }

        /// <summary>
        /// Returns the first line of the version file, or an empty string when no path is
        /// configured or no file exists at that path.
        /// </summary>
        public string LoadVersionNumber()
        {
            string version_filename = ServiceLocator.ApplicationService.VersionFilePath;

            string version_number;

            if (!string.IsNullOrEmpty(version_filename) && System.IO.File.Exists(version_filename))
            {
                using (StreamReader sr = new StreamReader(version_filename))
                {
                    // ReadLine returns null for an empty file, so the result can be null even
                    // though the file exists.
                    version_number = sr.ReadLine();
                }
            }
            else
            {
                return string.Empty;
            }

            return version_number;
        }

        /// <summary>
        /// Writes only when the file already exists at the configured path. It never creates the
        /// file, and without one the call does nothing.
        /// </summary>
        public void SaveVersionNumber(string version)
        {
            string version_filename = ServiceLocator.ApplicationService.VersionFilePath;

            if (!string.IsNullOrEmpty(version_filename) && System.IO.File.Exists(version_filename))
            {
                // A StreamWriter opened this way overwrites the file. It writes the version
                // followed by a line break, and LoadVersionNumber reads that same text back.
                using (StreamWriter sw = new StreamWriter(version_filename))
                {
                    sw.WriteLine(version);
                }
            }
        }

        public void IntegrateImportedProject(Project project)
        {
        }

        private List<Type> GetKnownTypeListForProject()
        {
            // A new list is built on every call, so a caller that adds to it does not affect other
            // callers.
            return new List<Type>() {
                typeof(ConcreteMaterial),
                typeof(SteelMaterial),
                typeof(WoodMaterial),
                typeof(UserMaterial),
                typeof(SteelRebarMaterial),
                typeof(LongitudinalReinforcement),
                typeof(BaseStructuralElement),
            };
        }

        /// <summary>
        /// Generic resolver for handling unknown types during serialization process
        /// </summary>
        public class GenericTypeResolver : DataContractResolver
        {
            /// <summary>
            /// Marks names written by TryResolveType. Only names in this namespace go through
            /// Type.GetType when read back.
            /// </summary>
            private const string ResolverNamespace = "genericTypeResolver";

            /// <summary>
            /// Reverses TryResolveType: a name in the resolver namespace is treated as an
            /// assembly-qualified type name, and any other name is left to the default resolver.
            /// </summary>
            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                if (typeNamespace == ResolverNamespace)
                {
                    // Type.GetType returns null when the named type cannot be loaded, and that
                    // null is returned as is.
                    return Type.GetType(typeName);
                }
                // The default resolver receives null as its own fallback resolver, so it cannot
                // call back into this class.
                return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            }

            public override bool TryResolveType(Type type, Type declaredType,
                DataContractResolver knownTypeResolver,
                out XmlDictionaryString typeName,
                out XmlDictionaryString typeNamespace)
            {
                // The default mapping is tried first, so types it already knows keep their normal
                // contract name and namespace.
                if (!knownTypeResolver.TryResolveType(
                         type, declaredType, null, out typeName, out typeNamespace))
                {
                    XmlDictionary dic = new XmlDictionary();
                    // The fallback name is the full assembly-qualified name, which is what
                    // ResolveName later passes to Type.GetType.
                    typeName = dic.Add(type.AssemblyQualifiedName);
                    typeNamespace = dic.Add(ResolverNamespace);
                }
                // Returns true in every case, because the fallback always gives a name and
                // namespace for a type the default resolver rejects.
                return true;
            }
        }
    }
}
