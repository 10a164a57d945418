/*
 * Holds the on/off switches for showing analysis results and model overlays, plus a holder for
 * slope stability results and two commands that step through critical surfaces. Most switches
 * follow one path: when the setter sees a new value, it stores it in its backing field and copies
 * it into the shared GraphicOptions. That copy goes either through Draw with a ResultType key or
 * through a dedicated Draw property. The setter then writes a debug line and sends an
 * Event<UserRequestTO> with EventType.MODIFY on the default WeakReferenceMessenger, and the
 * request type in the message tells receivers which switch moved. The two surface-stepping
 * properties read and move the FS position held by ServiceLocator.SlopeStabilityService.
 */
using QuaveVia;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlusModel;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Servizio
    /// </summary>
    public partial class ApplicationService: IApplicationService
    {
		/// <summary>
		/// Switch for the SOIL_KVC result layer. The getter returns the backing field and does not
		/// look anything up in GraphicOptions.
		/// </summary>
		public bool ShowResultSoilKvc
        {
            get
            {
                return _showResultSoilKvc;
            }

            set
            {
                // The equality guard turns a repeated assignment into a no-op. If the flag is
                // already true, setting true again draws nothing and sends no message, so a value
                // echoed back by a caller causes no extra events.
                if (_showResultSoilKvc != value)
                {
                    // The field is written before the message is sent. WeakReferenceMessenger
                    // delivers Send to its registered recipients synchronously, so a handler that
                    // reads ShowResultSoilKvc already sees the new value.
                    _showResultSoilKvc = value;
                    // Draw switches the SOIL_KVC layer by its ResultType key. The same bool goes
                    // to both the field and the options, which keeps the two in step.
                    GraphicOptions.Draw(ResultType.SOIL_KVC, value);

                    // The request carries SHOW_RESULT_SOIL_KVC so that receivers of the shared
                    // MODIFY event can tell which switch changed.
                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SOIL_KVC);
                    // The null-conditional call skips logging when no logger is set. Concatenating
                    // the enum value inserts its name.
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SOIL_KVC + ") - " + EventType.MODIFY);
                    // The message goes to the process-wide default messenger, which holds
                    // recipients weakly. Only receivers registered for Event<UserRequestTO> at the
                    // time of the set get it.
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));

                }
            }
        }

		/// <summary>
		/// Same guard, store, draw, log and send sequence as ShowResultSoilKvc, keyed to SOIL_KUR.
		/// Keeping the store before the send in every copy lets handlers see the stored value.
		/// </summary>
		public bool ShowResultSoilKur
		{
            get
            {
                return _showResultSoilKur;
            }

            set
            {
                if (_showResultSoilKur != value)
                {
                    _showResultSoilKur = value;
                    GraphicOptions.Draw(ResultType.SOIL_KUR, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SOIL_KUR);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SOIL_KUR + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));					
				}
			}
        }

		/// <summary>
		/// Switches the SOIL_PEQ layer with the same sequence. Only the backing field, the
		/// ResultType and the request type differ from one switch to the next.
		/// </summary>
		public bool ShowResultSoilPeq
		{
			get
			{
				return _showResultSoilPeq;
			}

			set
			{
				if (_showResultSoilPeq != value)
				{
					_showResultSoilPeq = value;
					GraphicOptions.Draw(ResultType.SOIL_PEQ, value);

					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SOIL_PEQ);
					logger?.Debug(
                        "EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SOIL_PEQ + ") - " +
						EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
		}

		/// <summary>
		/// Unlike the Draw(ResultType, bool) switches, this one writes the dedicated
		/// DrawThrustResult property, so the thrust summary has no ResultType key.
		/// </summary>
		public bool ShowResultThrustSummary
        {
            get {
                return _showResultThrustSummary;
            }
            set
            {
                // Example: the flag is false and true is assigned, so the field and
                // DrawThrustResult become true and one message is sent. If true is assigned again,
                // the guard fails and nothing happens.
                if (_showResultThrustSummary != value)
                {
                    _showResultThrustSummary = value;
                    GraphicOptions.DrawThrustResult = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_THRUST_SUMMARY);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_THRUST_SUMMARY + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Maps request type SHOW_RESULT_TSF_MOMENT onto result type ENVELOPE_RATIO_MOMENT_CAVER.
        /// The property name and the drawn result type differ, so searching for either one alone
        /// will not find the link.
        /// </summary>
        public bool ShowResultTSFMoment
        {
            get
            {
                return _showResultTSFMoment;
            }

            set
            {
				if (_showResultTSFMoment != value)
				{
					_showResultTSFMoment = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_MOMENT_CAVER, value);

					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_TSF_MOMENT);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_TSF_MOMENT + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
        }

        /// <summary>
        /// Drives ENVELOPE_RATIO_CONCRETE and announces SHOW_RESULT_TSF_CONCRETE.
        /// </summary>
        public bool ShowResultTSFConcrete
        {
            get
            {
                return _showResultTSFConcrete;
            }

            set
            {
                if (_showResultTSFConcrete != value)
                {
                    _showResultTSFConcrete = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_CONCRETE, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_TSF_CONCRETE);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_TSF_CONCRETE + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Drives ENVELOPE_RATIO_REBAR and announces SHOW_RESULT_TSF_REBAR.
        /// </summary>
        public bool ShowResultTSFRebar
        {
            get
            {
                return _showResultTSFRebar;
            }

            set
            {
                if (_showResultTSFRebar != value)
                {
                    _showResultTSFRebar = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_REBAR, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_TSF_REBAR);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_TSF_REBAR + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// One flag controls two layers. The getter and setter use _showResultCaverMoment, and a
        /// change calls Draw for both the moment and the shear CAVER capacity envelopes with the
        /// same value.
        /// </summary>
        public bool ShowResultCaverCapacity
        {
            get
            {
                return _showResultCaverMoment;
            }

            set
            {
				if (_showResultCaverMoment != value)
				{
					_showResultCaverMoment = value;
					// The two Draw calls take the same value, so the moment and shear capacity
					// envelopes are always shown or hidden together.
					GraphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER, value);
					GraphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER, value);

					// A single SHOW_RESULT_CAVER_MOMENT message covers both Draw calls and is sent
					// after both have run, so receivers find both layers already updated.
					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_CAVER_MOMENT);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_CAVER_MOMENT + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
        }

		/// <summary>
		/// Drives ENVELOPE_RATIO_SHEAR_CAVER and announces SHOW_RESULT_TSF_SHEAR.
		/// </summary>
		public bool ShowResultTSFShear
		{
			get
			{
				return _showResultTSFShear;
			}

			set
			{
                if (_showResultTSFShear != value)
				{
					_showResultTSFShear = value;
					GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_SHEAR_CAVER, value);

					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_TSF_SHEAR);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_TSF_SHEAR + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
		}

		/// <summary>
		/// Drives ENVELOPE_CRACK_WIDTH and announces SHOW_RESULT_CRACK_WIDTH.
		/// </summary>
		public bool ShowResultCrackWidth
		{
			get
			{
				return _showResultCrackWidth;
			}

			set
			{
                if (_showResultCrackWidth != value)
				{
					_showResultCrackWidth = value;
					GraphicOptions.Draw(ResultType.ENVELOPE_CRACK_WIDTH, value);

					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_CRACK_WIDTH);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_CRACK_WIDTH + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
		}

        /// <summary>
        /// Maps SHOW_RESULT_RATIO_MOMENT onto the STEELWORLD moment ratio envelope, where
        /// ShowResultTSFMoment uses the CAVER one.
        /// </summary>
        public bool ShowResultRatioMoment
        {
            get
            {
                return _showResultRatioMoment;
            }

            set
            {
				if (_showResultRatioMoment != value)
				{
					_showResultRatioMoment = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_RATIO_MOMENT);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_RATIO_MOMENT + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
        }

        /// <summary>
        /// Like ShowResultCaverCapacity, one flag switches both the moment and shear capacity
        /// envelopes, here the STEELWORLD ones. A single SHOW_RESULT_STLW_CAPACITY message follows
        /// both Draw calls.
        /// </summary>
        public bool ShowResultSteelworldCapacity
        {
            get
            {
                return _showResultSteelworldCapacity;
            }
            set
            {
                if (_showResultSteelworldCapacity != value)
                {
                    _showResultSteelworldCapacity = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD, value);
                    GraphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_STLW_CAPACITY);
                    logger?.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_STLW_MOMENT) - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Plain storage for a SlopeStabilityResults value that may be null. There is no equality
        /// check, no GraphicOptions update and no message, so assigning it notifies no receiver.
        /// </summary>
        public SlopeStabilityResults? Test_VspResults
        {
            get
            {
                return _test_VspResults;
            }
            set
            {
                _test_VspResults = value;
            }
        }

        /// <summary>
        /// Drives ENVELOPE_RATIO_SHEAR_STEELWORLD and announces SHOW_RESULT_RATIO_SHEAR.
        /// </summary>
        public bool ShowResultRatioShear
        {
            get
            {
                return _showResultRatioShear;
            }

            set
            {
				if (_showResultRatioShear != value)
				{
					_showResultRatioShear = value;
                    GraphicOptions.Draw(ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD, value);

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_RATIO_SHEAR);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_RATIO_SHEAR + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
			}
        }

        /// <summary>
        /// An overlay switch rather than a result type. It writes
        /// GraphicOptions.DrawBoundaryConditions directly and announces SHOW_BOUNDARY_CONDITIONS.
        /// </summary>
        public bool ShowBoundaryConditions
        {
            get
            {
				return _showBoundaryConditions;
            }

            set
            {
                if (_showBoundaryConditions != value)
                {
                    _showBoundaryConditions = value;
                    GraphicOptions.DrawBoundaryConditions = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_BOUNDARY_CONDITIONS);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_BOUNDARY_CONDITIONS + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSlopeStabilityConditions and sends a
        /// SHOW_SLOPE_STABILITY_CONDITIONS request.
        /// </summary>
        public bool ShowSlopeStabilityConditions
        {
            get
            {
                return _showSlopeStabilityConditions;
            }
            set
            {
                if (_showSlopeStabilityConditions != value)
                {
					_showSlopeStabilityConditions = value;
                    GraphicOptions.DrawSlopeStabilityConditions = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_SLOPE_STABILITY_CONDITIONS);
                    logger?.Debug("EVENT SND - UserRequestTO (SHOW_VSP_CONDITIONS) - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawResultSlopeStability. The surface, contour and slice switches
        /// further down keep their own flags, and this setter leaves them unchanged.
        /// </summary>
        public bool ShowResultSlopeStability
        {
            get
            {
                return _showResultSlopeStability;
            }

            set
            {
                if (_showResultSlopeStability != value)
                {
                    _showResultSlopeStability = value;
                    GraphicOptions.DrawResultSlopeStability = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Backed by _showResultCriticalSurface, which is separate from the
        /// _showResultCriticalSurfaces field used by ShowResultSlopeStabilityCriticalSurfaces. The
        /// two switches set different GraphicOptions properties and can be on independently.
        /// </summary>
        public bool ShowResultSlopeStabilityCriticalSurface
        {
            get
            {
                return _showResultCriticalSurface;
            }

            set
            {
                if (_showResultCriticalSurface != value)
                {
                    _showResultCriticalSurface = value;
                    GraphicOptions.DrawResultSlopeStabilityCriticalSurface = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACE);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACE + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// A command exposed as a bool. The getter has no backing field and returns the negation of
        /// SlopeStabilityService.FSisMax(), so its value changes whenever the service's position
        /// moves.
        /// </summary>
        public bool ShowResultSlopeStabilityNextCriticalSurface
        {
            get
            {
                return !ServiceLocator.SlopeStabilityService.FSisMax();
            }
            set
            {
                // The assigned value is ignored and there is no equality guard. Setting either
                // true or false calls GetNextFS and sends the message, so two assignments step
                // twice, and this setter does not check FSisMax before stepping.
                ServiceLocator.SlopeStabilityService.GetNextFS();

                UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_NEXT_CRITICAL_SURFACE);
                logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_NEXT_CRITICAL_SURFACE + ") - " + EventType.MODIFY);
                // The message is sent after GetNextFS returns, so a receiver that reads either
                // stepping getter gets results from the moved position.
                WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
            }
        }

		/// <summary>
		/// Mirror of the next-surface command. The getter negates FSisMin(), and the setter,
		/// whatever value it receives, calls GetPreviousFS and then sends
		/// SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE.
		/// </summary>
		public bool ShowResultSlopeStabilityPreviousCriticalSurface
		{
			get
			{
				return !ServiceLocator.SlopeStabilityService.FSisMin();
			}
			set
			{
				ServiceLocator.SlopeStabilityService.GetPreviousFS();

				UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE);
				logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE + ") - " + EventType.MODIFY);
				WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
			}
		}

		/// <summary>
		/// Writes GraphicOptions.DrawSlopeStabilityCriticalSurfaces. It is independent of
		/// ShowResultSlopeStabilityCriticalSurface, which sets the single-surface option.
		/// </summary>
		public bool ShowResultSlopeStabilityCriticalSurfaces
        {
            get
            {
                return _showResultCriticalSurfaces;
            }

            set
            {
                if (_showResultCriticalSurfaces != value)
                {
                    _showResultCriticalSurfaces = value;
                    GraphicOptions.DrawSlopeStabilityCriticalSurfaces = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACES);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACES + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSlopeStabilityFoSContour and announces
        /// SHOW_RESULT_SLOPE_STABILITY_FOS_CONTOUR.
        /// </summary>
        public bool ShowResultSlopeStabilityFoSContour
        {
            get
            {
                return _showResultSlopeStabilityFoSContour;
            }
            set
            {
                if (_showResultSlopeStabilityFoSContour != value)
                {
                    _showResultSlopeStabilityFoSContour = value;
                    GraphicOptions.DrawSlopeStabilityFoSContour = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_FOS_CONTOUR);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_FOS_CONTOUR + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Each of the four slice force switches (Ei, Xi, Sm and Np) has its own field,
        /// GraphicOptions property and request type, so any combination of them can be on at once.
        /// </summary>
        public bool ShowResultSlopeStabilitySliceEiForces
        {
            get
            {
                return _showResultSlopeStabilitySliceEiForces;
            }
            set
            {
                if (_showResultSlopeStabilitySliceEiForces != value)
                {
					_showResultSlopeStabilitySliceEiForces = value;
                    GraphicOptions.DrawSlopeStabilitySliceEiForces = value;

					UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_EI_FORCES);
					logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_EI_FORCES + ") - " + EventType.MODIFY);
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
				}
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSlopeStabilitySliceXiForces without touching the Ei switch.
        /// </summary>
        public bool ShowResultSlopeStabilitySliceXiForces
        {
            get
            {
                return _showResultSlopeStabilitySliceXiForces;
            }
            set
            {
                if (_showResultSlopeStabilitySliceXiForces != value)
                {
                    _showResultSlopeStabilitySliceXiForces = value;
                    GraphicOptions.DrawSlopeStabilitySliceXiForces = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_XI_FORCES);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_XI_FORCES + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// This setter changes no GraphicOptions entry. Storing the flag and sending
        /// SHOW_RESULT_SLOPE_STABILITY_GEO_ELEMENT_RESULTS are its only effects.
        /// </summary>
        public bool ShowResultSlopeStabilityGeoElementResults
        {
            get
            {
                return _showResultSlopeStabilityGeoElementResults;
            }
            set
            {
                if (_showResultSlopeStabilityGeoElementResults != value)
                {
                    _showResultSlopeStabilityGeoElementResults = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_GEO_ELEMENT_RESULTS);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_GEO_ELEMENT_RESULTS + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSlopeStabilitySliceSmForces and announces
        /// SHOW_RESULT_SLOPE_STABILITY_SLICE_SM_FORCES.
        /// </summary>
        public bool ShowResultSlopeStabilitySliceSmForces
        {
            get
            {
                return _showResultSlopeStabilitySliceSmForces;
            }
            set
            {
                if (_showResultSlopeStabilitySliceSmForces != value)
                {
                    _showResultSlopeStabilitySliceSmForces = value;
                    GraphicOptions.DrawSlopeStabilitySliceSmForces = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_SM_FORCES);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_SM_FORCES + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSlopeStabilitySliceNpForces and announces
        /// SHOW_RESULT_SLOPE_STABILITY_SLICE_NP_FORCES.
        /// </summary>
        public bool ShowResultSlopeStabilitySliceNpForces
        {
            get
            {
                return _showResultSlopeStabilitySliceNpForces;
            }
            set
            {
                if (_showResultSlopeStabilitySliceNpForces != value)
                {
                    _showResultSlopeStabilitySliceNpForces = value;
                    GraphicOptions.DrawSlopeStabilitySliceNpForces = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_NP_FORCES);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_NP_FORCES + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }

        /// <summary>
        /// Writes GraphicOptions.DrawSettlementKJHH and announces SHOW_RESULT_SETTLEMENT_KJHH. As
        /// with the other guarded switches, assigning the current value does nothing.
        /// </summary>
        public bool ShowResultSettlementKJHH
        {
            get
            {
                return _showResultSettlementKJHH;
            }
            set
            {
                if (_showResultSettlementKJHH != value)
                {
                    _showResultSettlementKJHH = value;
                    GraphicOptions.DrawSettlementKJHH = value;

                    UserRequestTO userRequestTO = new UserRequestTO(UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_KJHH);
                    logger?.Debug("EVENT SND - UserRequestTO (" + UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_KJHH + ") - " + EventType.MODIFY);
                    WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }
    }
}
