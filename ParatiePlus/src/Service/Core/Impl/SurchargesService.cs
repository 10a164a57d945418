/*
 * Keeps the one Surcharges object held by each stage and tells observers of each change through
 * WeakReferenceMessenger as an Event<Surcharges> tagged ADD, MODIFY or DELETE. Adding and
 * modifying store the object on the stage after a water surcharge has been applied to it through
 * ModelAnalyzer when the stage's water settings require it. CreateDefaultSurcharge builds a fresh
 * object from the excavation elevations next to enabled walls and unit pressures converted to
 * project units, and it does not attach that object to the stage. Deleting finds the owning stage
 * by id and only switches IncludeSurcharges off, so the object stays on the stage.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Data.Common;

namespace ParatiePlus.Service.Core.Impl;

public class SurchargesService : ISurchargesService
{
    /// <summary>
    /// Shared by all instances; each mutating method logs the event it is about to send.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(SurchargesService));

    /// <summary>
    /// Returns the stage containig the specified id
    /// </summary>
    /// <param name="id">id</param>
    /// <returns>the stage containig the specified id</returns>
    public Stage GetStageBySurchargesId(int id)
    {
        //gets the stagelist of all designsections in current project
        foreach(var designsection in ServiceLocator.MainModelService.GetDesignSections())
        {
            // Design sections are searched in order, then their stages, and the first stage whose
            // Surcharges id matches wins.
            foreach(var stage in designsection.StageList)
            {
                //if stage has a surchages with the specified id returns stage with that surcharges
                if (stage.Surcharges.Id == id) return stage;
            }
        }
        // No stage matched the id; DeleteSurcharges checks for this and then does nothing.
        return null;
    }

    /// <summary>
    /// Modifies an object of type Surcharges
    /// </summary>
    /// <param name="stage">the stage containig the surcharges object</param>
    /// <param name="surcharges">the surcharges object</param>
    public void ModifySurcharges(Stage stage, Surcharges surcharges)
    {
        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();

        // The left wall is tested first, so when both walls qualify only the left water surcharge
        // is applied here, whereas CreateDefaultSurcharge applies both in turn.
        if(stage.Water.LiningLeftWall && stage.Water.WaterSurchargeLeftWall)
        {
            // The returned object replaces the local reference, so the stage stores and the event
            // carries what SetWaterSurcharge returned.
            surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallLeft, project, surcharges);
        }else if(stage.Water.LiningRightWall && stage.Water.WaterSurchargeRightWall)
        {
            surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallRight, project, surcharges);
        }
        // The stage is updated before the message is sent, so observers that read stage.Surcharges
        // see the new object.
        stage.Surcharges = surcharges;
        //triggers observers of stage
        logger.Debug("EVENT SND - Surcharges Event - MODIFY");
        WeakReferenceMessenger.Default.Send<Event<Surcharges>>(new(EventType.MODIFY, surcharges));
    }

    /// <summary>
    /// Adds an object of type Surcharges
    /// </summary>
    /// <param name="surcharges">the surcharges object</param>
    /// <param name="stage">the stage containig the surcharges object</param>
    public void AddSurcharges(Surcharges surcharges, Stage stage)
    {
        logger.Debug("AddSurcharge(" + surcharges + ") to Stage (" + stage.Name + ")");

        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();

        if(stage.Water.LiningLeftWall && stage.Water.WaterSurchargeLeftWall)
        {
            surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallLeft, project, surcharges);
        }else if(stage.Water.LiningRightWall && stage.Water.WaterSurchargeRightWall)
        {
            surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallRight, project, surcharges);
        }

        // Adding always switches inclusion on, which reverses the flag cleared by
        // DeleteSurcharges.
        if (surcharges.IncludeSurcharges == false) surcharges.IncludeSurcharges = true;
        stage.Surcharges = surcharges;

        //sets new surcharges as current selected item
        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(surcharges);

        //triggers observers of stage
        logger.Debug("EVENT SND - Surcharge Event - ADD");
        // Sent after the selection is set, so handlers already see the new surcharges as the
        // current selection.
        WeakReferenceMessenger.Default.Send<Event<Surcharges>>(new(EventType.ADD, surcharges));
    }

    /// <summary>
    /// Creates an object of type Surcharges
    /// </summary>
    /// <param name="stage">the stage containig the surcharges object</param>
    /// <returns>the suructure containig new Surcharges default data</returns>
    public Surcharges CreateDefaultSurcharge(Stage stage)
    {
        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();

        // The existing object is used only as a presence test; with none on the stage the method
        // returns null and sends no event.
        if(stage.Surcharges != null)
        {
            Surcharges surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());

            // A side keeps 0.0 elevations when its wall is missing or disabled.
            double upHillElevationLeft = 0.0;
            double downHillElevationLeft = 0.0;
            double upHillElevationRight = 0.0;
            double downHillElevationRight = 0.0;

            if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled)
            {
                // Item1 feeds the downhill elevation and Item2 the uphill elevation for this wall.
                Tuple<PhysicalLength, PhysicalLength> downAndLiftUpValue = ModelAnalyzer.GetExcavationElevationAroundWall(stage.Parent.WallLeft, stage);

                downHillElevationLeft = downAndLiftUpValue.Item1.Value.Value;
                upHillElevationLeft = downAndLiftUpValue.Item2.Value.Value;
            }
            if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
            {
                Tuple<PhysicalLength, PhysicalLength> downAndLiftUpValue = ModelAnalyzer.GetExcavationElevationAroundWall(stage.Parent.WallRight, stage);

                downHillElevationRight = downAndLiftUpValue.Item1.Value.Value;
                upHillElevationRight = downAndLiftUpValue.Item2.Value.Value;
            }
            surcharges.DownhillElevationLeft = new PhysicalLength(downHillElevationLeft);
            // A pressure of 1 in M_KN_S_K units is converted into the project's unit system; when
            // the project already uses M_KN_S_K the value stays 1.
            surcharges.DownhillSurchargeLeft = new PhysicalPressure(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);

            surcharges.DownhillElevationRight = new PhysicalLength(downHillElevationRight);
            surcharges.DownhillSurchargeRight = new PhysicalPressure(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);

            // Left and right can both apply here, the right call working on the object returned by
            // the left one; this runs after the downhill values are set and before the uphill
            // values are assigned.
            if(stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled && stage.Water.LiningLeftWall && stage.Water.WaterSurchargeLeftWall)
            {
                surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallLeft, project, surcharges);
            }
            if(stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled && stage.Water.LiningRightWall && stage.Water.WaterSurchargeRightWall)
            {
                surcharges = ModelAnalyzer.SetWaterSurcharge(stage, stage.Parent.WallRight, project, surcharges);
            }
            surcharges.UphillElevationLeft = new PhysicalLength(upHillElevationLeft);
            surcharges.UphillElevationRight = new PhysicalLength(upHillElevationRight);

            surcharges.UphillSurchargeLeft = new PhysicalPressure(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            surcharges.UphillSurchargeRight = new PhysicalPressure(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);

            // A new default is always included, matching what AddSurcharges enforces.
            surcharges.IncludeSurcharges = true;

            //triggers observers of stage
            logger.Debug("EVENT SND - Surcharge Event - ADD");
            // The ADD event is sent before the caller gets the object back, while stage.Surcharges
            // is still the old object.
            WeakReferenceMessenger.Default.Send<Event<Surcharges>>(new(EventType.ADD, surcharges));

            return surcharges;
        }
        return null;
    }

    /// <summary>
    /// Delets an object of type Surchages
    /// </summary>
    /// <param name="surcharge">the surcharges object</param>
    public void DeleteSurcharges(Surcharges surcharge)
    {
        logger.Debug("DeleteSurcharge(" + surcharge + ")");

        // The lookup is by id across the whole project, so the flag below is cleared on the
        // instance the stage holds, which may differ from the passed one that the event carries.
        Stage stage = GetStageBySurchargesId(surcharge.Id);

        // An id found on no stage leaves everything unchanged and sends no event.
        if (stage != null)
        {
            stage.Surcharges.IncludeSurcharges = false;

            //triggers observers of stage
            logger.Debug("EVENT SND - Surcharge Event - DELETE");
            WeakReferenceMessenger.Default.Send<Event<Surcharges>>(new(EventType.DELETE, surcharge));
        }
    }
}
