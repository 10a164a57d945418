/*
 * Moves the excavation surface (top line) and the water line of the current stage, either by one
 * configured step up or down or to an absolute value. Each handler follows the same path: read the
 * current stage, pick the first part of the requested side, build a transfer object from it, edit
 * that transfer object, then wrap it in a modify action and register it with CommandManager. Only
 * the handlers that lower the top line first check the lowered points against the stage's active
 * surface surcharges; when that check returns true they show a warning and register nothing. The
 * step handlers are exposed as RelayCommand properties that are created on first read and cached
 * in backing fields. The set handlers are public methods that take the target value directly.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlusModel;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello di profondità dello scavo a sinistra
        /// </summary>
        private void ExecuteLeftExcavDownCommand()
        {
            logger.Debug("ExecuteLeftExcavDownCommand");

            // The current stage is read once here, and this handler reads the part it edits from
            // this stage's top line.
            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            // The newly constructed part is only a fallback. The loop replaces it with the first
            // top line part whose type is LEFT. If no part has that type, the transfer object is
            // built from this empty part.
            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    topLinePart = item;
                    break;
                }
            }
            // Every point moves by this same step. For example, a step of 0.5 on points at Z -2.0
            // and -3.0 gives -2.5 and -3.5.
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                // The subtraction runs in decimal so that short decimal inputs give short decimal
                // results. With Z 0.3 and step 0.1, plain double arithmetic gives
                // 0.19999999999999998, while this path gives 0.2. A NaN, infinite or out-of-range
                // double makes the cast to decimal throw OverflowException.
                topLinePartTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)topLinePartTO.PointTOs[i].Z.Value.Value - (decimal)excavationStep.Value.Value));
            }

            // The surcharges are gathered after the points have been lowered and before any action
            // exists. A refusal therefore happens before anything is handed to the command
            // manager.
            List<SurfaceSurcharge> activeSurfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
            // CheckLoadOnTopLinePart receives the already lowered points together with the
            // surcharges active in this stage. A true result shows the lowered-surface warning and
            // returns without creating an action.
            if (ModelAnalyzer.CheckLoadOnTopLinePart(topLinePartTO.PointTOs, activeSurfaceSurcharges))
            {
                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The modify action takes the edited transfer object and null as its second argument.
            // Registering it with the command manager is the only way this handler requests the
            // change; nothing here writes to the stage's parts.
            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }


        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello di profondità dello scavo al centro 
        /// </summary>

        public RelayCommand CenterExcavUpCommand
        {
            get
            {
                // The ?? builds the RelayCommand on the first read and stores it in the backing
                // field. Later reads, such as repeated binding evaluations, get the same instance.
                return this._centerExcavUpCommand ?? (this._centerExcavUpCommand = new RelayCommand(this.ExecuteCenterExcavUpCommand));
            }
        }

        /// <summary>
        /// This is the raising counterpart of the lowering handlers, applied to the MIDDLE part.
        /// The step is added, so Z grows upward: Z -4.0 with a step of 0.5 becomes -3.5. Raising
        /// runs no surcharge check before the action is registered.
        /// </summary>
        private void ExecuteCenterExcavUpCommand()
        {
            logger.Debug("ExecuteCenterExcavUpCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            // If the top line has no MIDDLE part, the transfer object is built from this freshly
            // constructed part.
            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                // The addition runs in decimal and is converted back to double. This keeps sums of
                // short decimal values free of binary rounding noise, with the same
                // OverflowException risk for non-finite values as the lowering path.
                topLinePartTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)topLinePartTO.PointTOs[i].Z.Value.Value + (decimal)excavationStep.Value.Value));
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando per impostare una profondità dello scavo al centro
        /// </summary>
        public void ExecuteCenterExcavSetCommand(double valore)
        {
            // The caller supplies the target value directly; no command property triggers this
            // method. valore becomes the absolute Z of every point in the MIDDLE part, so a sloped
            // part becomes flat: points at -3.0 and -3.4 with valore -5.0 both end at -5.0. No
            // surcharge check runs before the action is registered.
            logger.Debug("ExecuteCenterExcavSetCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            // This uses the same first-MIDDLE-part lookup as the center step handlers, with the
            // empty part as the fallback.
            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                topLinePartTO.PointTOs[i].Z = new PhysicalLength(valore);
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello di profondità dello scavo al centro
        /// </summary>

        public RelayCommand CenterExcavDownCommand
        {
            get
            {
                // The command is created on the first read and reused afterwards. It is bound to
                // the center lowering handler.
                return this._centerExcavDownCommand ?? (this._centerExcavDownCommand = new RelayCommand(this.ExecuteCenterExcavDownCommand));
            }
        }

        /// <summary>
        /// Lowers every point of the first MIDDLE top line part by one excavation step. The move is
        /// refused when the surcharge check flags the lowered points, using the same decimal
        /// arithmetic and refusal rule as the left side.
        /// </summary>
        private void ExecuteCenterExcavDownCommand()
        {
            logger.Debug("ExecuteCenterExcavDownCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                // Example: a point at Z -6.2 with a step of 0.3 goes to -6.5.
                topLinePartTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)topLinePartTO.PointTOs[i].Z.Value.Value - (decimal)excavationStep.Value.Value));
            }

            List<SurfaceSurcharge> activeSurfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
            // When the check returns true, the warning appears and no action is created, so the
            // middle part is not submitted for change.
            if (ModelAnalyzer.CheckLoadOnTopLinePart(topLinePartTO.PointTOs, activeSurfaceSurcharges))
            {
                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello di profondità dello scavo a destra
        /// </summary>

        public RelayCommand RightExcavUpCommand
        {
            get
            {
                // The command is created on the first read, cached in its backing field and bound
                // to the right raising handler.
                return this._rightExcavUpCommand ?? (this._rightExcavUpCommand = new RelayCommand(this.ExecuteRightExcavUpCommand));
            }
        }

        /// <summary>
        /// Raises the first RIGHT top line part by one excavation step, with no surcharge check. A
        /// missing RIGHT part leaves the empty fallback part as the source of the transfer object.
        /// </summary>
        private void ExecuteRightExcavUpCommand()
        {
            logger.Debug("ExecuteRightExcavUpCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                // Example: a right-side point at Z -1.0 with a step of 0.5 becomes -0.5.
                topLinePartTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)topLinePartTO.PointTOs[i].Z.Value.Value + (decimal)excavationStep.Value.Value));
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }
        /// <summary>
        /// Metodo per gestire il comando per selezionare una profondità dello scavo a destra
        /// </summary>
        public void ExecuteRightExcavSetCommand(double valore)
        {
            // Sets every point of the first RIGHT top line part to valore and skips the surcharge
            // check. This flattens the part just as the center set handler does.
            logger.Debug("ExecuteRightExcavSetCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                topLinePartTO.PointTOs[i].Z = new PhysicalLength(valore);
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello di profondità dello scavo a destra
        /// </summary>

        public RelayCommand RightExcavDownCommand
        {
            get
            {
                // The command is built once, on the first read, and bound to the right lowering
                // handler.
                return this._rightExcavDownCommand ?? (this._rightExcavDownCommand = new RelayCommand(this.ExecuteRightExcavDownCommand));
            }
        }

        /// <summary>
        /// Lowers the first RIGHT top line part by one excavation step. The change goes ahead only
        /// when CheckLoadOnTopLinePart returns false for the lowered points and the stage's active
        /// surcharges.
        /// </summary>
        private void ExecuteRightExcavDownCommand()
        {
            logger.Debug("ExecuteRightExcavDownCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;

            TopLinePart topLinePart = new TopLinePart();
            foreach (var item in currStage.TopLine.TopLineParts)
            {
                if (item.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    topLinePart = item;
                    break;
                }
            }
            PhysicalLength excavationStep = ServiceLocator.MainModelService.GetExcavationStep();
            TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            for (int i = 0; i < topLinePartTO.PointTOs.Count; i++)
            {
                topLinePartTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)topLinePartTO.PointTOs[i].Z.Value.Value - (decimal)excavationStep.Value.Value));
            }

            List<SurfaceSurcharge> activeSurfaceSurcharges = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
            // A true result stops here with the warning, before any action for the right part is
            // created.
            if (ModelAnalyzer.CheckLoadOnTopLinePart(topLinePartTO.PointTOs, activeSurfaceSurcharges))
            {
                MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var action = new ModifyTopLinePartTOAction(topLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello d'acqua a sinistra
        /// </summary>

        public RelayCommand LeftWaterLevelUpCommand
        {
            get
            {
                // The command is created on the first read, cached and bound to the left water
                // raising handler.
                return this._leftWaterLevelUpCommand ?? (this._leftWaterLevelUpCommand = new RelayCommand(this.ExecuteLeftWaterLevelUpCommand));
            }
        }

        /// <summary>
        /// A water line part has a single Elevation instead of a list of points, so one value
        /// moves. For example, an elevation of -2.0 with a water step of 0.25 becomes -1.75. None
        /// of the water handlers consult surface surcharges.
        /// </summary>
        private void ExecuteLeftWaterLevelUpCommand()
        {
            logger.Debug("ExecuteLeftWaterLevelUpCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            // The empty WaterLinePart is the fallback used when the stage's water line has no LEFT
            // part. Otherwise the first LEFT part in list order is edited.
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    waterLinePart = item;
                    break;
                }
            }
            // The water step comes from its own getter, separate from the excavation step, so the
            // water line and the top line can move by different amounts.
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            // The addition runs in decimal and is converted back to double, as in the top line
            // handlers. For example, 0.1 + 0.2 gives 0.3 here instead of 0.30000000000000004.
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value + (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando per impostare un livello d'acqua a sinistra
        /// </summary>
        public void ExecuteLeftWaterLevelSetCommand(double valore)
        {
            // Replaces the Elevation of the first LEFT water line part with valore, whatever its
            // previous value was.
            logger.Debug("ExecuteLeftWaterLevelSetCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength(valore);

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }


        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello d'acqua a sinistra
        /// </summary>

        public RelayCommand LeftWaterLevelDownCommand
        {
            get
            {
                // The command is built on the first read and reused afterwards. It is bound to the
                // left water lowering handler.
                return this._leftWaterLevelDownCommand ?? (this._leftWaterLevelDownCommand = new RelayCommand(this.ExecuteLeftWaterLevelDownCommand));
            }
        }

        /// <summary>
        /// Lowers the first LEFT water line part by one water step. Example: an elevation of -1.0
        /// with a step of 0.5 becomes -1.5.
        /// </summary>
        private void ExecuteLeftWaterLevelDownCommand()
        {
            logger.Debug("ExecuteLeftWaterLevelDownCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value - (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }


        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello d'acqua a sinistra del centro
        /// </summary>

        public RelayCommand CenterLeftWaterLevelUpCommand
        {
            get
            {
                // The command is created once on the first read and then returned from the backing
                // field on every later read.
                return this._centerLeftWateLevelUpCommand ?? (this._centerLeftWateLevelUpCommand = new RelayCommand(this.ExecuteCenterLeftWaterLevelUpCommand));
            }
        }

        /// <summary>
        /// Raises the center-left water level by one water step. A list whose water parts include
        /// MIDDLE but neither MIDDLE_LEFT nor MIDDLE_RIGHT makes this handler and the center-right
        /// one edit that same MIDDLE part.
        /// </summary>
        private void ExecuteCenterLeftWaterLevelUpCommand()
        {
            logger.Debug("ExecuteCenterLeftWaterLevelUpCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                // The first part in list order that has either type wins. If a MIDDLE part comes
                // before a MIDDLE_LEFT part, the MIDDLE part is the one edited.
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value + (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando per impostare un livello d'acqua a sinistra del centro 
        /// </summary>
        public void ExecuteCenterLeftWaterLevelSetCommand(double valore)
        {
            // Sets the elevation of the first MIDDLE_LEFT or MIDDLE water part to valore. It uses
            // the same order-based lookup as the center-left step handlers.
            logger.Debug("ExecuteCenterLeftWaterLevelSetCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength(valore);

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }
        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello d'acqua a destra del centro 
        /// </summary>

        public RelayCommand CenterRightWaterLevelUpCommand
        {
            get
            {
                // The command is created on the first read, cached and bound to the center-right
                // water raising handler.
                return this._centerRightWateLevelUpCommand ?? (this._centerRightWateLevelUpCommand = new RelayCommand(this.ExecuteCenterRightWaterLevelUpCommand));
            }
        }

        /// <summary>
        /// Raises the first MIDDLE_RIGHT or MIDDLE water part by one water step. When the lookup
        /// finds the same MIDDLE part that the center-left handlers use, both center sides move
        /// together.
        /// </summary>
        private void ExecuteCenterRightWaterLevelUpCommand()
        {
            logger.Debug("ExecuteCenterRightWaterLevelUpCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                // List order decides between the two types, exactly as in the center-left lookup
                // but with MIDDLE_RIGHT.
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value + (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando per impostare un livello d'acqua a destra del centro 
        /// </summary>
        public void ExecuteCenterRightWaterLevelSetCommand(double valore)
        {
            // Sets the elevation of the first MIDDLE_RIGHT or MIDDLE water part to valore. With a
            // single MIDDLE part, this also changes what the center-left handlers will see.
            logger.Debug("ExecuteCenterRightWaterLevelSetCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength(valore);

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello d'acqua a sinistra del centro
        /// </summary>

        public RelayCommand CenterLeftWaterLevelDownCommand
        {
            get
            {
                // The command is built on the first read and bound to the center-left water
                // lowering handler.
                return this._centerLeftWaterLevelDownCommand ?? (this._centerLeftWaterLevelDownCommand = new RelayCommand(this.ExecuteCenterLeftWaterLevelDownCommand));
            }
        }

        /// <summary>
        /// Lowers the first MIDDLE_LEFT or MIDDLE water part by one water step. Example: an
        /// elevation of 0.0 with a step of 0.25 becomes -0.25.
        /// </summary>
        private void ExecuteCenterLeftWaterLevelDownCommand()
        {
            logger.Debug("ExecuteCenterLeftWaterLevelDownCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value - (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per abbasare il livello d'acqua a destra del centro
        /// </summary>

        public RelayCommand CenterRightWaterLevelDownCommand
        {
            get
            {
                // The command is created on the first read, cached and bound to the center-right
                // water lowering handler.
                return this._centerRightWaterLevelDownCommand ?? (this._centerRightWaterLevelDownCommand = new RelayCommand(this.ExecuteCenterRightWaterLevelDownCommand));
            }
        }

        /// <summary>
        /// Lowers the first MIDDLE_RIGHT or MIDDLE water part by one water step. Like the other
        /// water handlers, it registers the action without any surcharge check.
        /// </summary>
        private void ExecuteCenterRightWaterLevelDownCommand()
        {
            logger.Debug("ExecuteCenterRightWaterLevelDownCommand");

            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            WaterLinePart waterLinePart = new WaterLinePart();
            foreach (var item in currStage.Water.WaterLineParts)
            {
                if (item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT || item.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    waterLinePart = item;
                    break;
                }
            }
            PhysicalLength waterlineStep = ServiceLocator.MainModelService.GetWaterlineStep();
            WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
            waterLinePartTO.Elevation = new PhysicalLength((double)((decimal)waterLinePartTO.Elevation.Value.Value - (decimal)waterlineStep.Value.Value));

            var action = new ModifyWaterLinePartTOAction(waterLinePartTO, null);
            CommandManager.RegisterActionRequest(action);
        }

        /// <summary>
        /// Metodo per gestire il comando comando per alzare il livello d'acqua a destra
        /// </summary>

        public RelayCommand RightWaterLevelUpCommand
        {
            get
            {
                // The command is created on the first read, bound to
                // ExecuteRightWaterLevelUpCommand and reused from the backing field afterwards.
                return this._rightWaterLevelUpCommand ?? (this._rightWaterLevelUpCommand = new RelayCommand(this.ExecuteRightWaterLevelUpCommand));
            }
        }
    }
}
