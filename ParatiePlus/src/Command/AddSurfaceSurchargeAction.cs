/*
 * Builds an undoable command that adds a surface surcharge to a design section, either as a fresh
 * default surcharge or as a copy of an existing one (pater) shifted sideways. The constructors do
 * all the geometry up front. They create the surcharge through the surcharge service, copy fields
 * from the source, move it by an offset, and slide it back inside the ground region that held the
 * source. ExecuteCore registers the prepared instance with the stage's design section, creates its
 * per-stage data, activates it and copies the source's per-stage multipliers. UnExecuteCore
 * removes the per-stage data and then the surcharge.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Model = ParatiePlusModel.Model;
using log4net.Util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Text;

namespace ParatiePlus.Command
{
    public class AddSurfaceSurchargeAction : ParatiePlusAction
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AddSurfaceSurchargeAction));


        /// <summary>
        /// A non-null pater puts this constructor in copy mode. A left value of true moves the copy
        /// towards negative X; false or null moves it towards positive X. Wall detection reads the
        /// application's current stage, while the elevation lookup at the end uses the stage
        /// argument.
        /// </summary>
        public AddSurfaceSurchargeAction(Stage stage, SurfaceSurcharge pater = null, bool? left = null)
        {
            // Only the id is stored, and ExecuteCore resolves the stage again from it.
            StageId = stage.Id;
            if (pater == null)
            {
                // Without a source, the surcharge is created with no wall and not concentrated,
                // and only its elevation is set further down.
                this._surfaceSurcharge = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);
            }
            else
            {
                this._surfaceSurcharge = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(pater.Wall, pater.Concentrated);
            }
            PointXZ profilePoint = null;
            if(pater != null)
            {
                _pater = pater;
                Model.ModelObject.Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

                // Detecting existing walls
                Wall leftWall = null;
                // A wall counts only when it exists and is enabled. A disabled wall is treated as
                // absent for both the offset and the region bounds.
                if (currentStage.Parent.WallLeft != null && currentStage.Parent.WallLeft.IsEnabled) leftWall = currentStage.Parent.WallLeft;
                Wall rightWall = null;
                if (currentStage.Parent.WallRight != null && currentStage.Parent.WallRight.IsEnabled) rightWall = currentStage.Parent.WallRight;


                // Calculate the distance of the offset based on the two walls

                double distance = 0;
                double actualDistance, leftL, rightL, endL, dist;


                // When the source applies to both walls, the offset is the gap between the source
                // and the wall on the side it moves towards, capped at 2. For example, a start of
                // 1.5 with the left wall at 0 gives 1.5, while a gap of 3 gives 2. Otherwise the
                // offset is always 2.
                if (pater.ApplytoBothWalls)
                {
                    if(left != null && (bool)left)
                    {
                        distance = pater.StartX.Value.Value - leftWall.X.Value.Value;
                    }
                    else
                    {
                        distance = rightWall.X.Value.Value - pater.EndX.Value.Value;
                    }
                    if(distance>2) distance = 2;
                }
                else
                {
                    distance = 2;
                }

                // The offset is taken as a value in M_KN_S_K units and converted to the project's
                // unit system, so in a project using those units, 2 stays 2.
                dist = UomSystem.Convert(new PhysicalLength(distance), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;

                actualDistance = dist;
                // Negating the offset makes the copy land to the left of the source instead of to
                // the right.
                if(left != null && (bool) left)
                {
                    actualDistance *= -1;
                }


                // Set the parameter of the geo
                
                this._surfaceSurcharge.DispersionAngle = new PhysicalAngle(pater.DispersionAngle != null ? pater.DispersionAngle.Value : 0);
                // Numeric fields are rebuilt as new quantity objects from the source's values,
                // with 0 wherever a source value is null. StartX and EndX also receive the offset.
                this._surfaceSurcharge.EndPressure = new PhysicalPressure(pater.EndPressure != null ? pater.EndPressure.Value : 0);
                this._surfaceSurcharge.Resultant = new PhysicalLoad(pater.Resultant != null ? pater.Resultant.Value : 0);
                this._surfaceSurcharge.EndX = new PhysicalLength(pater.EndX != null ? pater.EndX.Value + actualDistance : 0);
                this._surfaceSurcharge.IsLiveLoad = pater.IsLiveLoad;
                this._surfaceSurcharge.PlaceAnyWay = pater.PlaceAnyWay;
                this._surfaceSurcharge.Concentrated = pater.Concentrated;
                // Wall and limit settings are taken over from the source as they are, without
                // rebuilding.
                this._surfaceSurcharge.Wall = pater.Wall;
                this._surfaceSurcharge.RightLimit = pater.RightLimit;
                this._surfaceSurcharge.RightLimitPoint = pater.RightLimitPoint;
                this._surfaceSurcharge.LeftLimit = pater.LeftLimit;
                this._surfaceSurcharge.Quota = new PhysicalLength(pater.Quota != null ? pater.Quota.Value : 0);
                this._surfaceSurcharge.StartPressure = new PhysicalPressure(pater.StartPressure != null ? pater.StartPressure.Value : 0);
                this._surfaceSurcharge.StartX = new PhysicalLength(pater.StartX != null ? pater.StartX.Value + actualDistance : 0);
                Tuple<PhysicalLength, PhysicalLength> wallBorders = new(new PhysicalLength(0), new PhysicalLength(0));

                leftL = 0;
                rightL = 0;
                // Picks the region from leftL to rightL that holds the source: between the two
                // walls, from XMin up to the left wall, or from a wall up to XMax. The tests use
                // the source's unshifted coordinates. If no case matches, for example when the
                // source straddles a wall, both bounds stay 0.
                if (leftWall != null && rightWall != null)
                {
                    // C
                    if (pater.StartX.Value.Value >= leftWall.X.Value.Value && pater.StartX.Value.Value <= rightWall.X.Value.Value)
                    {
                        leftL = leftWall.X.Value.Value;
                        rightL = rightWall.X.Value.Value;
                    }
                    // D
                    else if (pater.EndX.Value.Value <= leftWall.X.Value.Value)
                    {
                        leftL = currentStage.Parent.XMin.Value.Value;
                        rightL = leftWall.X.Value.Value;
                    }
                    // E
                    else if (pater.StartX.Value.Value >= rightWall.X.Value.Value)
                    {
                        leftL = rightWall.X.Value.Value;
                        rightL = currentStage.Parent.XMax.Value.Value;
                    }
                }
                else if (leftWall != null)
                {
                    if (pater.StartX.Value.Value >= leftWall.X.Value.Value)
                    {
                        leftL = leftWall.X.Value.Value;
                        rightL = currentStage.Parent.XMax.Value.Value;
                    }
                    else if (pater.EndX.Value.Value <= leftWall.X.Value.Value)
                    {
                        leftL = currentStage.Parent.XMin.Value.Value;
                        rightL = leftWall.X.Value.Value;
                    }
                }
                else if (rightWall != null)
                {
                    //A
                    if (pater.StartX.Value.Value >= rightWall.X.Value.Value)
                    {
                        leftL = rightWall.X.Value.Value;
                        rightL = currentStage.Parent.XMax.Value.Value;
                    }
                    //B
                    else if (pater.EndX.Value.Value <= rightWall.X.Value.Value)
                    {
                        leftL = currentStage.Parent.XMin.Value.Value;
                        rightL = rightWall.X.Value.Value;
                    }
                }

                endL = 0;

                // Slides the shifted copy back inside the region without changing its length,
                // checking the left bound first. Example: with a region of 0 to 10, a source at 7
                // to 9 shifted by +2 becomes 9 to 11. EndX 11 exceeds 10, so endL is -1 and the
                // copy ends up at 8 to 10.
                if (_surfaceSurcharge.StartX.Value.Value < leftL)
                {
                    endL = leftL - _surfaceSurcharge.StartX.Value.Value;
                }
                else if (_surfaceSurcharge.EndX.Value.Value > rightL)
                {
                    endL = rightL - _surfaceSurcharge.EndX.Value.Value;
                }
                if (endL != 0)
                {
                    _surfaceSurcharge.EndX = new PhysicalLength(_surfaceSurcharge.EndX.Value.Value + endL);
                    _surfaceSurcharge.StartX = new PhysicalLength(_surfaceSurcharge.StartX.Value.Value + endL);
                }
                // ApplytoBothWalls is copied only after the clamp; the steps above read it
                // directly from the source.
                _surfaceSurcharge.ApplytoBothWalls = pater.ApplytoBothWalls;
            }
            profilePoint = null;
            // Runs with or without a source. The elevation is the lowest topline point between the
            // final StartX and EndX on the given stage, and it replaces any Quota copied from the
            // source. It must therefore follow the shift and the clamp.
            profilePoint = ServiceLocator.SurfaceSurchargeService.Service_GetLowestToplineElevation(_surfaceSurcharge.StartX.Value.Value,_surfaceSurcharge.EndX.Value.Value, stage);
            _surfaceSurcharge.Quota = profilePoint.Z;
            this.Name = "AddSurfaceSurchargeAction";
        }

        /// <summary>
        /// Wall-bound variant. Nothing is built unless wall sections exist; without them,
        /// _surfaceSurcharge stays null and Name is not assigned. This constructor never sets
        /// _pater, so ExecuteCore skips the multiplier copy for actions created here.
        /// </summary>
        public AddSurfaceSurchargeAction(Wall wall, ParatiePlusModel.Model.ModelObject.Stage stage, bool concentrated = false, SurfaceSurcharge pater = null, bool? left = null)
        {
            StageId = stage.Id;
            this._wall = wall;
            if (this.WallElementSectionsAvailable())
            {
                this._surfaceSurcharge = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(wall, concentrated);
                // The copy always moves by a fixed 2 in M_KN_S_K units, converted to project
                // units, whatever the source's ApplytoBothWalls is. Fewer fields are copied than
                // in the other constructor: limits, PlaceAnyWay and ApplytoBothWalls keep whatever
                // CreateDefaultSurfaceSurcharge gave them.
                if(pater != null)
                {
                    double distance;
                    double dist = UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
                    distance = dist;
                    if(left != null && (bool) left)
                    {
                        distance *= -1;
                    }
                    this._surfaceSurcharge.DispersionAngle = new PhysicalAngle(pater.DispersionAngle != null ? pater.DispersionAngle.Value : 0);
                    this._surfaceSurcharge.EndPressure = new PhysicalPressure(pater.EndPressure != null ? pater.EndPressure.Value : 0);
                    this._surfaceSurcharge.Concentrated = pater.Concentrated;
                    this._surfaceSurcharge.Resultant = new PhysicalLoad(pater.Resultant != null ? pater.Resultant.Value : 0);
                    this._surfaceSurcharge.EndX = new PhysicalLength(pater.EndX != null ? pater.EndX.Value+distance : 0);
                    this._surfaceSurcharge.IsLiveLoad = pater.IsLiveLoad;
                    this._surfaceSurcharge.Wall = pater.Wall;
                    this._surfaceSurcharge.Quota = new PhysicalLength(pater.Quota != null ? pater.Quota.Value : 0);
                    this._surfaceSurcharge.StartPressure = new PhysicalPressure(pater.StartPressure != null ? pater.StartPressure.Value : 0);
                    this._surfaceSurcharge.StartX = new PhysicalLength(pater.StartX != null ? pater.StartX.Value+distance : 0);
                    
                    var currentStage = ServiceLocator.ApplicationService.CurrentStage;
                    Tuple<PhysicalLength, PhysicalLength> wallBorders = new(new PhysicalLength(0), new PhysicalLength(0));

                    Wall leftWall = null; 
                    if(currentStage.Parent.WallLeft != null && currentStage.Parent.WallLeft.IsEnabled) leftWall = currentStage.Parent.WallLeft;
                    Wall rightWall = null; 
                    if(currentStage.Parent.WallRight != null && currentStage.Parent.WallRight.IsEnabled) rightWall = currentStage.Parent.WallRight;

                    double leftL = 0, rightL = 0;

                    // Uses the same region selection and clamp as the first constructor, based on
                    // the source's unshifted coordinates. Unlike that constructor, it does not
                    // recompute the elevation after the shift.
                    if (leftWall != null && rightWall != null)
                    {
                        // C
                        if (pater.StartX.Value.Value >= leftWall.X.Value.Value && pater.StartX.Value.Value <= rightWall.X.Value.Value)
                        {
                            leftL = leftWall.X.Value.Value;
                            rightL = rightWall.X.Value.Value;
                        }
                        // D
                        else if (pater.EndX.Value.Value <= leftWall.X.Value.Value)
                        {
                            leftL = currentStage.Parent.XMin.Value.Value;
                            rightL = leftWall.X.Value.Value;
                        }
                        // E
                        else if (pater.StartX.Value.Value >= rightWall.X.Value.Value)
                        {
                            leftL = rightWall.X.Value.Value;
                            rightL = currentStage.Parent.XMax.Value.Value;
                        }
                    }
                    else if (leftWall != null)
                    {
                        if (pater.StartX.Value.Value >= leftWall.X.Value.Value)
                        {
                            leftL = leftWall.X.Value.Value;
                            rightL = currentStage.Parent.XMax.Value.Value;
                        }
                        else if (pater.EndX.Value.Value <= leftWall.X.Value.Value)
                        {
                            leftL = currentStage.Parent.XMin.Value.Value;
                            rightL = leftWall.X.Value.Value;
                        }
                    }
                    else if (rightWall != null)
                    {
                        //A
                        if (pater.StartX.Value.Value >= rightWall.X.Value.Value)
                        {
                            leftL = rightWall.X.Value.Value;
                            rightL = currentStage.Parent.XMax.Value.Value;
                        }
                        //B
                        else if (pater.EndX.Value.Value <= rightWall.X.Value.Value)
                        {
                            leftL = currentStage.Parent.XMin.Value.Value;
                            rightL = rightWall.X.Value.Value;
                        }
                    }

                    double endL = 0;

                    if (_surfaceSurcharge.StartX.Value.Value < leftL)
                    {
                        endL = leftL - _surfaceSurcharge.StartX.Value.Value;
                    }
                    else if (_surfaceSurcharge.EndX.Value.Value > rightL)
                    {
                        endL = rightL - _surfaceSurcharge.EndX.Value.Value;
                    }

                    if (endL != 0)
                    {
                        _surfaceSurcharge.EndX = new PhysicalLength(_surfaceSurcharge.EndX.Value.Value + endL);
                        _surfaceSurcharge.StartX = new PhysicalLength(_surfaceSurcharge.StartX.Value.Value + endL);
                    }
                }
                this.Name = "AddSurfaceSurchargeAction";
            }            
        }

        /// <summary>
        /// Returns true only when the wall element service gives a non-null, non-empty section
        /// list. The wall constructor uses it as its gate.
        /// </summary>
        public bool WallElementSectionsAvailable()
        {
            List<GeneralSection> _sections = ServiceLocator.WallElementService.GetWallSections();
            if (_sections != null && _sections.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Built once in a constructor and then reused, so each execute adds this same instance and
        /// each undo removes it.
        /// </summary>
        private SurfaceSurcharge _surfaceSurcharge;
        /// <summary>
        /// Source surcharge. Only the first constructor sets it, and ExecuteCore uses it to copy
        /// per-stage multipliers.
        /// </summary>
        private readonly SurfaceSurcharge? _pater;
        private Wall? _wall;

        public override string Name { get; set; }

        /// <summary>
        /// Adding a surcharge always marks analysis and slope stability results as out of date. The
        /// stratigraphy and filtration checks below return 0, and HasDataChanged always reports a
        /// change.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            // Looks the stage up by its stored id, so each execution works on the model's current
            // object for that stage.
            Model.ModelObject.Stage currentStage = ServiceLocator.MainModelService.GetStageById(this.StageId);
            
            ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(_surfaceSurcharge, currentStage.Parent);
            // Per-stage data must exist before activation and before the multiplier copy below,
            // which indexes the new surcharge's entry for each stage.
            ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(currentStage, _surfaceSurcharge);
            ServiceLocator.ActivationService.ActivateFromStage(_surfaceSurcharge, currentStage);
            DesignSection ds = currentStage.Parent;
            // Multipliers are copied only when the source still has per-stage data in this design
            // section. Each stage gets a new quantity holding the source's value, or null when the
            // source multiplier or its value is null.
            if(_pater != null && ds.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(_pater))
            {
                foreach (Stage stage in ds.StageList)
                {
                    SurfaceSurchargeStageDependentData surStage = ds.StageSurfaceSurchargeDependentDataDictionary[this._surfaceSurcharge][stage];
                    surStage.Multiplier = ds.StageSurfaceSurchargeDependentDataDictionary[this._pater][stage].Multiplier?.Value != null ? new PhysicalPure(
                        (double)ds.StageSurfaceSurchargeDependentDataDictionary[this._pater][stage].Multiplier?.Value
                        ) : null;
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Reverses ExecuteCore in the opposite order: the per-stage data first, then the
            // surcharge itself.
            ServiceLocator.SurfaceSurchargeService.DeleteSurfaceSurchargeStageDependentData(_surfaceSurcharge);
            ServiceLocator.SurfaceSurchargeService.DeleteSurfaceSurcharge(_surfaceSurcharge);
        }
    }
}
