/*
 * Keeps one on/off flag per analysis result plot and, when a flag really changes, passes the
 * change to the drawing options and announces it to the rest of the application. Each setter runs
 * the same steps in order: compare with the stored field, store the new value, update
 * GraphicOptions, build a UserRequestTO, write a debug line, then send a MODIFY event through the
 * default WeakReferenceMessenger. Most toggles call GraphicOptions.Draw with a ResultType and send
 * a request type named after that same result. The wire, slip restraint, cela, truss and slab
 * toggles instead set their own GraphicOptions flag and all send SHOW_RESULT_STRUCTURAL_ELEMENT.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    /**
     * Application service
     */
    public partial class ApplicationService : IApplicationService
    {
        /**
         * Set show slab moment result.
         */
        public bool ShowResultSlabMoment
        {
            // Returns only the stored field, so it reports the last value assigned through this
            // property, not whatever state GraphicOptions holds.
            get { return _showResultSlabMoment; }
            set
            {
                // Assigning the value already held does nothing: no redraw, no log line and no
                // message. For example, setting true twice in a row sends a single event, and a
                // handler that assigns the same value back ends the chain here.
                if (_showResultSlabMoment != value)
                {
                    // The field is stored before anything is drawn or sent, so code that reads the
                    // property while handling the message already sees the new value.
                    _showResultSlabMoment = value;
                    // The result type and the new flag both go to the drawing options, so turning
                    // the plot off takes the same path as turning it on, only with false.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SLAB_MOMENT, value);

                    // The request is built from the request type alone; the new on/off value is
                    // not passed in, so the message says what changed, not what it changed to.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SLAB_MOMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SLAB_MOMENT) - MODIFY");
                    // WeakReferenceMessenger.Default delivers synchronously to the recipients
                    // registered for this message type, and it holds them only weakly, so a
                    // recipient that has been collected gets nothing. The MODIFY event type marks
                    // this as a change to existing state.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show slab shear result.
        */
        public bool ShowResultSlabShear
        {
            // Like every toggle here, the getter has no side effects and can be read freely, for
            // example by UI bindings.
            get { return _showResultSlabShear; }
            set
            {
                // Only a real change continues. Going from false to true runs the steps below
                // once, with SLAB_SHEAR and true.
                if (_showResultSlabShear != value)
                {
                    _showResultSlabShear = value;
                    // The shear plot is handled separately from the slab moment plot, so both can
                    // be shown at the same time.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SLAB_SHEAR, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SLAB_SHEAR);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SLAB_SHEAR) - MODIFY");
                    // Sent only after the drawing options are updated, so a recipient that redraws
                    // on this event already sees the new shear setting.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }


        /**
        * Set show one leg moment result.
        */
        public bool ShowResultOneLegMoment
        {
            // Plain read of the backing field for the one leg moment plot.
            get { return _showResultOneLegMoment; }
            set
            {
                // The equality check keeps repeated assignments of the same value from triggering
                // more redraw requests.
                if (_showResultOneLegMoment != value)
                {
                    _showResultOneLegMoment = value;
                    // Uses ONE_LEG_MOMENT, paired with the SHOW_RESULT_ONE_LEG_MOMENT request type
                    // below. When adding a toggle, keep the ResultType and the request type
                    // matched in this way.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.ONE_LEG_MOMENT, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_ONE_LEG_MOMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_ONE_LEG_MOMENT) - MODIFY");
                    // Same message shape as the other per-result toggles; recipients tell them
                    // apart by the request type inside the UserRequestTO.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show one leg shear result.
        */
        public bool ShowResultOneLegShear
        {
            get { return _showResultOneLegShear; }
            set
            {
                // Skips all side effects when the value is unchanged.
                if (_showResultOneLegShear != value)
                {
                    _showResultOneLegShear = value;
                    // Draws or hides the one leg shear plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.ONE_LEG_SHEAR, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_ONE_LEG_SHEAR);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_ONE_LEG_SHEAR) - MODIFY");
                    // Recipients receive the SHOW_RESULT_ONE_LEG_SHEAR request wrapped in a MODIFY
                    // event.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show axial left leg result.
        */
        public bool ShowResultAxialLeftLeg
        {
            get { return _showResultAxialLeftLeg; }
            set
            {
                // Left and right axial results are separate flags, so each leg's plot is switched
                // on its own.
                if (_showResultAxialLeftLeg != value)
                {
                    _showResultAxialLeftLeg = value;
                    // Only the left leg's axial plot is affected; the right leg's setting stays as
                    // it was.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.AXIAL_LEFT_LEG, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_AXIAL_LEFT_LEG);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_AXIAL_LEFT_LEG) - MODIFY");
                    // Announces the change after the drawing options are updated.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show axial right leg result.
        */
        public bool ShowResultAxialRightLeg
        {
            get { return _showResultAxialRightLeg; }
            set
            {
                // The same change guard as the left leg toggle; the two flags do not affect each
                // other.
                if (_showResultAxialRightLeg != value)
                {
                    _showResultAxialRightLeg = value;
                    // Passes AXIAL_RIGHT_LEG with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.AXIAL_RIGHT_LEG, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_AXIAL_RIGHT_LEG);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_AXIAL_RIGHT_LEG) - MODIFY");
                    // Carries SHOW_RESULT_AXIAL_RIGHT_LEG, so a recipient can react to the right
                    // leg without touching the left.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show cwall moment result.
        */
        public bool ShowResultCwallMoment
        {
            get { return _showResultCwallMoment; }
            set
            {
                // No event is sent when the stored cwall moment flag already equals the new value.
                if (_showResultCwallMoment != value)
                {
                    _showResultCwallMoment = value;
                    // Draws or hides the cwall moment plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.CWALL_MOMENT, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_CWALL_MOMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_CWALL_MOMENT) - MODIFY");
                    // Sent last, after the field and the drawing options agree.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show joint unit shear force result.
        */
        public bool ShowResultJointUnitShearForce
        {
            get { return _showResultJointUnitShearForce; }
            set
            {
                // Change guard for the joint unit shear force plot.
                if (_showResultJointUnitShearForce != value)
                {
                    _showResultJointUnitShearForce = value;
                    // JOINT_UNIT_SHEAR_FORCE and JOINT_PLASTIC_DEFORMATION are separate result
                    // types, so each joint result has its own flag.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.JOINT_UNIT_SHEAR_FORCE, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_JOINT_UNIT_SHEAR_FORCE);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_JOINT_UNIT_SHEAR_FORCE) - MODIFY");
                    // Announces the SHOW_RESULT_JOINT_UNIT_SHEAR_FORCE request.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show joint plastic deformation result.
        */
        public bool ShowResultJointPlasticDeformation
        {
            get { return _showResultJointPlasticDeformation; }
            set
            {
                // Unchanged values stop here, as in every toggle.
                if (_showResultJointPlasticDeformation != value)
                {
                    _showResultJointPlasticDeformation = value;
                    // Passes JOINT_PLASTIC_DEFORMATION with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.JOINT_PLASTIC_DEFORMATION, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_JOINT_PLASTIC_DEFORMATION);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_JOINT_PLASTIC_DEFORMATION) - MODIFY");
                    // The event goes out only when the flag really changed.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show cable (strut) result.
        */
        public bool ShowResultWire
        {
            // First of the structural element toggles. These set a dedicated GraphicOptions
            // property instead of calling Draw with a ResultType.
            get { return _showResultWire; }
            set
            {
                // Same change guard; an unchanged value sends no SHOW_RESULT_STRUCTURAL_ELEMENT
                // request.
                if (_showResultWire != value)
                {
                    _showResultWire = value;
                    // Writes a boolean property on GraphicOptions directly, which is the
                    // difference from the per-result toggles above.
                    GraphicOptions.DrawWireResult = value;

                    // The wire, slip restraint, cela, truss and slab toggles all send this one
                    // request type, so the request type alone does not say which of them changed.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT);
                    // The debug text SHOW_RESULT_WIRE is also used by the slip restraint, cela,
                    // truss and slab toggles, so log lines alone do not tell these five apart.
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show slip restraint result.
        */
        public bool ShowResultSlipRestraint
        {
            // Reads the stored slip restraint flag.
            get { return _showResultSlipRestraint; }
            set
            {
                // Only a real change reaches the drawing options and the messenger.
                if (_showResultSlipRestraint != value)
                {
                    _showResultSlipRestraint = value;
                    // Sets the slip restraint flag on GraphicOptions; the other structural element
                    // flags stay as they are.
                    GraphicOptions.DrawSlipRestraintResult = value;

                    // Sends the shared structural element request, the same one the wire toggle
                    // sends.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT);
                    // The log text matches the wire toggle's, not this property's name.
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show cela result.
        */
        public bool ShowResultCela
        {
            get { return _showResultCela; }
            set
            {
                // Skips the update when the cela flag already equals the new value.
                if (_showResultCela != value)
                {
                    _showResultCela = value;
                    // Sets DrawCelaResult directly, like the other structural element toggles.
                    GraphicOptions.DrawCelaResult = value;

                    // Same request type as the other structural element toggles.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
                    // A MODIFY event is sent whichever way the flag changed, on or off.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show truss result.
        */
        public bool ShowResultTrus
        {
            // Backs ShowResultTrus with the field _showResulTrus, as written; the two names are
            // spelled differently.
            get { return _showResulTrus; }
            set
            {
                // Compares against _showResulTrus, the field this getter reads.
                if (_showResulTrus != value)
                {
                    _showResulTrus = value;
                    // Sets DrawTrusResult, the GraphicOptions flag that matches this toggle.
                    GraphicOptions.DrawTrusResult = value;

                    // Sends the shared structural element request, like the wire, slip restraint,
                    // cela and slab toggles.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show slab.
        */
        public bool ShowResultSlab
        {
            get { return _showResultSlab; }
            set
            {
                // Change guard for the slab structural element flag.
                if (_showResultSlab != value)
                {
                    _showResultSlab = value;
                    // Sets DrawSlabResult. This flag is separate from the slab moment and slab
                    // shear toggles, which go through Draw with their own result types.
                    GraphicOptions.DrawSlabResult = value;

                    // Uses the structural element request type, not a slab-specific one.
                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
                    // Sent after DrawSlabResult is updated.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
         * Set slab result line summary info
         */
        public Dictionary<int, SlabResultSummaryViewInfo> SlabResultViewInfoSummary { get; set; }

        /**
        * Set show sigmav result.
        */
        public bool ShowResultSoilSigmav
        {
            // First of the soil result toggles, which follow the per-result pattern: a ResultType
            // with Draw and a matching request type.
            get { return _showResultSoilSigmav; }
            set
            {
                // The vertical stress flag changes only when the new value differs.
                if (_showResultSoilSigmav != value)
                {
                    _showResultSoilSigmav = value;
                    // SOIL_SIGMAV and SOIL_SIGMAH are separate result types, each with its own
                    // flag.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_SIGMAV, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_SIGMAV);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_SIGMAV) - MODIFY");
                    // Announces SHOW_RESULT_SOIL_SIGMAV as a MODIFY event.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show sigmah result.
        */
        public bool ShowResultSoilSigmah
        {
            get { return _showResultSoilSigmah; }
            set
            {
                // Change guard for the SOIL_SIGMAH plot.
                if (_showResultSoilSigmah != value)
                {
                    _showResultSoilSigmah = value;
                    // Passes SOIL_SIGMAH with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_SIGMAH, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_SIGMAH);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_SIGMAH) - MODIFY");
                    // Sends the request only after the drawing options are updated.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show pore result.
        */
        public bool ShowResultSoilPore
        {
            get { return _showResultSoilPore; }
            set
            {
                // Unchanged values cause no redraw and no message.
                if (_showResultSoilPore != value)
                {
                    _showResultSoilPore = value;
                    // Draws or hides the soil pore result according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_PORE, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_PORE);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_PORE) - MODIFY");
                    // Recipients can tell this change apart by its SHOW_RESULT_SOIL_PORE request
                    // type.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show gradient result.
        */
        public bool ShowResultSoilGradient
        {
            get { return _showResultSoilGradient; }
            set
            {
                // Guard against re-sending the gradient request for an unchanged value.
                if (_showResultSoilGradient != value)
                {
                    _showResultSoilGradient = value;
                    // Passes SOIL_GRADIENT with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_GRADIENT, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_GRADIENT);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_GRADIENT) - MODIFY");
                    // Sent synchronously, so recipients have handled it by the time the setter
                    // returns.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show ustar result.
        */
        public bool ShowResultSoilUstar
        {
            get { return _showResultSoilUstar; }
            set
            {
                // Change guard for the SOIL_USTAR flag.
                if (_showResultSoilUstar != value)
                {
                    _showResultSoilUstar = value;
                    // Draws or hides the SOIL_USTAR plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_USTAR, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_USTAR);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_USTAR) - MODIFY");
                    // Announces the SHOW_RESULT_SOIL_USTAR request.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Sua result.
        */
        public bool ShowResultSoilSuA
        {
            get { return _showResultSoilSuA; }
            set
            {
                // The SU_A and SU_P toggles are separate; changing one does not touch the other.
                if (_showResultSoilSuA != value)
                {
                    _showResultSoilSuA = value;
                    // SOIL_SU_A goes with the SHOW_RESULT_SOIL_SU_A request below.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_SU_A, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_SU_A);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_SU_A) - MODIFY");
                    // Sends the change to registered recipients.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Sup result.
        */
        public bool ShowResultSoilSuP
        {
            get { return _showResultSoilSuP; }
            set
            {
                // Change guard for the SOIL_SU_P flag.
                if (_showResultSoilSuP != value)
                {
                    _showResultSoilSuP = value;
                    // Draws or hides the SOIL_SU_P plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_SU_P, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_SU_P);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_SU_P) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show AppcoheA result.
        */
        public bool ShowResultSoilAppcoheA
        {
            get { return _showResultSoilAppcoheA; }
            set
            {
                // The APPCOHE_A and APPCOHE_P flags are independent, like the SU pair.
                if (_showResultSoilAppcoheA != value)
                {
                    _showResultSoilAppcoheA = value;
                    // Passes SOIL_APPCOHE_A with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_APPCOHE_A, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_APPCOHE_A);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_APPCOHE_A) - MODIFY");
                    // Announces the SHOW_RESULT_SOIL_APPCOHE_A request.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show AppcoheP result.
        */
        public bool ShowResultSoilAppcoheP
        {
            get { return _showResultSoilAppcoheP; }
            set
            {
                // Change guard for the SOIL_APPCOHE_P flag.
                if (_showResultSoilAppcoheP != value)
                {
                    _showResultSoilAppcoheP = value;
                    // Draws or hides the SOIL_APPCOHE_P plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_APPCOHE_P, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_APPCOHE_P);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_APPCOHE_P) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Ztau result.
        */
        public bool ShowResultSoilZtau
        {
            get { return _showResultSoilZtau; }
            set
            {
                // Change guard for the SOIL_ZTAU flag.
                if (_showResultSoilZtau != value)
                {
                    _showResultSoilZtau = value;
                    // Draws or hides the SOIL_ZTAU plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_ZTAU, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_ZTAU);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_ZTAU) - MODIFY");
                    // Sends SHOW_RESULT_SOIL_ZTAU after the field and the drawing options are
                    // updated.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Evc result.
        */
        public bool ShowResultSoilEvc
        {
            get { return _showResultSoilEvc; }
            set
            {
                // Change guard for the SOIL_EVC flag.
                if (_showResultSoilEvc != value)
                {
                    _showResultSoilEvc = value;
                    // Draws or hides the SOIL_EVC plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_EVC, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_EVC);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_EVC) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Eur result.
        */
        public bool ShowResultSoilEur
        {
            get { return _showResultSoilEur; }
            set
            {
                // Change guard for the SOIL_EUR flag; the EVC, EUR and EU flags are each stored
                // separately.
                if (_showResultSoilEur != value)
                {
                    _showResultSoilEur = value;
                    // Passes SOIL_EUR with the new value to the drawing options.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_EUR, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_EUR);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_EUR) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Eu result.
        */
        public bool ShowResultSoilEu
        {
            get { return _showResultSoilEu; }
            set
            {
                // Change guard for the SOIL_EU flag.
                if (_showResultSoilEu != value)
                {
                    _showResultSoilEu = value;
                    // Draws or hides the SOIL_EU plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_EU, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_EU);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_EU) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }

        /**
        * Set show Ku result.
        */
        public bool ShowResultSoilKu
        {
            get { return _showResultSoilKu; }
            set
            {
                // Last soil toggle; same change guard as the others.
                if (_showResultSoilKu != value)
                {
                    _showResultSoilKu = value;
                    // Draws or hides the SOIL_KU plot according to the new value.
                    GraphicOptions.Draw(ParatieAnalysis.Result.ResultType.SOIL_KU, value);

                    TransferObject.UserRequestTO userRequestTO = new TransferObject.UserRequestTO(TransferObject.UserRequestTypeEnum.SHOW_RESULT_SOIL_KU);
                    logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SOIL_KU) - MODIFY");
                    // Announces SHOW_RESULT_SOIL_KU as a MODIFY event, the last step of the
                    // setter.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(ParatiePlus.Event.EventType.MODIFY, userRequestTO));
                }
            }
        }
    }
}
