/*
 * Converts every physical quantity reachable from a model object from one unit system to another
 * by walking its public properties with reflection. ChangeProjectUom resets the shared static
 * visit lists, stamps a Project with the new system and starts ChangeProjectUomRecursive. That
 * method dispatches each property value by type: model objects, points, polygons, quantity
 * containers, lists and dictionary entries are descended into, PhysicalBase values go to
 * ChangeUomOnProperty, and custom sheet pile and beam sections are converted once per run.
 * Properties marked with RecurseBlockAttribute are skipped everywhere. ChangeSoilListUom and
 * ChangeMaterialListUom convert only the quantities held directly on each soil or material.
 */
using log4net;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace ParatiePlus.Util
{
    public class UomChangeManager
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(UomChangeManager));

        /* a static list with the BaseModelObject Id already processed in order to avoid cyclic references */
        private static List<int> idProcessed;

        /* a static list with the sheet pile and beam section Id already processed in order to avoid duplicates. Will check only custom (non standard) sections */
        static List<object> customSectionObjectsProcessed;


        /* change the project unit of measures
         * 
         * recursively reflect project object
         */
        public static void ChangeProjectUom(object currentObject, ParatiePlusModel.Model.UomSystemEnum oldSystem, ParatiePlusModel.Model.UomSystemEnum newSystem)
        {
            // New lists on each top-level call mean objects converted in an earlier run are
            // visited again. ChangeProjectUomRecursive relies on these lists, so calling it before
            // any call here fails on a null list as soon as it reaches a model object.
            idProcessed = new List<int>();
            customSectionObjectsProcessed = new List<object>();
            
            // The project is stamped with the new system before its values are walked, and this is
            // not undone if the walk fails.
            if(currentObject is Project)
            {
                (currentObject as Project).ProjectUom = newSystem;
            }

            try
            {
                ChangeProjectUomRecursive(currentObject, oldSystem, newSystem);
            }
            catch (Exception ex)
            {
                // The error is shown to the user and then rethrown unchanged, so the caller still
                // sees it; values converted before the failure keep their new values.
                MessageBox.Show(ex.Message, "Changing Project UOM", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
            
        }

        /// <summary>
        /// Visits each positive BaseModelObject id at most once so back-references between model
        /// objects do not recurse forever; objects with id zero or below, and other objects, are
        /// visited every time they are reached.
        /// </summary>
        public static void ChangeProjectUomRecursive(object currentObject, ParatiePlusModel.Model.UomSystemEnum oldSystem, ParatiePlusModel.Model.UomSystemEnum newSystem)
        {
            int currentObjectId;
            if (currentObject is BaseModelObject)
            {
                // If object A with Id 5 holds B, and B holds A again, the second visit to A
                // returns here because 5 is already listed.
                if ((currentObject as BaseModelObject).Id > 0 && idProcessed.Contains(((currentObject as BaseModelObject)).Id))
                    return;

                currentObjectId = (currentObject as BaseModelObject).Id;
                idProcessed.Add(currentObjectId);
            }
            else
            {
                // Points, polygons, containers and dictionary entries fall here and are logged
                // with ID 0.
                currentObjectId = 0; // not Base Model Object
            }
             

            Type ObjType = currentObject.GetType();
            string typeName = ObjType.FullName;
            logger.Debug("reflecting object " + currentObject + " - ID=" + currentObjectId);

            // Every public property getter is run, including computed ones; an inherited
            // RecurseBlockAttribute also opts a property out, since attributes are read with
            // inherit set to true.
            foreach (PropertyInfo item in ObjType.GetProperties())
            {
               
                string propName = item.Name;

                if (propName == "PolygonalProfiles")
                {
                    logger.Debug("BREAK");
                }

                var attrs = item.GetCustomAttributes(true);
                bool isRecurseBlock = false;
                object currentProp;
                foreach (var attr in attrs)
                {
                    if (attr is RecurseBlockAttribute)
                    {
                        isRecurseBlock = true;
                        break;
                    }
                }

                if (!isRecurseBlock)
                {
                    currentProp = ObjType.GetProperty(propName).GetValue(currentObject, null);
                    if(currentProp != null)
                    {
                        string propType = item.PropertyType.ToString();
                        
                        // The order of these checks matters: a value matching several of them, for
                        // example a model object that is also a quantity container, takes only the
                        // first matching branch.
                        if (currentProp is BaseModelObject)
                        // base model object
                        {
                            int currentPropId = (currentProp as BaseModelObject).Id;
                            // This is the same visited test the recursive call makes, done here to
                            // avoid the call; ids of zero or below always recurse.
                            if (currentPropId > 0 && idProcessed.Contains(currentPropId))
                            {
                                string currentPropTypeName = currentProp.GetType().FullName; 
                                logger.Debug("already reflected object " + currentProp + " - ID=" + currentPropId);
                                continue;
                            }
                            else
                                ChangeProjectUomRecursive(currentProp, oldSystem, newSystem);
                        }
                        else if (currentProp is PointXZ)
                        {
                            // Points and polygons are not model objects, but they are descended
                            // into so their quantity properties are converted too.
                            ChangeProjectUomRecursive(currentProp as PointXZ, oldSystem, newSystem);
                        }
                        else if (currentProp is PolygonXZ)
                        {
                            ChangeProjectUomRecursive((currentProp as PolygonXZ), oldSystem, newSystem);
                        }
                        else if (currentProp is PhysicalBase)
                        {
                            // Leaf case: the quantity's stored value itself is converted.
                            ChangeUomOnProperty(currentProp as PhysicalBase, oldSystem, newSystem);
                        }
                        else if (currentProp.GetType().IsGenericType && currentProp.GetType().GetGenericTypeDefinition() == typeof(List<>))
                        {
                            var list = currentProp as System.Collections.ICollection;
                            if (list != null)
                            {
                                foreach (var element in list)
                                {
                                    ChangeProjectUomRecursive(element, oldSystem, newSystem);
                                }
                            }
                        }
                        else if (currentProp.GetType().IsGenericType && currentProp.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
                        {
                            var dict = currentProp as System.Collections.IDictionary;
                            if (dict != null)
                            {
                                // Each entry is a DictionaryEntry, whose Key and Value properties
                                // are then dispatched by the recursive walk, so both keys and
                                // values are converted.
                                foreach (var entry in dict)
                                {
                                    ChangeProjectUomRecursive(entry, oldSystem, newSystem);
                                }

                                // Create temporary arrays to hold keys and values
                                int countList = dict.Keys.Count;
                                var keysArray = new object[countList];
                                var valuesArray = new object[countList];


                                // Copy keys and values to temporary arrays
                                dict.Keys.CopyTo(keysArray, 0);
                                dict.Values.CopyTo(valuesArray, 0);

                                // Clear the dictionary
                                dict.Clear();

                                // Reinsert key-value pairs in that order
                                for (int i = 0; i < countList; i++)
                                {
                                    dict.Add(keysArray[i], valuesArray[i]);
                                }
                            }

                        }
                        else if (currentProp is IPhysicalQuantityContainer)
                        {
                            ChangeProjectUomRecursive(currentProp, oldSystem, newSystem);
                        }
                        else if(currentProp is SheetPileSection || currentProp is BeamSection)
                        {
                            SheetPileSection currSheetPile = currentProp as SheetPileSection;
                            BeamSection currBeam = currentProp as BeamSection;
                            if(currSheetPile != null)
                            {
                                SheetPileSection pileSectionFromInventory = ServiceLocator.SectionService.GetSheetPileSectionByCode(currSheetPile.Code);
                                // A section that is the very object the section service returns
                                // for its code is left unconverted. Any other section object is
                                // converted once per run and then recorded, so sharing it across
                                // elements does not convert it twice.
                                if (pileSectionFromInventory != currSheetPile && !customSectionObjectsProcessed.Contains(currSheetPile))
                                {
                                    ChangeProjectUomRecursive(currSheetPile, oldSystem, newSystem);
                                    customSectionObjectsProcessed.Add(currSheetPile);
                                }
                            }
                            else if(currBeam != null)
                            {
                                BeamSection beamSectionFromInventory = ServiceLocator.SectionService.GetBeamSectionByCode(currBeam.Code);
                                if (beamSectionFromInventory != currBeam && !customSectionObjectsProcessed.Contains(currBeam))
                                {
                                    ChangeProjectUomRecursive(currBeam, oldSystem, newSystem);
                                    customSectionObjectsProcessed.Add(currBeam);
                                }
                            }
                        }
                        else
                        {
                            // Anything else, such as strings, numbers or enums, is only written to
                            // the console and left unchanged.
                            Console.WriteLine(currentProp.ToString() + " not managed");
                        }
                    }
                }
            }
        }

        /* change the soil unit of measures for old projects where the soil properties were not stored with the IHaveBeenConverted logic for PhysicalQuantity*/
        public static void ChangeSoilListUom(List<Soil> soilList, ParatiePlusModel.Model.UomSystemEnum soilUomSystem, ParatiePlusModel.Model.UomSystemEnum currentUomSystem)
        {
            // A null list is ignored.
            if (soilList == null)
                return;
            foreach (Soil item in soilList)
            {
                Type ObjType = item.GetType();
                // Unlike the project walk, this pass never descends: only PhysicalBase values held
                // directly on each soil are converted.
                foreach (PropertyInfo prop in ObjType.GetProperties())
                {
                    string propName = prop.Name;

                    var attrs = prop.GetCustomAttributes(true);
                    bool isRecurseBlock = false;
                    object currentProp;
                    foreach (var attr in attrs)
                    {
                        if (attr is RecurseBlockAttribute)
                        {
                            isRecurseBlock = true;
                            break;
                        }
                    }

                    if (!isRecurseBlock)
                    {
                        currentProp = ObjType.GetProperty(propName).GetValue(item, null);
                        if (currentProp != null)
                        {
                            string propType = prop.PropertyType.ToString();
                            if (currentProp is PhysicalBase)
                            {
                                ChangeUomOnProperty(currentProp as PhysicalBase, soilUomSystem, currentUomSystem);
                            }
                        }
                    }
                }
            }
        }


        /* change the system of the property value
         */
        public static void ChangeUomOnProperty(PhysicalBase measure, ParatiePlusModel.Model.UomSystemEnum oldSystem, ParatiePlusModel.Model.UomSystemEnum newSystem)
        {
            // A measure with no recorded system is taken to be in oldSystem.
            if (!measure.UomSystemOfStoredValue.HasValue)
            {
                measure.UomSystemOfStoredValue = (int)oldSystem;
            }

            // Converting only when the recorded system differs keeps a second visit from
            // converting twice: after the first pass it reads newSystem and is skipped.
            if (measure.UomSystemOfStoredValue.Value != (int)newSystem)
            {
                measure.Value = ParatiePlusModel.Model.UomSystem.Convert(measure, oldSystem, newSystem);
                measure.UomSystemOfStoredValue = (int)newSystem;
            }
           
        }



        /* change the material unit of measures for old projects where the material properties were not stored with the IHaveBeenConverted logic for PhysicalQuantity*/
        public static void ChangeMaterialListUom(List<BaseMaterial> materialList, ParatiePlusModel.Model.UomSystemEnum soilUomSystem, ParatiePlusModel.Model.UomSystemEnum currentUomSystem)
        {
            // This is the same shallow pass as for soils, applied to each material's direct
            // quantity properties; the second parameter is the system the values are converted
            // from.
            if (materialList == null)
                return;
            foreach (BaseMaterial item in materialList)
            {
                Type ObjType = item.GetType();
                foreach (PropertyInfo prop in ObjType.GetProperties())
                {
                    string propName = prop.Name;

                    var attrs = prop.GetCustomAttributes(true);
                    bool isRecurseBlock = false;
                    object currentProp;
                    foreach (var attr in attrs)
                    {
                        if (attr is RecurseBlockAttribute)
                        {
                            isRecurseBlock = true;
                            break;
                        }
                    }

                    if (!isRecurseBlock)
                    {
                        currentProp = ObjType.GetProperty(propName).GetValue(item, null);
                        if (currentProp != null)
                        {
                            string propType = prop.PropertyType.ToString();
                            if (currentProp is PhysicalBase)
                            {
                                ChangeUomOnProperty(currentProp as PhysicalBase, soilUomSystem, currentUomSystem);
                            }
                        }
                    }
                }
            }
        }
    }
}
