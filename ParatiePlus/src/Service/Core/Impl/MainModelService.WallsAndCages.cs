/*
 * Wall, design-section and reinforcement-cage operations of the main model service. The wall
 * methods enable, disable, reposition or add walls on a design section. They then recompute the
 * top line and water line for the affected wall, and only after that broadcast an ADD or MODIFY
 * event through WeakReferenceMessenger, so receivers see the updated geometry. Disabling a wall
 * first runs a dependency check that reports blocking elements in an error dialog. The lookup
 * methods walk the shared _project graph (design sections, structural elements, reinforcement
 * cage, longitudinal reinforcements, rebars, shear reinforcements) and return the first match by
 * Id, or null when nothing matches.
 */
using System.Collections.Generic;
using System.Windows;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model;

namespace ParatiePlus.Service.Core.Impl;

public partial class MainModelService : IMainModelService
{
    ////////////////////////////////////////////////////////////////////////////////////////////////
    #region Wall

    #region Opterazione su pareti
    public void DisableWall(Wall wallToDisable)
    {
        // Both conditions must hold before anything changes. Because && short-circuits, the
        // dependency check, and the error dialog it may show, runs only when CanDisableWall
        // already allows the operation.
        if (CanDisableWall(wallToDisable) && !CheckExistSlabStrutWallElement(wallToDisable))
        {
            // The flag is set before the recalculations because they take the wall as input and
            // run on its new state.
            wallToDisable.IsEnabled = false;
            // Top line first, then water line, the same order EnableWall and AddSecondWall use.
            RecalculateTopLineAfterWallOperation(wallToDisable);
            RecalculateWaterLineAfterWallOperation(wallToDisable);

            logger.Debug("EVENT SND - Wall - MODIFY");
            // The event is sent last, after both recalculations, so any recipient handling MODIFY
            // sees the wall already disabled and the lines already recomputed.
            WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.MODIFY, wallToDisable));
        }
    }

    /// <summary>
    /// Returns true when the wall has dependent elements and must not be disabled; in that case it
    /// has already shown a modal error dialog listing them. It returns false silently when the
    /// collected message stays empty.
    /// </summary>
    public bool CheckExistSlabStrutWallElement(Wall wallToDisable)
    {
        // Stays false unless at least one line was added to the message, so an empty project or a
        // wall with nothing attached gives false.
        bool check = false;
        // Each matching element adds one line of the form "<localized prefix> <name>\r\n"; the
        // trailing CRLF of the last line is removed before display.
        string strMessage = string.Empty;

        foreach (Strut str in ServiceLocator.StrutService.GetAllStrutsInProject())
        {
            strMessage += GlobalRes.MessageBox_DeleteStrut + " " + str.Name + "\r\n";
        }


        foreach (Slab sl in ServiceLocator.SlabService.GetAllSlabsInProject())
        {
            strMessage += GlobalRes.MessageBox_DeleteSlab + " " + sl.Name + "\r\n";
        }

        // The wall elements, combined wall elements, rakers, fixed supports, springs, tie-backs
        // and slip restraints below are each included only when their Wall.Id equals the Id of the
        // wall being disabled.
        foreach (WallElement grp in ServiceLocator.WallElementService.GetAllWallElementsInProject())
        {
            // The match is by Id, not by reference, so a different Wall instance with the same Id
            // also counts. The Wall property of each element is dereferenced without a null check.
            if (grp.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteWallElement + " " + grp.Name + "\r\n";
            }

        }
        foreach (CombinedWallElement comb in ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject())
        {
            if (comb.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteCombinedWallElement + " " + comb.Name + "\r\n";
            }

        }

        foreach (Raker rkr in ServiceLocator.RakerService.GetAllRakersInProject())
        {
            if (rkr.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteRacker + " " + rkr.Name + "\r\n";
            }

        }
        foreach (FixedSupport fs in ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject())
        {
            if (fs.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteFixedSupport + " " + fs.Name + "\r\n";
            }

        }
        foreach (Spring spring in ServiceLocator.SpringService.GetAllSpringsInProject())
        {
            if (spring.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteSpring + " " + spring.Name + "\r\n";
            }

        }

        foreach (TieBack tieBack in ServiceLocator.TieBackService.GetAllTieBacksInProject())
        {
            if (tieBack.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteTieBack + " " + tieBack.Name + "\r\n";
            }

        }
        foreach (SlipRestraint slipRestraint in ServiceLocator.SlipRestraintService.GetAllSlipRestraintsInProject())
        {
            if (slipRestraint.Wall.Id == wallToDisable.Id)
            {
                strMessage += GlobalRes.MessageBox_DeleteSlipRestraint + " " + slipRestraint.Name + "\r\n";
            }

        }

        // Comparing against string.Empty is enough here because every append adds a non-empty line
        // ending in CRLF.
        if (strMessage != string.Empty)
        {
            // Drops only the final two characters, the "\r\n" of the last entry. Example: "A
            // x\r\nB y\r\n" becomes "A x\r\nB y". Safe because the message is non-empty and always
            // ends with CRLF here.
            strMessage = strMessage.Remove(strMessage.Length - 2);
            // The localized header goes on its own line above the list of blocking elements.
            strMessage = GlobalRes.MessageBox_DeleteWall + " \r\n" + strMessage;

            // Blocks until the user dismisses the dialog, so the caller continues only after the
            // message has been read.
            MessageBox.Show(strMessage, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            check = true;
        }

        return check;
    }

    /// <summary>
    /// Unlike DisableWall, enabling runs no checks: it sets the flag, recomputes top and water
    /// lines, and broadcasts MODIFY in that order.
    /// </summary>
    public void EnableWall(Wall wallToEnable)
    {
        wallToEnable.IsEnabled = true;
        RecalculateTopLineAfterWallOperation(wallToEnable);
        RecalculateWaterLineAfterWallOperation(wallToEnable);

        logger.Debug("EVENT SND - Wall - MODIFY");
        WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.MODIFY, wallToEnable));
    }

    /// <summary>
    /// Moves the left wall to halfway between XMin and the right wall, falling back to one unit
    /// left of the right wall when the midpoint would not lie strictly left of it. WallRight and
    /// WallLeft must both be non-null.
    /// </summary>
    public void ResetWallLeftPosition(DesignSection designSection)
    {
        PhysicalLength wallRightX = designSection.WallRight.X;
        PhysicalLength xMin = designSection.XMin;
        // Midpoint formula: with the right wall at 10 and XMin at -20, this gives 10 + (-20 - 10)
        // / 2 = -5.
        PhysicalLength leftWallInitialX = new PhysicalLength(wallRightX.Value.Value + (xMin.Value.Value - wallRightX.Value.Value) / 2);
        // The left wall must lie strictly left of the right wall. If XMin is 10 and the right wall
        // is at 10, the midpoint is 10, not less than 10, so the wall is placed at 9.
        designSection.WallLeft.X = leftWallInitialX.Value.Value < wallRightX.Value.Value ? leftWallInitialX : new PhysicalLength(wallRightX.Value.Value - 1);

        logger.Debug("EVENT SND - LeftWall - MODIFY");
        // Only the left wall is announced; no top-line or water-line recalculation is run here.
        WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.MODIFY, designSection.WallLeft));
    }

    #endregion


    // MULTI WALL *****************************
    /// <summary>
    /// Add a new wall bewteen the existing wall and xmin or xmax
    /// </summary>
    public void AddSecondWall(DesignSection designSection)
    {
        // Which wall is created depends on which already exists: with a left wall, a right wall is
        // added toward XMax; otherwise a left wall is added toward XMin, and WallRight must then
        // be non-null.
        if (designSection.WallLeft != null)
        {
            PhysicalLength wallLeftX = designSection.WallLeft.X;
            PhysicalLength xMax = designSection.XMax;
            // Midpoint between the left wall and XMax: with the left wall at 0 and XMax at 20, the
            // new right wall goes to 10.
            var rightWallInitialX = new PhysicalLength(wallLeftX.Value.Value + (xMax.Value.Value - wallLeftX.Value.Value) / 2);

            // A new wall gets a fresh Guid-based identity, starts enabled, and has a fixed,
            // non-localized name.
            designSection.WallRight = new Wall(GuidGenerator.GenerateNewGuid());
            designSection.WallRight.IsEnabled = true;
            designSection.WallRight.Name = "Right wall";
            designSection.WallRight.WallPlacement = WallPlacementEnum.RIGHT;
            // Mirror of the left-wall rule. If XMax does not lie right of the left wall, the
            // midpoint fails the test and the wall is placed one unit right of it.
            designSection.WallRight.X = rightWallInitialX.Value.Value > wallLeftX.Value.Value ? rightWallInitialX : new PhysicalLength(wallLeftX.Value.Value + 1);
            // The new wall's exit cosine is set opposite to the existing wall's. Only an existing
            // value of exactly 1 yields -1; a null value or any other value yields 1.
            if (designSection.WallLeft.ExitCosine != null && designSection.WallLeft.ExitCosine.Value.Value == 1)
                designSection.WallRight.ExitCosine = new PhysicalPure(-1);
            else
                designSection.WallRight.ExitCosine = new PhysicalPure(1);

            // The activation is always created in the first stage, so StageList must hold at least
            // one stage.
            Stage stage = designSection.StageList[0];
            // The activation is registered before the line recalculations and the ADD event, so
            // the wall is already active in stage 0 when listeners react.
            ServiceLocator.ActivationService.CreateNewWallActivation(stage, designSection.WallRight);

            RecalculateTopLineAfterWallOperation(designSection.WallRight);
            RecalculateWaterLineAfterWallOperation(designSection.WallRight);

            logger.Debug("EVENT SND - Wall - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.ADD, designSection.WallRight));
        }
        else
        {
            PhysicalLength wallRightX = designSection.WallRight.X;
            PhysicalLength xMin = designSection.XMin;
            // Same midpoint as the right-wall case, written from the other side: right wall at 10
            // and XMin at -20 gives 10 - (10 - (-20)) / 2 = -5.
            var leftWallInitialX = new PhysicalLength(wallRightX.Value.Value - (wallRightX.Value.Value - xMin.Value.Value) / 2);

            designSection.WallLeft = new Wall(GuidGenerator.GenerateNewGuid());
            designSection.WallLeft.IsEnabled = true;
            designSection.WallLeft.Name = "Left wall";
            designSection.WallLeft.WallPlacement = WallPlacementEnum.LEFT;
            // If the midpoint is not strictly left of the right wall, the new wall falls back to
            // one unit left of it.
            designSection.WallLeft.X = leftWallInitialX.Value.Value < wallRightX.Value.Value ? leftWallInitialX : new PhysicalLength(wallRightX.Value.Value - 1);
            // Only an existing right-wall exit cosine of exactly -1 yields 1 here. A null or any
            // other value yields -1, keeping the two walls facing opposite ways in the usual case.
            if (designSection.WallRight.ExitCosine != null && designSection.WallRight.ExitCosine.Value.Value == -1)
                designSection.WallLeft.ExitCosine = new PhysicalPure(1);
            else
                designSection.WallLeft.ExitCosine = new PhysicalPure(-1);

            Stage stage = designSection.StageList[0];
            // As in the right-wall branch, the new wall is activated in the first stage before the
            // lines are recomputed and the ADD event is sent.
            ServiceLocator.ActivationService.CreateNewWallActivation(stage, designSection.WallLeft);

            RecalculateTopLineAfterWallOperation(designSection.WallLeft);
            RecalculateWaterLineAfterWallOperation(designSection.WallLeft);

            logger.Debug("EVENT SND - Wall - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Wall>(EventType.ADD, designSection.WallLeft));
        }
    }

    public ProblemTypeEnum GetExcavationType(DesignSection designSection)
    {
        // The classification comes entirely from ModelAnalyzer; nothing in this service caches or
        // adjusts the result.
        return ModelAnalyzer.GetExcavationType(designSection);
    }
    #endregion

    ////////////////////////////////////////////////////////////////////////////////////////////////
    #region DesignSection

    public void DeleteDesignSectionById(int id)
    {
        // An unknown id is a silent no-op, because DeleteDesignSection is reached only when the
        // lookup returns a section.
        DesignSection designSection = GetDesignSectionById(id);

        if (designSection != null)
        {
            DeleteDesignSection(designSection);
        }
    }

    /// <summary>
    /// Returns the first design section whose StructuralElementList contains an element with this
    /// Id, or null if none does. Unlike the lookups below, it tolerates a null project or a null
    /// section list.
    /// </summary>
    public DesignSection GetDesignSectionByStructuralElementId(int id)
    {
        // I must get the designsection that cointains the given element
        if (_project != null && _project.DesignSectionList != null)
        {
            foreach (DesignSection designSection in _project.DesignSectionList)
            {
                foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                {
                    if (bse.Id == id)
                    {
                        // I get the right designsection
                        return designSection;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// True only when some WallElement in the section is connected to a slave node. Combined wall
    /// elements and other element kinds are not examined. A null section or an empty or null
    /// element list gives false.
    /// </summary>
    public bool ExistSlaveElements(DesignSection designSection)
    {
        // check if exist slave elements
        bool existSlaveElements = false;
        if (designSection != null)
        {
            if (designSection.StructuralElementList != null && designSection.StructuralElementList.Count > 0)
            {
                foreach (BaseStructuralElement baseStr in designSection.StructuralElementList)
                {
                    if (baseStr is WallElement weWallElement)
                    {
                        if (weWallElement.IsConnectedToSlaveNode)
                        {
                            existSlaveElements = true;
                            // One connected wall element settles the answer, so the scan stops at
                            // the first match.
                            break;
                        }
                    }
                }
            }
        }

        return existSlaveElements;
    }

    #endregion

    ////////////////////////////////////////////////////////////////////////////////////////////////
    #region Reinforcement

    public void ModifyLongitudinalAndShearReinforcement(LongitudinalReinforcement longitudinalReinforcement, List<ShearReinforcement> shearReinforcementList)
    {
        logger.Debug($"ModifyLongitudinalAndShearReinforcement **************************************");

        // The longitudinal reinforcement is modified first, then each shear reinforcement in list
        // order. The list must be non-null; an empty list modifies only the longitudinal
        // reinforcement.
        _modifyLongitudinalReinforcement(longitudinalReinforcement);

        for (int i = 0; i < shearReinforcementList.Count; i++)
        {
            _modifyShearReinforcement(shearReinforcementList[i]);
        }

        logger.Debug("EVENT SND - LongitudinalReinforcement - MODIFY");
        // One MODIFY event for the longitudinal reinforcement covers the whole batch. No separate
        // event is sent for the shear reinforcements.
        WeakReferenceMessenger.Default.Send(new Event<LongitudinalReinforcement>(EventType.MODIFY, longitudinalReinforcement));
    }

    /// <summary>
    /// Returns the first wall element, across all design sections, whose cage has the same Id as
    /// the given cage, or null. The match is by Id, so a detached copy of the cage still resolves.
    /// </summary>
    public BaseWallElement GetWallElementByReinforcementCage(ReinforcementCage cage)
    {
        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.Id == cage.Id)
                    {
                        return baseWallElement;
                    }
                }
            }
        }


        return null;
    }

    /// <summary>
    /// Like GetWallElementByReinforcementCage, but returns the owner's Section. Only WallElement
    /// and CombinedWallElement owners yield a section; an owner of any other BaseWallElement
    /// subtype is skipped and the search continues.
    /// </summary>
    public GeneralSection GetWallSectionByReinforcementCage(ReinforcementCage cage)
    {
        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.Id == cage.Id)
                    {
                        if (baseWallElement is WallElement)
                        {
                            return ((WallElement)baseWallElement).Section;
                        }
                        else if (baseWallElement is CombinedWallElement)
                        {
                            return ((CombinedWallElement)baseWallElement).Section;
                        }
                    }
                }
            }
        }


        return null;
    }
    /// <summary>
    /// Returns the cage that owns the longitudinal reinforcement with this Id. Wall elements with
    /// no cage, or with a null or empty longitudinal list, are skipped. _project and its section
    /// list are assumed non-null.
    /// </summary>
    public ReinforcementCage GetReinforcementCageByReinforcementId(int id)
    {
        logger.Debug($"GetReinforcementCageByReinforcementId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (longitudinalReinforcement.Id == id)
                            {
                                return baseWallElement.ReinforcementCage;
                            }
                        }
                    }
                }
            }
        }


        return null;
    }

    /// <summary>
    /// Matches any structural element by Id, but returns only from a BaseWallElement. The result
    /// can still be null when the matched wall element has no cage.
    /// </summary>
    public ReinforcementCage GetReinforcementCageByWallElementId(int id)
    {
        logger.Debug($"GetReinforcementCageByWallElementId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse.Id == id)
                {
                    // A non-wall element with the requested Id does not end the search; scanning
                    // continues through the remaining elements.
                    if (bse is BaseWallElement)
                    {
                        return ((BaseWallElement)bse).ReinforcementCage;
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Finds the cage that holds the longitudinal reinforcement with this Id. Unlike
    /// GetReinforcementCageByReinforcementId it has no Count check, which does not change the
    /// result, since an empty list simply yields no match.
    /// </summary>
    public ReinforcementCage GetReinforcementCageByLongitudinaleReinforcementId(int id)
    {
        logger.Debug($"GetReinforcementCageByLongitudinaleReinforcementId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (longitudinalReinforcement.Id == id)
                            {
                                return baseWallElement.ReinforcementCage;
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Searches every rebar of every longitudinal reinforcement: left rebars, then right, then
    /// generic. The first Id match returns the owning cage. The three rebar lists are iterated
    /// without null checks.
    /// </summary>
    public ReinforcementCage GetReinforcementCageByRebarId(int id)
    {
        logger.Debug($"GetReinforcementCageByRebarId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            foreach (Rebar rebar in longitudinalReinforcement.LeftRebars)
                            {
                                if (rebar.Id == id)
                                {
                                    return baseWallElement.ReinforcementCage;
                                }
                            }
                            foreach (Rebar rebar in longitudinalReinforcement.RightRebars)
                            {
                                if (rebar.Id == id)
                                {
                                    return baseWallElement.ReinforcementCage;
                                }
                            }
                            foreach (Rebar rebar in longitudinalReinforcement.GenericRebars)
                            {
                                if (rebar.Id == id)
                                {
                                    return baseWallElement.ReinforcementCage;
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
    /// Returns the cage owning the shear reinforcement with this Id. Longitudinal reinforcements
    /// whose shear list is null are skipped.
    /// </summary>
    public ReinforcementCage GetReinforcementCageByShearReinforcementId(int id)
    {
        logger.Debug($"GetReinforcementCageByShearReinforcementId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (longitudinalReinforcement.ShearReinforcementsList != null)
                            {
                                foreach (ShearReinforcement shearReinforcement in longitudinalReinforcement.ShearReinforcementsList)
                                {
                                    if (shearReinforcement.Id == id)
                                    {
                                        return baseWallElement.ReinforcementCage;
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
    /// Returns the longitudinal reinforcement itself rather than its cage; the search order and
    /// skip rules match GetReinforcementCageByReinforcementId.
    /// </summary>
    public LongitudinalReinforcement GetLongitudinalReinforcementById(int id)
    {
        logger.Debug($"GetLongitudinalReinforcementById **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            if (longitudinalReinforcement.Id == id)
                            {
                                return longitudinalReinforcement;
                            }
                        }
                    }
                }
            }
        }


        return null;
    }

    /// <summary>
    /// Returns the design section containing the longitudinal reinforcement with this Id, by
    /// checking each wall element's cage in section order.
    /// </summary>
    public DesignSection GetDesignSectionByLongitudinalReinforcementId(int longitudinalReinforcementId)
    {
        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null)
                    {
                        for (int i = 0; i < baseWallElement.ReinforcementCage.LongitudinalReinforcements.Count; i++)
                        {
                            if (baseWallElement.ReinforcementCage.LongitudinalReinforcements[i].Id == longitudinalReinforcementId)
                            {
                                return designSection;

                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the longitudinal reinforcement whose ShearReinforcementsList contains the shear
    /// reinforcement with this Id, or null when no list has it.
    /// </summary>
    public LongitudinalReinforcement GetLongitudinalReinforcementByShearId(int id)
    {
        logger.Debug($"GetLongitudinalReinforcementByShearId **************************************");

        foreach (DesignSection designSection in _project.DesignSectionList)
        {
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                if (bse is BaseWallElement baseWallElement)
                {
                    if (baseWallElement.ReinforcementCage != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements != null && baseWallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                    {
                        foreach (LongitudinalReinforcement longitudinalReinforcement in baseWallElement.ReinforcementCage.LongitudinalReinforcements)
                        {
                            foreach (ShearReinforcement shearReinforcement in longitudinalReinforcement.ShearReinforcementsList)
                            {
                                if (shearReinforcement.Id == id)
                                {
                                    return longitudinalReinforcement;
                                }
                            }
                        }
                    }
                }
            }
        }


        return null;
    }

    #endregion
}
