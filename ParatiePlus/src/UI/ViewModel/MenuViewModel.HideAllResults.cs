/*
 * Switches off the result overlays the menu offers and keeps the shared application settings in
 * step with them, then asks the views to redraw. DontShowResults clears each result checkbox on
 * the view and copies the new value into the matching ServiceLocator.ApplicationService flag. It
 * then turns off the envelope flag, disables the reference-stage group and runs the three
 * specialised clear routines. While all of this happens, StageViewModel.IsLoadingProject is held
 * true, and it is restored before a REDRAW_VIEW request goes out through the default
 * WeakReferenceMessenger.
 */
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommunityToolkit.Mvvm.Messaging;
using CsvHelper;
using ICSharpCode.SharpZipLib.Zip;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Service.Core;
using Xceed.Wpf.Toolkit;
using Colors = System.Windows.Media.Colors;
using MessageBox = System.Windows.MessageBox;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Resets the result toggles named below to false and publishes one redraw request. It
        /// takes no arguments and returns nothing, and calling it again when everything is already
        /// off still sends the redraw.
        /// </summary>
        private void DontShowResults()
        {
            // With no View attached, the method does nothing: no flag changes, no delegated clears
            // and no redraw message.
            if (View != null)
            {
                bool tmpShowResult = StageViewModel.IsLoadingProject;
                StageViewModel.IsLoadingProject = true;

                // Every pair below follows the same order: clear the checkbox first, then compare
                // the service flag with it and assign only when they differ. For example, if
                // ShowResultBeamMoment is true, the comparison true != false assigns false; if it
                // is already false, its setter is not called at all.
                View.ShowResultBeamMoment.IsChecked = false;
                // IsChecked is a nullable bool, but it was set to false on the previous line, so
                // the (bool) cast here and in every later pair always yields false and cannot fail
                // on null.
                if (ServiceLocator.ApplicationService.ShowResultBeamMoment != View.ShowResultBeamMoment.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultBeamMoment = (bool)View.ShowResultBeamMoment.IsChecked; }
                
                View.ShowResultBeamShear.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultBeamShear != View.ShowResultBeamShear.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultBeamShear = (bool)View.ShowResultBeamShear.IsChecked; }
                
                View.ShowResultBeamAxial.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultBeamAxial != View.ShowResultBeamAxial.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultBeamAxial = (bool)View.ShowResultBeamAxial.IsChecked; }
                
                View.ShowResultBeamHoopForce.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultBeamHoopForce != View.ShowResultBeamHoopForce.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultBeamHoopForce = (bool)View.ShowResultBeamHoopForce.IsChecked; }
                
                View.ShowResultSlabMoment.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSlabMoment != View.ShowResultSlabMoment.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSlabMoment = (bool)View.ShowResultSlabMoment.IsChecked; }
                
                View.ShowResultSlabShear.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSlabShear != View.ShowResultSlabShear.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSlabShear = (bool)View.ShowResultSlabShear.IsChecked; }
                
                // The general displacement checkbox is paired with ShowResultYDisplacement; the Z
                // component has its own pair just below.
                View.ShowResultDisplacement.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultYDisplacement != View.ShowResultDisplacement.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultYDisplacement = (bool)View.ShowResultDisplacement.IsChecked; }
                
                View.ShowResultZDisplacement.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultZDisplacement != View.ShowResultZDisplacement.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultZDisplacement = (bool)View.ShowResultZDisplacement.IsChecked; }
                
                View.ShowResultOneLegMoment.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultOneLegMoment != View.ShowResultOneLegMoment.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultOneLegMoment = (bool)View.ShowResultOneLegMoment.IsChecked; }
                
                View.ShowResultOneLegShear.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultOneLegShear != View.ShowResultOneLegShear.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultOneLegShear = (bool)View.ShowResultOneLegShear.IsChecked; }
                
                // Left and right leg axial results are separate settings, so each one is cleared
                // and synchronised on its own.
                View.ShowResultAxialLeftLeg.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultAxialLeftLeg != View.ShowResultAxialLeftLeg.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultAxialLeftLeg = (bool)View.ShowResultAxialLeftLeg.IsChecked; }

                View.ShowResultAxialRightLeg.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultAxialRightLeg != View.ShowResultAxialRightLeg.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultAxialRightLeg = (bool)View.ShowResultAxialRightLeg.IsChecked; }
                
                View.ShowResultCwallMoment.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultCwallMoment != View.ShowResultCwallMoment.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultCwallMoment = (bool)View.ShowResultCwallMoment.IsChecked; }
                
                View.ShowResultJointUnitShearForce.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultJointUnitShearForce != View.ShowResultJointUnitShearForce.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultJointUnitShearForce = (bool)View.ShowResultJointUnitShearForce.IsChecked; }

                View.ShowResultJointPlasticDeformation.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation != View.ShowResultJointPlasticDeformation.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation = (bool)View.ShowResultJointPlasticDeformation.IsChecked; }

                View.ShowResultCaverCapacity.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultCaverCapacity != View.ShowResultCaverCapacity.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultCaverCapacity = (bool)View.ShowResultCaverCapacity.IsChecked; }
                
                // The checkbox is named Stlw on the view but writes the
                // ShowResultSteelworldCapacity setting; any renaming has to keep this pairing.
                View.ShowResultStlwCapacity.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSteelworldCapacity != View.ShowResultStlwCapacity.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSteelworldCapacity = (bool)View.ShowResultStlwCapacity.IsChecked; }
                
                View.ShowResultSoilGradient.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilGradient != View.ShowResultSoilGradient.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilGradient = (bool)View.ShowResultSoilGradient.IsChecked; }
                
                View.ShowResultSoilPore.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilPore != View.ShowResultSoilPore.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilPore = (bool)View.ShowResultSoilPore.IsChecked; }
                
                View.ShowResultSoilSigmah.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilSigmah != View.ShowResultSoilSigmah.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilSigmah = (bool)View.ShowResultSoilSigmah.IsChecked; }
                
                View.ShowResultSoilSigmav.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilSigmav != View.ShowResultSoilSigmav.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilSigmav = (bool)View.ShowResultSoilSigmav.IsChecked; }
                
                View.ShowResultSoilUstar.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilUstar != View.ShowResultSoilUstar.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilUstar = (bool)View.ShowResultSoilUstar.IsChecked; }

                View.ShowResultSoilSuA.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilSuA != View.ShowResultSoilSuA.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilSuA = (bool)View.ShowResultSoilSuA.IsChecked; }

                View.ShowResultSoilSuP.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilSuP != View.ShowResultSoilSuP.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilSuP = (bool)View.ShowResultSoilSuP.IsChecked; }

                // Wire and thrust-summary results are cleared in the same way as the soil
                // quantities above.
                View.ShowResultWire.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultWire != View.ShowResultWire.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultWire = (bool)View.ShowResultWire.IsChecked; }

                View.ShowResultThrustSummary.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultThrustSummary != View.ShowResultThrustSummary.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultThrustSummary = (bool)View.ShowResultThrustSummary.IsChecked; }

                // The three surface-settlement evaluation checkboxes use a different naming scheme
                // on the view (ShowSurfaceSettlementEval…). They map onto the
                // ShowResultSettlement… settings in the service.
                View.ShowSurfaceSettlementEvalBooneWestland.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSettlementBooneWestland != View.ShowSurfaceSettlementEvalBooneWestland.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSettlementBooneWestland = (bool)View.ShowSurfaceSettlementEvalBooneWestland.IsChecked; }
                
                View.ShowSurfaceSettlementEvalKJHH.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSettlementKJHH != View.ShowSurfaceSettlementEvalKJHH.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSettlementKJHH = (bool)View.ShowSurfaceSettlementEvalKJHH.IsChecked; }
                
                View.ShowSurfaceSettlementEvalpplus.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSettlementPPLUS != View.ShowSurfaceSettlementEvalpplus.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSettlementPPLUS = (bool)View.ShowSurfaceSettlementEvalpplus.IsChecked; }

                View.ShowResultSoilEvc.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilEvc != View.ShowResultSoilEvc.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilEvc = (bool)View.ShowResultSoilEvc.IsChecked; }
                
                View.ShowResultSoilEur.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilEur != View.ShowResultSoilEur.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilEur = (bool)View.ShowResultSoilEur.IsChecked; }
                
                View.ShowResultSoilKvc.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilKvc != View.ShowResultSoilKvc.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilKvc = (bool)View.ShowResultSoilKvc.IsChecked; }
                
                View.ShowResultSoilKur.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilKur != View.ShowResultSoilKur.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilKur = (bool)View.ShowResultSoilKur.IsChecked; }
                
                View.ShowResultSoilEu.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilEu != View.ShowResultSoilEu.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilEu = (bool)View.ShowResultSoilEu.IsChecked; }
                
                View.ShowResultSoilKu.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilKu != View.ShowResultSoilKu.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilKu = (bool)View.ShowResultSoilKu.IsChecked; }

                View.ShowResultSoilPeq.IsChecked = false;
                if (ServiceLocator.ApplicationService.ShowResultSoilPeq != View.ShowResultSoilPeq.IsChecked)
                { ServiceLocator.ApplicationService.ShowResultSoilPeq = (bool)View.ShowResultSoilPeq.IsChecked; }

                // The envelope setting has no checkbox pair in this method, so it is written
                // directly, without the difference check.
                ServiceLocator.ApplicationService.ShowResultEnvelope = false;

                // Selecting a reference stage is switched off together with the results. This
                // method only disables the group and never enables it again.
                View.GroupSelectReferenceStage.IsEnabled = false;

                // The Caver, Steelworld and seepage result clears run while the loading flag is
                // still raised, after the generic toggles above have been reset.
                DontShowCaverResults();
                DontShowSteelworldResults();
                DontShowSeepageResults();

                // Restores the loading flag before the redraw message is sent, so recipients see
                // the project state exactly as it was before this call.
                StageViewModel.IsLoadingProject = tmpShowResult;

                // A single REDRAW_VIEW request covers all the changes above, instead of one redraw
                // per setting.
                UserRequestTO tmpUserRequest = new UserRequestTO(UserRequestTypeEnum.REDRAW_VIEW);
                logger.Debug("EVENT SND - UserRequestTO (REDRAW_VIEW) - MODIFY");
                // WeakReferenceMessenger.Send delivers synchronously to recipients registered for
                // Event<UserRequestTO>, wrapped as a MODIFY event. If nothing is registered, the
                // request is simply dropped.
                IMessengerExtensions.Send(WeakReferenceMessenger.Default, new Event<UserRequestTO>(EventType.MODIFY, tmpUserRequest));
            }
        }
    }
}
