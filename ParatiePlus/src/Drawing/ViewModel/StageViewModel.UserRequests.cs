/*
 * Adjusts the drawing of one stage when the user asks for a change to how it is displayed. The
 * handler first checks that its stage is the application's current stage, then branches on the
 * event type, and then on the request type inside the event. Each request leads to one of four
 * view actions: FitToView, Recalculate, ShowZoom1_1 or a full InitView(false) rebuild, and
 * UOM_CHANGE runs a rebuild followed by a fit. Two options are read while the event is being
 * handled: AlwaysFitToView on the application service and DrawExtraInfo on _graphicOptions. Both
 * must already hold their new values when the event arrives.
 */
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using System.Windows;

namespace ParatiePlus.Drawing.ViewModel
{

	public partial class StageViewModel : MvvmlightCompatViewModel
	{
		/// <summary>
		/// Handles user requests for this stage's drawing. ADD can only fit the view, and MODIFY
		/// redraws, refits or zooms depending on the request type. Every other event type is
		/// ignored. The handler changes only view state, never the stage itself.
		/// </summary>
		private void UserRequestTOEventHandler(object recipient, Event<UserRequestTO> e) {
			// Several stage views may receive the same request. Only the view whose stage is the
			// application's current stage reacts, so hidden stages are not redrawn. Any change
			// here lets every open stage redraw on each option toggle.
			if (_stage.Equals(ServiceLocator.ApplicationService.CurrentStage))
			{
				// The event kind is checked before the request type, so the same request can lead
				// to an action or to nothing, depending on how it was sent. For example,
				// FIT_TO_VIEW sent as ADD fits the view, but sent as MODIFY it matches no branch
				// below and is dropped. REDRAW_VIEW sent as ADD is dropped for the same reason.
				switch (e.Type) {
					case EventType.ADD:
						// Under ADD the only type acted on is FIT_TO_VIEW. Any other request added
						// as new is ignored.
						if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.FIT_TO_VIEW) {
							// Every branch logs before it acts, so if the call that follows
							// throws, the debug log still shows which request was being handled.
							logger.Debug("EVENT RCV - UserRequestTO (FIT_TO_VIEW) - ADD");
							// FitToView runs on the drawing as it stands, with no InitView before
							// it. The UOM_CHANGE branch below is different: it redraws first and
							// fits afterwards.
							FitToView();
						}
						break;
					// Each condition below repeats the is test. Target is already typed as
					// UserRequestTO, so that test fails only when Target is null. A null Target
					// short-circuits the && before UserRequestType is read, so a null request
					// passes through every branch without acting and without throwing.
					case EventType.MODIFY:
						// Grid visibility needs only a recalculation, not a full InitView.
						if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_GRID) {
							// Because this if stands outside the chain, a SHOW_GRID request is
							// still compared with every test of the chain after Recalculate
							// returns. None of those tests match SHOW_GRID, so Recalculate stays
							// the only action for it.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_GRID) - MODIFY");
							Recalculate();
						}
						// A full view rebuild, but without the fit that the unit-of-measure branch
						// adds. The zoom is kept.
						if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_ALWAYS_GRID_RESULT) {
							// SHOW_ALWAYS_GRID_RESULT and SHOW_MAX_MIN_ON_RESULT end in the same
							// InitView(false) call. Moving one of them into or out of the chain
							// therefore changes only how many tests run, not what the view does.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_ALWAYS_GRID_RESULT) - MODIFY");
							InitView(false);
						}
						// This test starts a new if/else-if chain. SHOW_GRID and
						// SHOW_ALWAYS_GRID_RESULT above are separate ifs, and at most one branch
						// of this chain runs per event. A new request type added below the chain
						// head is therefore matched only once.
						if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_MAX_MIN_ON_RESULT) {
							// A match at the head of the chain skips every else-if test that
							// follows. A request near the end, such as REDRAW_VIEW, is compared
							// with each earlier type in turn before it is found, and each
							// comparison repeats the null test on Target.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_MAX_MIN_ON_RESULT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_SNAPPOINT)
						{
							// Snap points are refreshed by recalculation alone, like the grid and
							// point markers.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SNAPPOINT) - MODIFY");
							Recalculate();
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_POINT)
						{
							// SHOW_POINT takes the same Recalculate path as SHOW_SNAPPOINT. Like
							// it, this branch calls neither InitView nor FitToView.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_POINT) - MODIFY");
							Recalculate();
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.ALWAYS_FIT_TO_VIEW)
						{
							// The flag is read when the event is handled, not taken from the
							// request. The option must therefore be stored before this MODIFY
							// event is raised. If the event went out first, switching the option
							// on would skip the fit and switching it off would fit.
							logger.Debug("EVENT RCV - UserRequestTO (ALWAYS_FIT_TO_VIEW) - MODIFY");
							// The fit runs only when the option is on after the toggle. Turning
							// the option off leaves the current zoom and pan unchanged.
							if (ServiceLocator.ApplicationService.AlwaysFitToView)
							{
								FitToView();
							}
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_ZOOM1_1)
						{
							// Sets the zoom directly, with no redraw and no fit.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_ZOOM1_1) - MODIFY");
							// No AlwaysFitToView check follows this call, so the 1:1 zoom is
							// applied even while that option is on. Only a later fit request would
							// replace it.
							ShowZoom1_1();
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_ANALYSIS_STRATIGRAPHY)
						{
							// The display and result toggles from here on all rebuild the view the
							// same way, with InitView(false). Only the log text tells them apart.
							logger.Debug("EVENT RCV - UserRequest (SHOW_ANALYSIS_STRATIGRAPHY) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_ANALYSIS_TOPLINE_KA)
						{
							// SHOW_ANALYSIS_TOPLINE_KA and SHOW_ANALYSIS_TOPLINE_KP are separate
							// request types with identical handling. Each toggle rebuilds the
							// whole view once, whatever the other one's state is.
							logger.Debug("EVENT RCV - UserRequest (SHOW_ANALYSIS_TOPLINE_KA) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_ANALYSIS_TOPLINE_KP)
						{
							logger.Debug("EVENT RCV - UserRequest (SHOW_ANALYSIS_TOPLINE_KP) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.UOM_CHANGE)
						{
							// A change of unit of measure redraws first and then fits, so the fit
							// uses the extents of the redrawn content.
							logger.Debug("EVENT RCV - UserRequestTO (UOM_CHANGE) - MODIFY");
							InitView(false);
							// This is the only MODIFY branch that fits without looking at
							// AlwaysFitToView. With that option off, a unit change still refits
							// the view after the rebuild.
							FitToView();
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.DISABLE_TEXTURES) {
							// DISABLE_TEXTURES and DISABLE_COLORS are matched as two separate
							// requests. Each causes its own full rebuild, so changing both through
							// two events rebuilds the view twice.
							logger.Debug("EVENT RCV - UserRequestTO (DISABLE_TEXTURES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.DISABLE_COLORS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (DISABLE_COLORS) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_SOIL_SUMMARY_TABLE)
						{
							// The soil summary table has no separate update path here. Showing or
							// hiding it goes through the same full rebuild as the diagrams.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SOIL_SUMMARY_TABLE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_ENVELOPE)
						{
							// The SHOW_RESULT_ branches from here on differ only in the enum value
							// they match. Each calls InitView(false) once. A new result type
							// therefore needs one more else-if with the same call, placed anywhere
							// before the chain ends, because no two branches test the same value.
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_ENVELOPE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_DISPLACEMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_DISPLACEMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_BEAM_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_BEAM_MOMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_BEAM_SHEAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_BEAM_SHEAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_BEAM_HOOP_FORCE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_BEAM_HOOP_FORCE) - MODIFY");
							// Only UserRequestType is read from the request. Any other data the
							// request carries plays no part in choosing the branch or the action.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_BEAM_AXIAL)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_BEAM_AXIAL) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLAB_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SLAB_MOMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLAB_SHEAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SLAB_SHEAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_ONE_LEG_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_ONE_LEG_MOMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_ONE_LEG_SHEAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_ONE_LEG_SHEAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_AXIAL_LEFT_LEG)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_AXIAL_LEFT_LEG) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_AXIAL_RIGHT_LEG)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_AXIAL_RIGHT_LEG) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_CWALL_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_CWALL_MOMENT) - MODIFY");
							// No branch checks whether the stage has results before rebuilding.
							// Every result toggle calls InitView(false) whenever the request
							// reaches the current stage.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_JOINT_UNIT_SHEAR_FORCE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_JOINT_UNIT_SHEAR_FORCE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_JOINT_PLASTIC_DEFORMATION)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_JOINT_PLASTIC_DEFORMATION) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_STRUCTURAL_ELEMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_WIRE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_SIGMAV)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_SIGMAV) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_SIGMAH)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_SIGMAH) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_PORE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_PORE) - MODIFY");
							// The soil result toggles all share one path. Their order in the chain
							// has no effect on the outcome, because each is matched by equality
							// against a single enum value. Order only decides how many comparisons
							// run first.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_GRADIENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_GRADIENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_SU_A)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_SU_A) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_SU_P)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_SU_P) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_APPCOHE_A)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_APPCOHE_A) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_APPCOHE_P)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_APPCOHE_P) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_ZTAU)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_ZTAU) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_EVC)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_EVC) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_EUR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_EUR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_KVC)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_KVC) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_KUR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_KUR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_EU)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_EU) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_KU)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_KU) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_PEQ)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_PEQ) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SOIL_USTAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SOIL_USTAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_THRUST_SUMMARY)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_THRUST_SUMMARY) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_TSF_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SAFETY) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_CAVER_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_CAVER_MOMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_TSF_SHEAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_TSF_SHEAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_TSF_CONCRETE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_TSF_CONCRETE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_TSF_REBAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_TSF_REBAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_CRACK_WIDTH)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_CRACK_WIDTH) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_RATIO_MOMENT)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_RATIO_MOMENT) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_RATIO_SHEAR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_RATIO_SHEAR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_STLW_CAPACITY)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_STLW_SHEAR_CAPACITY) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SPAN_BUCKLING_RATIO)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SPAN_BUCKLING_RATIO) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SPAN_LATERAL_BUCKLING_RATIO)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SPAN_LATERAL_BUCKLING_RATIO) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_EXCESS_PRESSURES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SEEPAGE_EXCESS_PRESSURES) - MODIFY");
							// None of the seepage toggles reads AlwaysFitToView. A fit after a
							// request happens only for FIT_TO_VIEW sent as ADD, for
							// ALWAYS_FIT_TO_VIEW with the option on, and for UOM_CHANGE.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_TOTAL_PRESSURES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SEEPAGE_TOTAL_PRESSURES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_CONTOUR_PRESSURES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SEEPAGE_CONTOUR_PRESSURES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_ARROWS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SEEPAGE_ARROWS) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SEEPAGE_MESH)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SEEPAGE_MESH) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_BOUNDARY_CONDITIONS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_BOUNDARY_CONDITIONS) - MODIFY");
							// The branch does not tell showing from hiding. Both directions of the
							// toggle reach the same InitView(false) call, and the rebuild itself
							// decides what appears.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_SLOPE_STABILITY_CONDITIONS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_VSP_CONDITIONS) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_VSP) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_CRITICAL_SURFACE) - MODIFY");
							// The next, previous, selected and all-surfaces requests each rebuild
							// the whole view. The handler keeps no surface index of its own, so
							// stepping between surfaces does nothing here beyond triggering the
							// rebuild.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_NEXT_CRITICAL_SURFACE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_NEXT_CRITICAL_SURFACE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SELECTED_CRITICAL_SURFACE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SELECTED_CRITICAL_SURFACE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_PREVIOUS_CRITICAL_SURFACE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_CRITICAL_SURFACES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_CRITICAL_SURFACES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_FOS_CONTOUR)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_FOS_CONTOUR) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_EI_FORCES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SLICE_EI_FORCES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_XI_FORCES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SLICE_XI_FORCES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_GEO_ELEMENT_RESULTS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SLOPE_STABILITY_GEO_ELEMENT_RESULTS) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_SM_FORCES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SLICE_SM_FORCES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SLICE_NP_FORCES)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_SLICE_NP_FORCES) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_KJHH)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SETTLEMENT_KJHH) - MODIFY");
							// The three settlement requests are matched separately but handled the
							// same way, so choosing any one of them causes exactly one rebuild and
							// no fit.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_PPLUS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SETTLEMENT_KJHH) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SETTLEMENT_BOONEWESTLAND)
						{
							logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_SETTLEMENT_KJHH) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE)
						{
							// Unlike UOM_CHANGE, a language change is not followed by FitToView,
							// so the current zoom and pan are kept after the rebuild.
							logger.Debug("EVENT RCV - UserRequestTO (LANGUAGE_CHANGE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.HIDE_EXTRAINFO)
						{
							logger.Debug("EVENT RCV - UserRequestTO (HIDE_EXTRAINFO) - MODIFY");
							// The canvas visibility follows the current DrawExtraInfo option, not
							// the request itself. The same request type therefore both hides and
							// shows the overlay.
							if (!_graphicOptions.DrawExtraInfo)
							{
								// Collapsed rather than Hidden, so the overlay takes no layout
								// space while off.
								ExtraInfoCanvas.Visibility = Visibility.Collapsed;
								// The visibility is set before the redraw in both branches, so
								// InitView runs against the overlay's final state.
								InitView(false);
							}
							else
							{
								// This branch runs when DrawExtraInfo is true. A request that
								// arrives while the option is unchanged still applies the same
								// visibility again and rebuilds.
								ExtraInfoCanvas.Visibility = Visibility.Visible;
								InitView(false);
							}
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.ABORT_OPERATION)
						{
							// An aborted operation is answered by a redraw.
							logger.Debug("EVENT RCV - UserRequestTO (ABORT_OPERATION) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.UNKNOWN)
						{
							// UNKNOWN is not ignored under MODIFY. It triggers the same rebuild as
							// REDRAW_VIEW, while under ADD it matches nothing and is dropped.
							logger.Debug("EVENT RCV - UserRequestTO (UNKNOWN) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.RESET_DIAGRAMS)
						{
							logger.Debug("EVENT RCV - UserRequestTO (RESET_DIAGRAMS) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.VISIBILITY)
						{
							logger.Debug("EVENT RCV - UserRequestTO (RESET_DIAGRAMS) - MODIFY");
							// A visibility request rebuilds the whole view rather than touching
							// single elements, so its cost does not depend on how many items
							// changed.
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.UPDATE_DIAGRAMS_SCALE)
						{
							// Diagrams are redrawn so that the new scale is applied to every
							// displayed result.
							logger.Debug("EVENT RCV - UserRequestTO (UPDATE_DIAGRAMS_SCALE) - MODIFY");
							InitView(false);
						}
						else if (e.Target is UserRequestTO && e.Target.UserRequestType == UserRequestTypeEnum.REDRAW_VIEW)
						{
							// The generic redraw request, used when no more specific type applies.
							logger.Debug("EVENT RCV - UserRequestTO (REDRAW_VIEW) - MODIFY");
							InitView(false);
						}
						// A MODIFY request whose type matches no branch, FIT_TO_VIEW for one,
						// reaches this break with nothing done and nothing logged.
						break;
					// Event types other than ADD and MODIFY are ignored for user requests.
					default:
						break;
				}
			}
		}
	}
}
