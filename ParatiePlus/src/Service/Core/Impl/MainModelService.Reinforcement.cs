/*
 * Manages the reinforcement cages of wall elements in the project model. It finds longitudinal and
 * shear reinforcements by walking design sections, their structural elements, the wall elements
 * among them, their cages and the cages' longitudinal reinforcements. It builds default stirrups
 * and rebars from the bars that already exist, and adds, replaces or removes items in the cage
 * lists. After most of these changes it sends an ADD, MODIFY or DELETE `Event` through
 * `WeakReferenceMessenger`, always after the model is changed, so a receiver that reads the model
 * sees the new state. Unit handling relies on `_project.ProjectUom` and on
 * `_rebarDiameterCatalogForEU`, which turns computed lengths into catalog diameters within a
 * tolerance.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Service for managing the ParatiePlus project model and related operations.
    /// Implements the IMainModelService interface.
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        #region ReinforcementCage

        /// <summary>
        /// Retrieves a LongitudinalReinforcement by its ID.
        /// </summary>
        /// <param name="id">The ID of the reinforcement to retrieve.</param>
        /// <returns>The requested LongitudinalReinforcement or null if not found.</returns>
        public LongitudinalReinforcement? GetLongitudinalReinforcementByRebarId(int id)
        {
            // Logs entry only; the search below returns the first match in design-section order,
            // so if rebar ids repeat, the reinforcement found first wins.
            logger.Debug("GetLongitudinalReinforcementByRebarId **************************************");
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (BaseStructuralElement element in designSection.StructuralElementList)
                {
                    // Only wall elements carry a reinforcement cage here; any other structural
                    // element is skipped, even if it holds rebars.
                    if (element is BaseWallElement wallElement)
                    {
                        if (wallElement.ReinforcementCage != null)
                        {
                            if (wallElement.ReinforcementCage.LongitudinalReinforcements != null)
                            {
                                if (wallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                                {
                                    // Within each longitudinal reinforcement the left bars are
                                    // checked first, then the right bars, then the generic bars.
                                    // The owning longitudinal reinforcement is returned, not the
                                    // rebar itself.
                                    foreach (LongitudinalReinforcement longitudinalReinforcement in wallElement.ReinforcementCage.LongitudinalReinforcements)
                                    {
                                        foreach (Rebar rebar in longitudinalReinforcement.LeftRebars)
                                        {
                                            if (rebar.Id == id)
                                            {
                                                return longitudinalReinforcement;
                                            }
                                        }
                                        foreach (Rebar rebar in longitudinalReinforcement.RightRebars)
                                        {
                                            if (rebar.Id == id)
                                            {
                                                return longitudinalReinforcement;
                                            }
                                        }
                                        foreach (Rebar rebar in longitudinalReinforcement.GenericRebars)
                                        {
                                            if (rebar.Id == id)
                                            {
                                                return longitudinalReinforcement;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no wall in any design section holds a rebar with this id, including
            // when the project has no design sections at all.
            return null;
        }

        /// <summary>
        /// Retrieves a ShearReinforcement by its ID.
        /// </summary>
        /// <param name="id">The ID of the reinforcement to retrieve.</param>
        /// <returns>The requested ShearReinforcement or null if not found.</returns>
        public ShearReinforcement? GetShearReinforcementById(int id)
        {
            logger.Debug("GetShearReinforcementById **************************************");
            // Only searches shear reinforcements attached to longitudinal reinforcements inside
            // wall cages. A null cage, null longitudinal list or null shear list is skipped rather
            // than treated as an error.
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (BaseStructuralElement element in designSection.StructuralElementList)
                {
                    if (element is BaseWallElement wallElement)
                    {
                        if (wallElement.ReinforcementCage != null)
                        {
                            if (wallElement.ReinforcementCage.LongitudinalReinforcements != null)
                            {
                                foreach (LongitudinalReinforcement longitudinalReinforcement in wallElement.ReinforcementCage.LongitudinalReinforcements)
                                {
                                    if (longitudinalReinforcement.ShearReinforcementsList != null)
                                    {
                                        foreach (ShearReinforcement shearReinforcement in longitudinalReinforcement.ShearReinforcementsList)
                                        {
                                            if (shearReinforcement.Id == id)
                                            {
                                                // The first shear reinforcement with a matching id
                                                // is returned. Later duplicates with the same id are
                                                // never reached.
                                                return shearReinforcement;
                                            }
                                        }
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
        /// Modifies the provided ShearReinforcement in the model.
        /// </summary>
        /// <param name="reinforcement">The ShearReinforcement to modify.</param>
        public void ModifyShearReinforcement(ShearReinforcement reinforcement)
        {
            logger.Debug("ModifyShearReinforcement **************************************");
            // The model is updated before the message is sent, so listeners that read the model
            // see the replacement. The MODIFY event is sent even when no matching item was found
            // and nothing changed.
            _modifyShearReinforcement(reinforcement);

            logger.Debug("EVENT SND - ShearReinforcement - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<ShearReinforcement>(EventType.MODIFY, reinforcement));
        }

        /// <summary>
        /// Replaces by id rather than editing fields: the passed object takes the list slot of the
        /// old one. Within each longitudinal reinforcement only the first match is replaced, but
        /// every longitudinal reinforcement of the cage is scanned. If no cage is found, nothing
        /// happens.
        /// </summary>
        public void _modifyShearReinforcement(ShearReinforcement reinforcement)
        {
            ReinforcementCage reinforcementCage = GetReinforcementCageByShearReinforcementId(reinforcement.Id);
            if (reinforcementCage != null)
            {
                foreach (LongitudinalReinforcement longitudinalReinforcement in reinforcementCage.LongitudinalReinforcements)
                {
                    if (longitudinalReinforcement.ShearReinforcementsList != null)
                    {
                        for (int i = 0; i < longitudinalReinforcement.ShearReinforcementsList.Count; i++)
                        {
                            if (longitudinalReinforcement.ShearReinforcementsList[i].Id == reinforcement.Id)
                            {
                                // After this assignment the caller's object is the one held by the
                                // model, so later edits to that object change the model directly.
                                longitudinalReinforcement.ShearReinforcementsList[i] = reinforcement;
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Deletes the provided ShearReinforcement from the model.
        /// </summary>
        /// <param name="reinforcement">The ShearReinforcement to delete.</param>
        public void DeleteShearReinforcement(ShearReinforcement reinforcement)
        {
            logger.Debug("DeleteShearReinforcement **************************************");
            // The cage is located by id, but `List.Remove` below matches by the element type's
            // `Equals`. The object passed in therefore has to match the stored item under that
            // comparison for it to be removed.
            ReinforcementCage reinforcementCage = GetReinforcementCageByShearReinforcementId(reinforcement.Id);
            if (reinforcementCage != null)
            {
                // Removal is tried on every longitudinal reinforcement of the cage, because the
                // stirrup's parent is not known here.
                foreach (LongitudinalReinforcement longitudinalReinforcement in reinforcementCage.LongitudinalReinforcements)
                {
                    if (longitudinalReinforcement.ShearReinforcementsList != null)
                    {
                        longitudinalReinforcement.ShearReinforcementsList.Remove(reinforcement);
                    }
                }
                // Unlike the modify path, the DELETE event is sent only when a cage was found. It
                // is still sent if `Remove` matched nothing.
                logger.Debug("EVENT SND - ShearReinforcement - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<ShearReinforcement>(EventType.DELETE, reinforcement));
            }
        }

        /// <summary>
        /// Creates a default ShearReinforcement object with predefined values.
        /// </summary>
        /// <param name="longitReinf">The current longitudinal reinforcement.</param>
        /// <returns>A default ShearReinforcement object.</returns>
        public ShearReinforcement CreateDefaultShearReinforcement(LongitudinalReinforcement longitReinf)
        {
            // Starting quote and length are copied as raw values from the longitudinal
            // reinforcement without unit conversion, so they stay in whatever unit it stores. Each
            // falls back to 0 when the source is null or has no value.
            var startingQuote = 0.0;
            if (longitReinf != null && longitReinf.StartingQuote != null)
            {
                if (longitReinf.StartingQuote.Value.HasValue)
                {
                    startingQuote = longitReinf.StartingQuote.Value.Value;
                }
            }
            var length = 0.0;
            if (longitReinf != null && longitReinf.Length != null)
            {
                if (longitReinf.Length.Value.HasValue)
                {
                    length = longitReinf.Length.Value.Value;
                }
            }
            // The default step is 0.3 in metres. It is converted to the project unit below.
            var dalt = 0.3;
            // When the longitudinal reinforcement has no stirrups yet, or the catalog's first
            // diameter has no value, the step stays at 0.3 m.
            if (longitReinf != null && longitReinf.ShearReinforcementsList != null && longitReinf.ShearReinforcementsList.Count > 0)
            {
                if (_rebarDiameterCatalogForEU?.RebarDiameters[0]?.Diameter?.Value.HasValue == true)
                {
                    // The next stirrup step is the largest existing step plus two of the smallest
                    // catalog diameters. For example, with a max step of 0.20 and a catalog
                    // diameter of 0.008, the new step is 0.216. The existing steps are read in the
                    // project unit while the diameter is in catalog units, and the result is then
                    // converted from the project unit to metres for the conversion below. Every
                    // existing stirrup must have a Step with a value, or this throws.
                    dalt = UomSystem.Convert(new PhysicalLength(longitReinf.ShearReinforcementsList.Max(x => x.Step.Value.Value) + (2 * _rebarDiameterCatalogForEU.RebarDiameters[0].Diameter.Value.Value)), _project.ProjectUom, UomSystemEnum.M_KN_S_K).Value;
                }


            }
            // `dalt` is in metres at this point and is converted into the project unit. For
            // example, with a metre-based project unit 0.3 stays 0.3.
            var stepConverted = UomSystem.Convert(new PhysicalLength(dalt), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            var diaLingConverted = UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            var diaStocking = 0.0;
            if (longitReinf != null && longitReinf.LeftRebars != null && longitReinf.LeftRebars.Count > 0)
            {
                if (longitReinf.LeftRebars[0].Diameter != null)
                {
                    if (longitReinf.LeftRebars[0].Diameter.Diameter.Value.HasValue)
                    {
                        diaStocking = longitReinf.LeftRebars[0].Diameter.Diameter.Value.Value;
                    }
                }
            }
            // The result is only built, not attached. The caller has to pass it to
            // AddShearToLongitudinalReinforcement for it to enter the model and raise an ADD
            // event.
            return new ShearReinforcement
            {
                Id = GuidGenerator.GenerateNewGuid(),
                StartingQuote = new PhysicalLength(startingQuote),
                Length = new PhysicalLength(length),
                Step = new PhysicalLength(stepConverted),
                Diameter = GetRebarDiameterByDia(new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.012), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value)),
                StirrupsNumber = 2.0
            };
        }

        /// <summary>
        /// Adds a new ShearReinforcement to the LongitudinalReinforcement.
        /// </summary>
        /// <param name="shearReinforcement">The ShearReinforcement to add.</param>
        /// <param name="longitudinalReinforcement">The LongitudinalReinforcement to which the reinforcement should be added.</param>
        public void AddShearToLongitudinalReinforcement(ShearReinforcement shearReinforcement, LongitudinalReinforcement longitudinalReinforcement)
        {
            // A null target is ignored silently and no event is sent.
            if (longitudinalReinforcement == null)
            {
                return;
            }

            // A missing stirrup list is created on first use, so a new longitudinal reinforcement
            // can receive its first stirrup.
            if (longitudinalReinforcement.ShearReinforcementsList == null)
            {
                longitudinalReinforcement.ShearReinforcementsList = new List<ShearReinforcement>();
            }

            // There is no duplicate check, so adding the same stirrup twice gives two list entries
            // and two ADD events.
            longitudinalReinforcement.ShearReinforcementsList.Add(shearReinforcement);
            logger.Debug("EVENT SND - ShearReinforcement - ADD");
            WeakReferenceMessenger.Default.Send(new Event<ShearReinforcement>(EventType.ADD, shearReinforcement));
        }

        /// <summary>
        /// Creates a default left Rebar object with predefined values.
        /// </summary>
        /// <param name="reinforcement">The current longitudinal reinforcement.</param>
        /// <returns>A default Rebar object.</returns>
        public Rebar? CreateDefaultLeftRebar(LongitudinalReinforcement reinforcement)
        {
            // Returns null when there are no existing left bars, because the new bar's position
            // and size are derived from them. The first bar of a side cannot be created this way.
            if (reinforcement == null || reinforcement.LeftRebars == null || reinforcement.LeftRebars.Count == 0)
            {
                return null;
            }

            // Picks the left bar farthest from the border. The comparison is strict and starts at
            // 0, so on ties the earlier bar is kept, and if every distance is 0 or less the first
            // bar is used.
            Rebar defaultReinforcement = reinforcement.LeftRebars[0];
            double maxBarPos = 0.0;
            foreach (Rebar rebar in reinforcement.LeftRebars)
            {
                if (rebar.DistanceFromBorder.Value.Value > maxBarPos)
                {
                    maxBarPos = rebar.DistanceFromBorder.Value.Value;
                    defaultReinforcement = rebar;
                }
            }

            // The new bar copies the bar number and the same diameter object, and sits two
            // diameters past the farthest bar. For example, a distance of 0.10 and a diameter of
            // 0.02 give 0.14.
            return new Rebar
            {
                Id = GuidGenerator.GenerateNewGuid(),
                BarNumber = defaultReinforcement.BarNumber,
                Diameter = defaultReinforcement.Diameter,
                DistanceFromBorder = new PhysicalLength(defaultReinforcement.DistanceFromBorder.Value.Value +
                                    2 * defaultReinforcement.Diameter.Diameter.Value.Value),
            };
        }

        /// <summary>
        /// Adds a Rebar to the LongitudinalReinforcement.
        /// </summary>
        /// <param name="rebar">The Rebar to add.</param>
        /// <param name="longitudinalReinforcement">The LongitudinalReinforcement to which the reinforcement should be added.</param>
        public void AddLeftRebarToLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
        {
            // A null target is ignored without an event; otherwise the left list is created if
            // needed and the bar is appended without a duplicate check.
            if (longitudinalReinforcement == null)
            {
                return;
            }

            if (longitudinalReinforcement.LeftRebars == null)
            {
                longitudinalReinforcement.LeftRebars = new List<Rebar>();
            }

            longitudinalReinforcement.LeftRebars.Add(rebar);
            logger.Debug("EVENT SND - Rebar - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Rebar>(EventType.ADD, rebar));
        }

        /// <summary>
        /// Removes a Rebar from the LongitudinalReinforcement.
        /// </summary>
        /// <param name="rebar">The Rebar to remove.</param>
        /// <param name="longitudinalReinforcement">The LongitudinalReinforcement from which the reinforcement should be removed.</param>
        public void RemoveLeftRebarFromLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
        {
            // Nothing happens and no event is sent when the target or its left list is null.
            if (longitudinalReinforcement == null)
            {
                return;
            }

            if (longitudinalReinforcement.LeftRebars == null)
            {
                return;
            }

            // The result of `Remove` is not checked, so the DELETE event below is sent even when
            // the bar was not in the list.
            longitudinalReinforcement.LeftRebars.Remove(rebar);

            logger.Debug("EVENT SND - Rebar - DELETE");
            WeakReferenceMessenger.Default.Send(new Event<Rebar>(EventType.DELETE, rebar));
        }

        /// <summary>
        /// Creates a default right Rebar object with predefined values.
        /// </summary>
        /// <param name="reinforcement">The current longitudinal reinforcement.</param>
        /// <returns>A default Rebar object.</returns>
        public Rebar? CreateDefaultRightRebar(LongitudinalReinforcement reinforcement)
        {
            // Mirrors CreateDefaultLeftRebar for the right side. It returns null without existing
            // right bars, otherwise it places the new bar two diameters beyond the right bar with
            // the largest distance from the border.
            if (reinforcement == null || reinforcement.RightRebars == null || reinforcement.RightRebars.Count == 0)
            {
                return null;
            }

            Rebar defaultReinforcement = reinforcement.RightRebars[0];
            double maxBarPos = 0.0;
            foreach (Rebar rebar in reinforcement.RightRebars)
            {
                if (rebar.DistanceFromBorder.Value.Value > maxBarPos)
                {
                    maxBarPos = rebar.DistanceFromBorder.Value.Value;
                    defaultReinforcement = rebar;
                }
            }

            return new Rebar
            {
                Id = GuidGenerator.GenerateNewGuid(),
                BarNumber = defaultReinforcement.BarNumber,
                Diameter = defaultReinforcement.Diameter,
                DistanceFromBorder = new PhysicalLength(defaultReinforcement.DistanceFromBorder.Value.Value +
                                        2 * defaultReinforcement.Diameter.Diameter.Value.Value),
            };
        }

        /// <summary>
        /// Adds a Rebar to the LongitudinalReinforcement.
        /// </summary>
        /// <param name="rebar">The Rebar to add.</param>
        /// <param name="longitudinalReinforcement">The LongitudinalReinforcement to which the reinforcement should be added.</param>
        public void AddRightRebarToLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
        {
            // Same contract as the left-side add: a null target is ignored, a missing list is
            // created, and duplicates are not checked.
            if (longitudinalReinforcement == null)
            {
                return;
            }

            if (longitudinalReinforcement.RightRebars == null)
            {
                longitudinalReinforcement.RightRebars = new List<Rebar>();
            }

            longitudinalReinforcement.RightRebars.Add(rebar);
            logger.Debug("EVENT SND - Rebar - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Rebar>(EventType.ADD, rebar));
        }

        /// <summary>
        /// Removes a Rebar from the LongitudinalReinforcement.
        /// </summary>
        /// <param name="rebar">The Rebar to remove.</param>
        /// <param name="longitudinalReinforcement">The LongitudinalReinforcement from which the reinforcement should be removed.</param>
        public void RemoveRightRebarFromLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
        {
            // Same contract as the left-side removal: a null target or list sends no event, while
            // an absent bar still sends DELETE.
            if (longitudinalReinforcement == null)
            {
                return;
            }

            if (longitudinalReinforcement.RightRebars == null)
            {
                return;
            }

            longitudinalReinforcement.RightRebars.Remove(rebar);
            logger.Debug("EVENT SND - Rebar - DELETE");
            WeakReferenceMessenger.Default.Send(new Event<Rebar>(EventType.DELETE, rebar));
        }
        /// <summary>
        /// Modifies the provided LongitudinalReinforcement in the model.
        /// </summary>
        /// <param name="reinforcement">The LongitudinalReinforcement to modify.</param>
        public void ModifyLongitudinalReinforcement(LongitudinalReinforcement reinforcement)
        {
            logger.Debug("ModifyLongitudinalReinforcement **************************************");
            // Replaces in the model first, then sends MODIFY. The event is sent whether or not a
            // matching longitudinal reinforcement was found.
            _modifyLongitudinalReinforcement(reinforcement);
            logger.Debug("EVENT SND - LongitudinalReinforcement - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<LongitudinalReinforcement>(EventType.MODIFY, reinforcement));
        }

        

        public void _modifyLongitudinalReinforcement(LongitudinalReinforcement reinforcement)
        {
            // Replacement is by id: the passed object takes the slot of the first longitudinal
            // reinforcement in the cage with the same id. With no cage, the model is left
            // unchanged.
            ReinforcementCage reinforcementCage = GetReinforcementCageByLongitudinaleReinforcementId(reinforcement.Id);
            if (reinforcementCage != null)
            {
                for (int i = 0; i < reinforcementCage.LongitudinalReinforcements.Count; i++)
                {
                    if (reinforcementCage.LongitudinalReinforcements[i].Id == reinforcement.Id)
                    {
                        reinforcementCage.LongitudinalReinforcements[i] = reinforcement;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the provided LongitudinalReinforcement from the model.
        /// </summary>
        /// <param name="reinforcement">The LongitudinalReinforcement to delete.</param>
        public void DeleteLongitudinalReinforcement(LongitudinalReinforcement reinforcement)
        {
            logger.Debug("DeleteLongitudinalReinforcement **************************************");
            // The cage is found with a lookup different from the one used by the modify path.
            // Removal then matches by `Equals`, not by id.
            ReinforcementCage reinforcementCage = GetReinforcementCageByReinforcementId(reinforcement.Id);
            if (reinforcementCage != null)
            {
                if (reinforcementCage.LongitudinalReinforcements != null)
                {
                    reinforcementCage.LongitudinalReinforcements.Remove(reinforcement);
                }
            }

            // DELETE is sent even when no cage was found or nothing was removed.
            logger.Debug("EVENT SND - LongitudinalReinforcement - DELETE");
            WeakReferenceMessenger.Default.Send(new Event<LongitudinalReinforcement>(EventType.DELETE, reinforcement));
        }

        /// <summary>
        /// Gets default parameters for the section.
        /// </summary>
        /// <param name="section">The current section.</param>
        /// <returns>Tuple with default parameters.</returns>
        private Tuple<RebarDiameter, int, RebarDiameter, double, PhysicalLength>? GetDefaultCageNTC2018(GeneralSection section, ConcreteSectionTypeEnum ctype)
        {
            // Returns, in order: longitudinal bar diameter, longitudinal bar count, stirrup
            // diameter, stirrup count and stirrup step. The table below holds diameters in
            // millimetres and steps in centimetres, and these are converted at the end.
            double diaLong = 0.0;
            int numLong = 0;
            double diaStOv = 0.0;
            double numStOv = 0.0;
            double stepStirr = 0.0;
            // Tangent and secant sections are sized by concrete diameter, converted to metres.
            // Each band is open below and closed above, so a diameter of exactly 0.3 takes the
            // 0.2–0.3 row.
            if (ctype == ConcreteSectionTypeEnum.Tangent || ctype == ConcreteSectionTypeEnum.Secant)
            {
                var diameterConverted = UomSystem.Convert(section.ConcreteDiameter, _project.ProjectUom, UomSystemEnum.M_KN_S_K).Value;

                // Example: a 0.45 m diameter falls in the 0.4–0.5 band and gives 10 bars of 18 mm,
                // with 10 mm stirrups at a 20 cm step. A diameter of 0 or less matches no band, so
                // the sizes and counts stay 0.
                if (diameterConverted > 0.0 && diameterConverted <= 0.2)
                {
                    diaLong = 12.0; numLong = 4; diaStOv = 8.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.2 && diameterConverted <= 0.3)
                {
                    diaLong = 14.0; numLong = 6; diaStOv = 8.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.3 && diameterConverted <= 0.4)
                {
                    diaLong = 16.0; numLong = 8; diaStOv = 10.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.4 && diameterConverted <= 0.5)
                {
                    diaLong = 18.0; numLong = 10; diaStOv = 10.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.5 && diameterConverted <= 0.6)
                {
                    diaLong = 20.0; numLong = 10; diaStOv = 12.0; stepStirr = 25.0;
                }
                else if (diameterConverted > 0.6 && diameterConverted <= 0.7)
                {
                    diaLong = 20.0; numLong = 14; diaStOv = 12.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.7 && diameterConverted <= 0.8)
                {
                    diaLong = 24.0; numLong = 14; diaStOv = 14.0; stepStirr = 25.0;
                }
                else if (diameterConverted > 0.8 && diameterConverted <= 0.9)
                {
                    diaLong = 24.0; numLong = 16; diaStOv = 14.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 0.9 && diameterConverted <= 1.0)
                {
                    diaLong = 24.0; numLong = 18; diaStOv = 14.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 1.0 && diameterConverted <= 1.1)
                {
                    diaLong = 24.0; numLong = 22; diaStOv = 14.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 1.1 && diameterConverted <= 1.2)
                {
                    diaLong = 24.0; numLong = 26; diaStOv = 16.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 1.2 && diameterConverted <= 1.3)
                {
                    diaLong = 26.0; numLong = 28; diaStOv = 16.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 1.3 && diameterConverted <= 1.4)
                {
                    diaLong = 26.0; numLong = 30; diaStOv = 16.0; stepStirr = 20.0;
                }
                else if (diameterConverted > 1.4 && diameterConverted <= 1.5)
                {
                    diaLong = 26.0; numLong = 36; diaStOv = 16.0; stepStirr = 15.0;
                }
                else if (diameterConverted > 1.5 && diameterConverted <= 1.6)
                {
                    diaLong = 30.0; numLong = 30; diaStOv = 16.0; stepStirr = 15.0;
                }
                else if (diameterConverted > 1.6 && diameterConverted <= 1.7)
                {
                    diaLong = 30.0; numLong = 32; diaStOv = 16.0; stepStirr = 15.0;
                }
                else if (diameterConverted > 1.7 && diameterConverted <= 1.8)
                {
                    diaLong = 30.0; numLong = 36; diaStOv = 16.0; stepStirr = 15.0;
                }
                else if (diameterConverted > 1.8 && diameterConverted <= 1.9)
                {
                    diaLong = 32.0; numLong = 36; diaStOv = 16.0; stepStirr = 12.5;
                }
                else if (diameterConverted > 1.9 && diameterConverted <= 2.0)
                {
                    diaLong = 32.0; numLong = 40; diaStOv = 16.0; stepStirr = 12.5;
                }
                else if (diameterConverted > 2.0 && diameterConverted <= 2.1)
                {
                    diaLong = 36.0; numLong = 36; diaStOv = 16.0; stepStirr = 12.5;
                }
                else if (diameterConverted > 2.1 && diameterConverted <= 2.2)
                {
                    diaLong = 36.0; numLong = 40; diaStOv = 16.0; stepStirr = 12.5;
                }
                else if (diameterConverted > 2.2 && diameterConverted <= 2.3)
                {
                    diaLong = 36.0; numLong = 42; diaStOv = 16.0; stepStirr = 10.0;
                }
                else if (diameterConverted > 2.3 && diameterConverted <= 2.4)
                {
                    diaLong = 36.0; numLong = 46; diaStOv = 16.0; stepStirr = 10.0;
                }
                else if (diameterConverted > 2.4 && diameterConverted <= 2.5)
                {
                    diaLong = 36.0; numLong = 48; diaStOv = 16.0; stepStirr = 10.0;
                }
                else if (diameterConverted > 2.5)
                {
                    diaLong = 40.0; numLong = 44; diaStOv = 16.0; stepStirr = 10.0;
                }

                // Every tangent or secant band uses a stirrup count of 2. This is set after the
                // band chain, so it applies even when no band matched.
                numStOv = 2.0;
            }
            else if (ctype == ConcreteSectionTypeEnum.Solid)
            {
                // Solid sections are sized by concrete thickness in metres. Here the stirrup count
                // varies with the band instead of being fixed.
                double thicknessConverted = UomSystem.Convert(section.ConcreteThickness, _project.ProjectUom, UomSystemEnum.M_KN_S_K).Value;
                thicknessConverted *= 1; // because we consider one meter, that is the cage width
                // These are separate `if`s rather than `else if`s, but the ranges do not overlap,
                // so at most one of them assigns values. A thickness of 0 or less leaves
                // everything at 0.
                if (thicknessConverted > 0.0 && thicknessConverted <= 0.3)
                {
                    diaLong = 18.0; numLong = 6; diaStOv = 10.0; numStOv = 4.0; stepStirr = 20.0;
                }
                if (thicknessConverted > 0.3 && thicknessConverted <= 0.5)
                {
                    diaLong = 20.0; numLong = 8; diaStOv = 12.0; numStOv = 4.0; stepStirr = 25.0;
                }
                if (thicknessConverted > 0.5 && thicknessConverted <= 0.6)
                {
                    diaLong = 20.0; numLong = 10; diaStOv = 14.0; numStOv = 3.0; stepStirr = 30.0;
                }
                if (thicknessConverted > 0.6 && thicknessConverted <= 0.8)
                {
                    diaLong = 24.0; numLong = 9; diaStOv = 16.0; numStOv = 2.0; stepStirr = 25.0;
                }
                if (thicknessConverted > 0.8 && thicknessConverted <= 1.0)
                {
                    diaLong = 26.0; numLong = 10; diaStOv = 16.0; numStOv = 2.0; stepStirr = 25.0;
                }
                if (thicknessConverted > 1.0)
                {
                    diaLong = 26.0; numLong = 11; diaStOv = 16.0; numStOv = 2.0; stepStirr = 25.0;
                }
            }
            else
            {
                // Any other section type gets no default cage, and callers receive null.
                return null;
            }
            // Divides by 1000 for millimetres and by 100 for centimetres to get metres, then
            // converts to the project unit. For example, 18 mm becomes 0.018 m and 20 cm becomes
            // 0.20 m. Both diameters go through the catalog lookup and may come back null.
            return new Tuple<RebarDiameter, int, RebarDiameter, double, PhysicalLength>(
                GetRebarDiameterByDia(new PhysicalLength(UomSystem.Convert(new PhysicalLength(diaLong / 1000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value)), numLong,
                GetRebarDiameterByDia(new PhysicalLength(UomSystem.Convert(new PhysicalLength(diaStOv / 1000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value)), numStOv,
                new PhysicalLength(UomSystem.Convert(new PhysicalLength(stepStirr / 100), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value));
        }

        /// <summary>
        /// Returns a RebarDiameter object with the specified diameter from the catalog.
        /// </summary>
        /// <param name="dia">Diameter to find.</param>
        /// <returns>RebarDiameter object or null if not found.</returns>
        private RebarDiameter? GetRebarDiameterByDia(PhysicalLength dia)
        {
            // The first pass looks for an exact floating-point match in catalog order. Values that
            // came from unit conversion may differ slightly, which is why the tolerance pass
            // follows.
            foreach (var rd in _rebarDiameterCatalogForEU.RebarDiameters)
            {
                if (rd.Diameter.Value.Value == dia.Value.Value)
                {
                    return rd;
                }
            }
            // The tolerance is 2 mm expressed in the project unit, so it scales together with the
            // diameters being compared.
            double toll = UomSystem.Convert(new PhysicalLength(0.002), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value;
            // Returns the first catalog entry within tolerance, not the nearest one. For example,
            // with entries 0.010 then 0.012 and a target of 0.0115, the 0.010 entry is returned
            // because its gap of 0.0015 is within 0.002.
            foreach (var rd in _rebarDiameterCatalogForEU.RebarDiameters)
            {
                if (Math.Abs(rd.Diameter.Value.Value - dia.Value.Value) <= toll)
                {
                    return rd;
                }
            }
            // Null when no catalog diameter is within 2 mm. Callers that store the result can then
            // hold a null diameter.
            return null;
        }
        #endregion



    }
}
