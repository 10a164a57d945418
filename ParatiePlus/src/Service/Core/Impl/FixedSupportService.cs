/*
 * Manages fixed supports, which live in each design section's StructuralElementList next to other
 * structural element kinds. Their per-stage state is kept in the section's
 * StageFixedSupportDependentDataDictionary, keyed first by support and then by stage. Adding,
 * deleting and editing stage data announce ADD, DELETE and MODIFY events through
 * WeakReferenceMessenger, while ModifyFixedSupport swaps the object in place without an event.
 * CreateDefaultFixedSupport builds an unattached support at mid-wall with a unique name, and
 * AddFixedSupport then places it in the section owning its wall.
 * GetActiveValueOfFixedSupportByStage needs the stage entries that
 * CreateFixedSupportStageDependentData builds.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using ParatiePlus.Util;
using Path = System.IO.Path;

namespace ParatiePlus.Service.Core.Impl
{
    public class FixedSupportService : IFixedSupportService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FixedSupportService));
        public void AddFixedSupport(ParatiePlusModel.Model.ModelObject.FixedSupport fixedSupport)
        {
            Wall selectedWall = fixedSupport.Wall;
            // The target section is found from the support's wall, not from the current design
            // section.
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(selectedWall.Id);
            logger.Debug("AddFixedSupport(" + fixedSupport + ") to DesignSection (" + ds.Name + ")");
            ds.StructuralElementList.Add(fixedSupport);
            // The support becomes the current selection before the ADD event goes out, so it is
            // already selected when the event is received.
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(fixedSupport);
            logger.Debug("EVENT SND - FixedSupport Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<FixedSupport>(EventType.ADD, fixedSupport));
        }

        public FixedSupport GetFixedSupportById(int id)
        {
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                {
                    // The element list mixes structural element kinds, so the type is checked
                    // along with the id; the first match across all sections is returned.
                    if (bse.Id == id && bse is FixedSupport)
                    {
                        return bse as FixedSupport;
                    }
                }
            }
            return null;
        }

        public List<FixedSupport> GetAllFixedSupportsInProject()
        {
            List<FixedSupport> fixedSupports = new List<FixedSupport>();
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                {
                    // Supports whose wall has IsEnabled false are left out of the result.
                    if (bse is FixedSupport && bse.Wall.IsEnabled)
                    {
                        fixedSupports.Add(bse as FixedSupport);
                    }
                }
            }
            return fixedSupports;
        }

        /// <summary>
        /// Builds a name that no support on an enabled wall in section ds already uses. The base is
        /// the given support's name, or "FixedSupport" when none is given, and "_New" is appended
        /// until nothing clashes. For example, with "FixedSupport" and "FixedSupport_New" present,
        /// the first pass gives "FixedSupport_New", the rescan gives "FixedSupport_New_New", and
        /// the third pass finds no clash. Supports on disabled walls are ignored, so their names
        /// can be reused.
        /// </summary>
        private string ProposeName(DesignSection ds, FixedSupport fs = null)
        {
            string name;
            if (fs != null)
                name = fs.Name;
            else
                name = "FixedSupport";
            List<FixedSupport> fixedSupports = new List<FixedSupport>();
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
            {
                if (designSection == ds)
                {
                    foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                    {
                        if (bse is FixedSupport && bse.Wall.IsEnabled)
                        {
                            fixedSupports.Add(bse as FixedSupport);
                        }
                    }
                }
            }
            bool isFind = false;
            // After each append the scan starts over from the top, because the longer name may
            // match a support that was already passed.
            do
            {
                isFind = false;
                foreach (var item in fixedSupports)
                {
                    if (name == item.Name)
                    {
                        name += "_New";
                        isFind = true;
                        break;
                    }
                }
            } while (isFind);
            return name;
        }

        public FixedSupport CreateDefaultFixedSupport(Wall wall)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            FixedSupport fixedSupport = new FixedSupport(GuidGenerator.GenerateNewGuid());
            var wextension = ServiceLocator.MainModelService.GetWallExtension(wall);
            // Item2 − (Item2 − Item1)/2 is the midpoint of the wall extension; with Item1 = 0 and
            // Item2 = −10 it gives −10 − (−10)/2 = −5.
            fixedSupport.Z = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wextension.Item2.Value - (wextension.Item2.Value - wextension.Item1.Value) / 2);
            // Name uniqueness is checked against the current design section, which may differ from
            // the one that owns the wall.
            fixedSupport.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection(), null);
            fixedSupport.Angle = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(0.0);
            // A spacing of 1 in the UomSystemEnum.M_KN_S_K length unit is converted to the
            // project's unit system, so the stored value is in project units.
            fixedSupport.HorizontalSpacing = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            // The support is only linked to its wall here; it is not yet in any section's element
            // list until AddFixedSupport is called.
            fixedSupport.Wall = wall;
            return fixedSupport;
        }

        public void ModifyFixedSupport(FixedSupport fixedSupport)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupport.Id);
            if (ds != null)
            {
                for (int i = 0; i < ds.StructuralElementList.Count; i++)
                {
                    // Every entry with the same id and type is replaced; nothing happens when no
                    // section holds the id, and no event is sent either way.
                    if (ds.StructuralElementList[i] is FixedSupport && ds.StructuralElementList[i].Id == fixedSupport.Id)
                    {
                        ds.StructuralElementList[i] = fixedSupport;
                    }
                }
            }
        }

        public void DeleteFixedSupport(FixedSupport fixedSupport)
        {
            logger.Debug("DeleteFixedSupport(" + fixedSupport + ")");
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupport.Id);
            if (ds != null)
            {
                // The DELETE event is sent only when a section containing the support was found.
                ds.StructuralElementList.Remove(fixedSupport);
                logger.Debug("EVENT SND - FixedSupport Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<FixedSupport>(EventType.DELETE, fixedSupport));
            }
        }

        public void ModifyFixedSupportStageDependentData(FixedSupport fixedSupport, Dictionary<Stage, FixedSupportStageDependentData> data)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupport.Id);
            if (designSection != null)
            {
                // Data is replaced only for a support that already has an entry; otherwise the
                // call does nothing and sends no event.
                if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
                {
                    designSection.StageFixedSupportDependentDataDictionary[fixedSupport] = data;
                    logger.Debug("EVENT SND - FixedSupport Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<FixedSupport>(EventType.MODIFY, fixedSupport));
                }
            }
        }

        /// <summary>
        /// restituisce i vincoli fissi visibili nella progettazione della fase data
        /// </summary>
        /// <param name="stage">fase di cui si vogliono ottenere i vincoli fissi</param>
        /// <returns>lista di FixedSupport</returns>
        public List<FixedSupport> GetAllFixedSupportsByStage(Stage stage)
        {
            List<FixedSupport> fixedSupportList = new List<FixedSupport>();
            // A null stage or a stage without a parent section yields an empty list; otherwise the
            // parent's IsElementVisible filters the supports.
            if (stage != null && stage.Parent != null)
            {
                foreach (var fs in stage.Parent.StructuralElementList)
                {
                    FixedSupport fixedSupport = fs as FixedSupport;
                    if (fixedSupport != null)
                    {
                        if (stage.Parent.IsElementVisible(fixedSupport))
                        {
                            fixedSupportList.Add(fixedSupport);
                        }
                    }
                }
            }
            return fixedSupportList;
        }
        /// <summary>
        /// Crea un nuovo stato del vincolo fisso per ogni fase della progettazione
        /// </summary>
        /// <param name="stage">La fase da cui si ricava la progettazione</param>
        /// <param name="fixedSupport">Il vincolo fisso</param>
        public void CreateFixedSupportStageDependentData(Stage stage, FixedSupport fixedSupport)
        {
            DesignSection ds = stage.Parent;
            // Any existing entry is reset to an empty dictionary, so earlier per-stage values for
            // this support are discarded.
            if (!ds.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
            {
                ds.StageFixedSupportDependentDataDictionary.Add(fixedSupport, new Dictionary<Stage, FixedSupportStageDependentData>());
            }
            else
            {
                ds.StageFixedSupportDependentDataDictionary[fixedSupport] = new Dictionary<Stage, FixedSupportStageDependentData>();
            }
            // One default data object is added for each stage in StageList at call time; stages
            // created later get no entry from here.
            foreach (Stage s in ds.StageList)
            {
                ds.StageFixedSupportDependentDataDictionary[fixedSupport].Add(s, new FixedSupportStageDependentData());
            }
        }

        public bool GetActiveValueOfFixedSupportByStage(Stage stage, FixedSupport fixedSupport)
        {
            bool ret = false;
            // The dictionary indexers throw KeyNotFoundException when the support or the stage has
            // no entry.
            if (stage.Parent.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active) ret = true;
            return ret;
        }
        /// <summary>
        /// Elimina lo stato del vincolo fisso passato come parametro dal dictionary delle stage dependent
        /// </summary>
        public void DeleteFixedSupportStageDependentData(FixedSupport fixedSupport)
        {
            DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(fixedSupport.Id);

            // Dictionary Remove returns false and changes nothing when the support has no entry.
            ds.StageFixedSupportDependentDataDictionary.Remove(fixedSupport);
        }
    }
}
