/*
 * Toggles which element and soil result layers the application shows, with one RelayCommand and
 * one execute method per result type. Each command property builds its RelayCommand on first read
 * and caches it in its backing field. Executing a command flips the matching toggle on View,
 * copies the new state into RememberedResults, and then may forward it to
 * ServiceLocator.ApplicationService. Switching a result on asks AddResultsCounter first, and the
 * service flag changes only if that call returns true. Switching one off skips the counter and
 * always reaches the service, so the order of the three steps matters for every toggle.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Util;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Shared pattern for every toggle below: flip the ribbon button, record the new state in
        /// RememberedResults, then push it to the application service only if the results counter allows it or the
        /// view is being hidden.
        /// </summary>
        private void ExecuteShowResultBeamAxialCommand()
        {
            // The lifted ! on a bool? turns true into false and false into true but leaves null as
            // null. The next line reads Value, which throws InvalidOperationException on null, so
            // the button must already hold true or false before the first execution.
            View.ShowResultBeamAxial.IsChecked = !View.ShowResultBeamAxial.IsChecked;
            RememberedResults._viewShowResultBeamAxial= View.ShowResultBeamAxial.IsChecked.Value;
            // Worked cases: off to on makes the left side true && AddResultsCounter(); if the
            // counter returns false, both sides are false and the service keeps its old value. On
            // to off makes the left side false, so && short-circuits and the counter is never
            // called, and the right side is true, so the service is set to false.
            if ((RememberedResults._viewShowResultBeamAxial && ServiceLocator.ApplicationService.AddResultsCounter())|| !RememberedResults._viewShowResultBeamAxial)
            {
                // Reads the button again rather than RememberedResults. Both hold the same value at this point.
                ServiceLocator.ApplicationService.ShowResultBeamAxial = View.ShowResultBeamAxial.IsChecked.Value;
            }
        }
        /// <summary>
        /// The ?? assignment runs only while the backing field is null, so the first read creates
        /// the command and later reads return the same instance. No CanExecute delegate is passed,
        /// so the command reports itself as always executable.
        /// </summary>
        public RelayCommand ShowResultBeamHoopForceCommand => _showResultBeamHoopForceCommand ?? (_showResultBeamHoopForceCommand = new RelayCommand(ExecuteShowResultBeamHoopForceCommand));

        private void ExecuteShowResultBeamHoopForceCommand()
        {
            // The button is flipped in code before anything else. It therefore shows the new state
            // even when the service later refuses the change.
            View.ShowResultBeamHoopForce.IsChecked = !View.ShowResultBeamHoopForce.IsChecked;
            RememberedResults._viewShowResultBeamHoopForce = View.ShowResultBeamHoopForce.IsChecked.Value;
            // AddResultsCounter is called at most once per execution, and only on the off-to-on
            // transition.
            if ((RememberedResults._viewShowResultBeamHoopForce && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultBeamHoopForce)
            {
                ServiceLocator.ApplicationService.ShowResultBeamHoopForce = View.ShowResultBeamHoopForce.IsChecked.Value;
            }
        }
        /// <summary>
        /// Same lazy creation as the other command properties. The execute method is bound once,
        /// when the command is created.
        /// </summary>
        public RelayCommand ShowResultSlabMomentCommand => _showResultSlabMomentCommand ?? (_showResultSlabMomentCommand = new RelayCommand(ExecuteShowResultSlabMomentCommand));

        private void ExecuteShowResultSlabMomentCommand()
        {
            // Steps follow the same order as the beam toggles: flip the button, record it, then
            // decide on the service.
            View.ShowResultSlabMoment.IsChecked = !View.ShowResultSlabMoment.IsChecked;
            RememberedResults._viewShowResultSlabMoment = View.ShowResultSlabMoment.IsChecked.Value;
            // The counter decides only when the slab moment is being switched on. Switching it off
            // reaches the service unconditionally.
            if ((RememberedResults._viewShowResultSlabMoment && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSlabMoment)
            {
                ServiceLocator.ApplicationService.ShowResultSlabMoment = View.ShowResultSlabMoment.IsChecked.Value;
            }
        }
        /// <summary>
        /// Slab shear has its own command, RememberedResults field and service property, so
        /// toggling it leaves slab moment unchanged.
        /// </summary>
        public RelayCommand ShowResultSlabShearCommand => _showResultSlabShearCommand ?? (_showResultSlabShearCommand = new RelayCommand(ExecuteShowResultSlabShearCommand));

        private void ExecuteShowResultSlabShearCommand()
        {
            View.ShowResultSlabShear.IsChecked = !View.ShowResultSlabShear.IsChecked;
            RememberedResults._viewShowResultSlabShear = View.ShowResultSlabShear.IsChecked.Value;
            // Example: if slab shear is off and AddResultsCounter returns false, the button and
            // RememberedResults read true while ShowResultSlabShear keeps false.
            if ((RememberedResults._viewShowResultSlabShear && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSlabShear)
            {
                ServiceLocator.ApplicationService.ShowResultSlabShear = View.ShowResultSlabShear.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the one-leg moment result, cached like the others.
        /// </summary>
        public RelayCommand ShowResultOneLegMomentCommand => _showResultOneLegMomentCommand ?? (_showResultOneLegMomentCommand = new RelayCommand(ExecuteShowResultOneLegMomentCommand));

        private void ExecuteShowResultOneLegMomentCommand()
        {
            View.ShowResultOneLegMoment.IsChecked = !View.ShowResultOneLegMoment.IsChecked;
            RememberedResults._viewShowResultOneLegMoment = View.ShowResultOneLegMoment.IsChecked.Value;
            // Off-to-on goes through AddResultsCounter. On-to-off sets ShowResultOneLegMoment to
            // false directly.
            if ((RememberedResults._viewShowResultOneLegMoment && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultOneLegMoment)
            {
                ServiceLocator.ApplicationService.ShowResultOneLegMoment = View.ShowResultOneLegMoment.IsChecked.Value;
            }
        }
        public RelayCommand ShowResultOneLegShearCommand => _showResultOneLegShearCommand ?? (_showResultOneLegShearCommand = new RelayCommand(ExecuteShowResultOneLegShearCommand));

        private void ExecuteShowResultOneLegShearCommand()
        {
            // Toggling the shear result is independent of the moment toggle above. Each reads and
            // writes only its own button and fields.
            View.ShowResultOneLegShear.IsChecked = !View.ShowResultOneLegShear.IsChecked;
            RememberedResults._viewShowResultOneLegShear = View.ShowResultOneLegShear.IsChecked.Value;
            if ((RememberedResults._viewShowResultOneLegShear && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultOneLegShear)
            {
                ServiceLocator.ApplicationService.ShowResultOneLegShear = View.ShowResultOneLegShear.IsChecked.Value;
            }
        }


        /// <summary>
        /// Left and right leg axial results are separate commands. Showing one does not change the
        /// other's button, remembered field or service flag.
        /// </summary>
        public RelayCommand ShowResultAxialLeftLegCommand => _showResultAxialLeftLegCommand ?? (_showResultAxialLeftLegCommand = new RelayCommand(ExecuteShowResultAxialLeftLegCommand));

        private void ExecuteShowResultAxialLeftLegCommand()
        {
            View.ShowResultAxialLeftLeg.IsChecked = !View.ShowResultAxialLeftLeg.IsChecked;
            RememberedResults._viewShowResultAxialLeftLeg = View.ShowResultAxialLeftLeg.IsChecked.Value;
            // The same short-circuit rule applies: the counter is consulted only when the left leg
            // axial result is being turned on.
            if ((RememberedResults._viewShowResultAxialLeftLeg && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultAxialLeftLeg)
            {
                ServiceLocator.ApplicationService.ShowResultAxialLeftLeg = View.ShowResultAxialLeftLeg.IsChecked.Value;
            }
        }
        public RelayCommand ShowResultAxialRightLegCommand => _showResultAxialRightLegCommand ?? (_showResultAxialRightLegCommand = new RelayCommand(ExecuteShowResultAxialRightLegCommand));

        private void ExecuteShowResultAxialRightLegCommand()
        {
            // Value on the next line requires this button to hold true or false after the flip.
            View.ShowResultAxialRightLeg.IsChecked = !View.ShowResultAxialRightLeg.IsChecked;
            RememberedResults._viewShowResultAxialRightLeg = View.ShowResultAxialRightLeg.IsChecked.Value;
            // Turning the right leg axial result off never calls AddResultsCounter. Turning it on
            // calls it once.
            if ((RememberedResults._viewShowResultAxialRightLeg && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultAxialRightLeg)
            {
                ServiceLocator.ApplicationService.ShowResultAxialRightLeg = View.ShowResultAxialRightLeg.IsChecked.Value;
            }
        }


        /// <summary>
        /// Command for the Cwall moment result, created on first read and reused after that.
        /// </summary>
        public RelayCommand ShowResultCwallMomentCommand => _showResultCwallMomentCommand ?? (_showResultCwallMomentCommand = new RelayCommand(ExecuteShowResultCwallMomentCommand));

        private void ExecuteShowResultCwallMomentCommand()
        {
            View.ShowResultCwallMoment.IsChecked = !View.ShowResultCwallMoment.IsChecked;
            RememberedResults._viewShowResultCwallMoment = View.ShowResultCwallMoment.IsChecked.Value;
            // If the counter refuses, ShowResultCwallMoment is not written. It therefore may
            // differ from RememberedResults until the result is toggled off again.
            if ((RememberedResults._viewShowResultCwallMoment && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultCwallMoment)
            {
                ServiceLocator.ApplicationService.ShowResultCwallMoment = View.ShowResultCwallMoment.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the joint unit shear force result.
        /// </summary>
        public RelayCommand ShowResultJointUnitShearForceCommand => _showResultJointUnitShearForceCommand ?? (_showResultJointUnitShearForceCommand = new RelayCommand(ExecuteShowResultJointUnitShearForceCommand));

        private void ExecuteShowResultJointUnitShearForceCommand()
        {
            View.ShowResultJointUnitShearForce.IsChecked = !View.ShowResultJointUnitShearForce.IsChecked;
            RememberedResults._viewShowResultJointUnitShearForce = View.ShowResultJointUnitShearForce.IsChecked.Value;
            // Off-to-on is gated by AddResultsCounter. On-to-off always reaches the service.
            if ((RememberedResults._viewShowResultJointUnitShearForce && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultJointUnitShearForce)
            {
                ServiceLocator.ApplicationService.ShowResultJointUnitShearForce = View.ShowResultJointUnitShearForce.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the joint plastic deformation result, lazily cached.
        /// </summary>
        public RelayCommand ShowResultJointPlasticDeformationCommand => _showResultJointPlasticDeformationCommand ?? (_showResultJointPlasticDeformationCommand = new RelayCommand(ExecuteShowResultJointPlasticDeformationCommand));

        private void ExecuteShowResultJointPlasticDeformationCommand()
        {
            View.ShowResultJointPlasticDeformation.IsChecked = !View.ShowResultJointPlasticDeformation.IsChecked;
            RememberedResults._viewShowResultJointPlasticDeformation = View.ShowResultJointPlasticDeformation.IsChecked.Value;
            // The same gate as every other toggle here: a true state needs a true counter answer
            // before the service flag is set.
            if ((RememberedResults._viewShowResultJointPlasticDeformation && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultJointPlasticDeformation)
            {
                ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation = View.ShowResultJointPlasticDeformation.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the wire result.
        /// </summary>
        public RelayCommand ShowResultWireCommand => _showResultWireCommand ?? (_showResultWireCommand = new RelayCommand(ExecuteShowResultWireCommand));

        private void ExecuteShowResultWireCommand()
        {
            View.ShowResultWire.IsChecked = !View.ShowResultWire.IsChecked;
            RememberedResults._viewShowResultWire = View.ShowResultWire.IsChecked.Value;
            // Turning the wire result off writes false to the service without consulting the
            // counter.
            if ((RememberedResults._viewShowResultWire && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultWire)
            {
                ServiceLocator.ApplicationService.ShowResultWire = View.ShowResultWire.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the Sigmav soil result, cached after the first read.
        /// </summary>
        public RelayCommand ShowResultSoilSigmavCommand => _showResultSoilSigmavCommand ?? (_showResultSoilSigmavCommand = new RelayCommand(ExecuteShowResultSoilSigmavCommand));

        /// <summary>
        /// Same sequence for the Sigmav soil result. IsChecked is used here without Value, both for
        /// RememberedResults and for the service.
        /// </summary>
        private void ExecuteShowResultSoilSigmavCommand()
        {
            View.ShowResultSoilSigmav.IsChecked = !View.ShowResultSoilSigmav.IsChecked;
            RememberedResults._viewShowResultSoilSigmav = View.ShowResultSoilSigmav.IsChecked;
            // The condition has the same shape as the .Value toggles. The counter is called only
            // when the remembered state is true.
            if ((RememberedResults._viewShowResultSoilSigmav && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilSigmav)
            {
                ServiceLocator.ApplicationService.ShowResultSoilSigmav = View.ShowResultSoilSigmav.IsChecked;
            }
        }
        /// <summary>
        /// Command for the Sigmah soil result, which follows the Sigmav form without .Value.
        /// </summary>
        public RelayCommand ShowResultSoilSigmahCommand => _showResultSoilSigmahCommand ?? (_showResultSoilSigmahCommand = new RelayCommand(ExecuteShowResultSoilSigmahCommand));

        private void ExecuteShowResultSoilSigmahCommand()
        {
            View.ShowResultSoilSigmah.IsChecked = !View.ShowResultSoilSigmah.IsChecked;
            RememberedResults._viewShowResultSoilSigmah = View.ShowResultSoilSigmah.IsChecked;
            // Switching Sigmah on asks AddResultsCounter. Switching it off sets the service flag
            // directly.
            if ((RememberedResults._viewShowResultSoilSigmah && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilSigmah)
            {
                ServiceLocator.ApplicationService.ShowResultSoilSigmah = View.ShowResultSoilSigmah.IsChecked;
            }
        }
        /// <summary>
        /// From the pore result onward the toggles read IsChecked.Value again, so each of these
        /// buttons must hold true or false.
        /// </summary>
        public RelayCommand ShowResultSoilPoreCommand => _showResultSoilPoreCommand ?? (_showResultSoilPoreCommand = new RelayCommand(ExecuteShowResultSoilPoreCommand));

        private void ExecuteShowResultSoilPoreCommand()
        {
            View.ShowResultSoilPore.IsChecked = !View.ShowResultSoilPore.IsChecked;
            RememberedResults._viewShowResultSoilPore = View.ShowResultSoilPore.IsChecked.Value;
            // The pore result is forwarded only when it is turned off, or when it is turned on and
            // the counter accepts.
            if ((RememberedResults._viewShowResultSoilPore && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilPore)
            {
                ServiceLocator.ApplicationService.ShowResultSoilPore = View.ShowResultSoilPore.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the soil gradient result.
        /// </summary>
        public RelayCommand ShowResultSoilGradientCommand => _showResultSoilGradientCommand ?? (_showResultSoilGradientCommand = new RelayCommand(ExecuteShowResultSoilGradientCommand));

        private void ExecuteShowResultSoilGradientCommand()
        {
            View.ShowResultSoilGradient.IsChecked = !View.ShowResultSoilGradient.IsChecked;
            RememberedResults._viewShowResultSoilGradient = View.ShowResultSoilGradient.IsChecked.Value;
            // The counter result is checked only on the off-to-on transition, through the
            // short-circuit of &&.
            if ((RememberedResults._viewShowResultSoilGradient && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilGradient)
            {
                ServiceLocator.ApplicationService.ShowResultSoilGradient = View.ShowResultSoilGradient.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the Ustar soil result, lazily created like the rest.
        /// </summary>
        public RelayCommand ShowResultSoilUstarCommand => _showResultSoilUstarCommand ?? (_showResultSoilUstarCommand = new RelayCommand(ExecuteShowResultSoilUstarCommand));

        private void ExecuteShowResultSoilUstarCommand()
        {
            View.ShowResultSoilUstar.IsChecked = !View.ShowResultSoilUstar.IsChecked;
            RememberedResults._viewShowResultSoilUstar = View.ShowResultSoilUstar.IsChecked.Value;
            // A refused counter leaves ShowResultSoilUstar at its previous value while the button
            // shows the new one.
            if ((RememberedResults._viewShowResultSoilUstar && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilUstar)
            {
                ServiceLocator.ApplicationService.ShowResultSoilUstar = View.ShowResultSoilUstar.IsChecked.Value;
            }
        }

        /// <summary>
        /// Command for the SuA soil result, the last of this set.
        /// </summary>
        public RelayCommand ShowResultSoilSuACommand => _showResultSoilSuACommand ?? (_showResultSoilSuACommand = new RelayCommand(ExecuteShowResultSoilSuACommand));

        private void ExecuteShowResultSoilSuACommand()
        {
            View.ShowResultSoilSuA.IsChecked = !View.ShowResultSoilSuA.IsChecked;
            RememberedResults._viewShowResultSoilSuA = View.ShowResultSoilSuA.IsChecked.Value;
            // As with every toggle here, a refused counter request leaves the service flag
            // untouched while RememberedResults already records the new state.
            if ((RememberedResults._viewShowResultSoilSuA && ServiceLocator.ApplicationService.AddResultsCounter()) || !RememberedResults._viewShowResultSoilSuA)
            {
                // This write is reached on every switch-off, and on a switch-on only after
                // AddResultsCounter has returned true.
                ServiceLocator.ApplicationService.ShowResultSoilSuA = View.ShowResultSoilSuA.IsChecked.Value;
            }
        }
    }
}
