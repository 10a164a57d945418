/*
 * Shows one top line in two forms and lets the user reshape it by dragging handles. A view figure
 * draws the model TopLinePart, while an edit figure and draggable handles all work on a
 * TopLinePartTO built from it: one handle per point and one per segment midpoint. Recalculate
 * shows either the view canvases or the edit canvas, depending on whether the view figure is
 * selected. A drag runs StartDragInit, then DragOver repeatedly, then Drop, then
 * DragAndDropFinished; the shared Edit* fields and source objects carry state between those calls.
 * DragOver moves TO points live but undoes any step that ModelAnalyzer.CheckLoadOnTopLinePart
 * flags, and Drop then either restores the start position with a warning or merges coincident
 * points and registers a ModifyTopLinePartTOAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Drawing.DrawingObject
{
	/// <summary>
	/// Represents a drawing object.
	/// </summary>
	public class TopLinePartDO
	{
		private static readonly ILog logger = LogManager.GetLogger( typeof( TopLinePartDO ) );

		private GeometryInfo GeometryInfo;

		/// <summary>
		/// Parent of the external view canvas, handed to every DragAndDrop.Init as its surrounding
		/// canvas; it is null when that parent is not a Canvas.
		/// </summary>
		private Canvas ExternalParentCanvas;

		private TopLinePart TopLinePart;
		
		/// <summary>
		/// Transfer object built from TopLinePart; the edit figure, every handle and every drag
		/// callback read and write its PointTOs, while the view figure draws the model object.
		/// </summary>
		private TopLinePartTO TopLinePartTO;

		private TopLinePartFigure ViewTopLinePartFigure;
		private TopLinePartFigure EditTopLinePartFigure;
		
		private TopLinePartExtraInfoFigure ExtraInfoTopLinePartFigure;
		
		/// <summary>
		/// Private layers owned by this instance: the constructor adds them to the external
		/// canvases, and Recalculate toggles their visibility.
		/// </summary>
		private Canvas ViewCanvas;
		private Canvas SensitiveCanvas;

		private Canvas EditCanvas;
		
		private Canvas OverlayedInfoCanvas;
		private Canvas ExtraInfoCanvas;

		/// <summary>
		/// One point handle per entry of PointTOs, in the same index order as they were created.
		/// </summary>
		private List<TopLinePartPointHandle> PointHandleList;
		/// <summary>
		/// Segment handle i sits at the midpoint of points i and i+1, so n points give n-1 segment
		/// handles.
		/// </summary>
		private List<TopLinePartSegmentHandle> SegmentHandleList;
		
		/// <summary>
		/// Set by the matching StartDragInit and read by the later callbacks of the same drag.
		/// </summary>
		private TopLinePartPointSourceObject TopLinePartPointSourceObject;
		private TopLinePartSegmentSourceObject TopLinePartSegmentSourceObject;
		
		/// <summary>
		/// Horizontal clamp range for a point drag; for the first and last points both equal the
		/// point's own X, so those points cannot move sideways.
		/// </summary>
		private double EditMinX;
		private double EditMaxX;
		private double EditNewX;
		
		private double EditNewZ;
		/// <summary>
		/// Vertical clamp range, taken from the design section that owns the top line part.
		/// </summary>
		private double EditMinZ;
		private double EditMaxZ;
		
		private double EditStartMouseZ;
		/// <summary>
		/// Start Z of the dragged point, or of the dragged segment's handle centre; DragOver
		/// offsets from it and a rejected Drop restores it.
		/// </summary>
		private double EditStartPointZ;
		/// <summary>
		/// Start Z of the two end points of a dragged segment.
		/// </summary>
		private double EditStartPointZ0;
		private double EditStartPointZ1;
		
		private double EditStartPointX;

		/// <summary>
		/// Result of the last CheckLoadOnTopLinePart in DragOver; Drop reads it to choose between
		/// rejecting and committing the move.
		/// </summary>
		private bool LoadOnTopLineMessaggePoint = false;
		private bool LoadOnTopLineMessaggeSegment = false;

		public List<PointXZ> PointTOVecchios { get; set; }
		/// <summary>
		/// Assigned the TO's own PointTOs list in DragOver, so it is the live list rather than a
		/// snapshot.
		/// </summary>
		public List<PointXZ> PointTONuovos { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TopLinePartDO"/> class.
		/// </summary>
		/// <param name="geometryInfo">The geometry info.</param>
		/// <param name="externalViewCanvas">The external view canvas.</param>
		/// <param name="externalSensitiveCanvas">The external sensitive canvas.</param>
		/// <param name="externalEditCanvas">The external edit canvas.</param>
		/// <param name="externalOverlayedInfoCanvas">The external overlayed info canvas.</param>
		/// <param name="externalExtraInfoCanvas">The external extra info canvas.</param>
		/// <param name="topLinePart">The top line part.</param>
		public TopLinePartDO( GeometryInfo geometryInfo,
		                      Canvas externalViewCanvas ,
		                      Canvas externalSensitiveCanvas ,
		                      Canvas externalEditCanvas ,
		                      Canvas externalOverlayedInfoCanvas ,
		                      Canvas externalExtraInfoCanvas ,
		                      TopLinePart topLinePart )
		{
			this.GeometryInfo = geometryInfo;
			// Uses an as cast, so the field is null when the parent is not a Canvas.
			this.ExternalParentCanvas = externalViewCanvas.Parent as Canvas;

			this.TopLinePart = topLinePart;
			
			this.ViewCanvas = new Canvas();
			this.SensitiveCanvas = new Canvas();

			this.EditCanvas = new Canvas();
			
			this.OverlayedInfoCanvas = new Canvas();
			this.ExtraInfoCanvas = new Canvas();

			// The TO must exist before the edit figure and the handles, because both are built on
			// it.
			this.TopLinePartTO = TopLinePartTO.CreateTO( this.TopLinePart );

			// The view figure draws the model object on ViewCanvas with SensitiveCanvas as its
			// second layer; the edit figure draws the TO and uses EditCanvas for both layers.
			this.ViewTopLinePartFigure = new TopLinePartFigure( this.GeometryInfo ,
			                                                    this.ViewCanvas ,
			                                                    this.SensitiveCanvas ,
			                                                    this ,
			                                                    this.TopLinePart ,
			                                                    this.ExtraInfoTopLinePartFigure );
			
			this.EditTopLinePartFigure = new TopLinePartFigure( this.GeometryInfo ,
			                                                    this.EditCanvas ,
			                                                    this.EditCanvas ,
			                                                    this ,
			                                                    this.TopLinePartTO ,
			                                                    this.ExtraInfoTopLinePartFigure );
			
			// Handles go onto EditCanvas, so they appear and disappear with it in Recalculate.
			this.CreateEditHandler( this.GeometryInfo , this.EditCanvas , this.OverlayedInfoCanvas , this.TopLinePartTO );
			
			// Only now are the private canvases attached to the external layers passed in.
			externalViewCanvas.Children.Add( this.ViewCanvas );
			externalSensitiveCanvas.Children.Add( this.SensitiveCanvas );

			externalEditCanvas.Children.Add( this.EditCanvas );
			
			externalOverlayedInfoCanvas.Children.Add( this.OverlayedInfoCanvas );
			externalExtraInfoCanvas.Children.Add( this.ExtraInfoCanvas );

			this.ViewTopLinePartFigure.CheckSelected();
			this.EditTopLinePartFigure.CheckSelected();
		}

		/// <summary>
		/// Builds a point handle and drag binding for each TO point, and a segment handle and
		/// binding between each pair of neighbours; both lists start empty, so a null TO or null
		/// PointTOs yields no handles.
		/// </summary>
		private void CreateEditHandler( GeometryInfo geometryInfo , Canvas canvas , Canvas overlayedInfoCanvas , TopLinePartTO topLinePartTO )
		{
			this.PointHandleList = new List<TopLinePartPointHandle>();
			this.SegmentHandleList = new List<TopLinePartSegmentHandle>();
			
			if ( null != topLinePartTO && null != topLinePartTO.PointTOs ) {
				
				for ( int i = 0 ; i < topLinePartTO.PointTOs.Count ; i++ ) {
					
					// The first and last points get false, and with it the SizeNS cursor; interior
					// points get SizeAll. With 4 points, indices 0 and 3 are SizeNS and 1 and 2
					// are SizeAll.
					bool hasVerticalMovement = ( ( 0 == i ) || ( ( topLinePartTO.PointTOs.Count - 1 ) == i ) ) ? false : true ;
					Cursor cursor = hasVerticalMovement ? Cursors.SizeAll : Cursors.SizeNS ;

					TopLinePartPointHandle pointHandle = new TopLinePartPointHandle( topLinePartTO ,
																					 geometryInfo ,
					                                                                 canvas ,
					                                                                 overlayedInfoCanvas ,
					                                                                 hasVerticalMovement ,
					                                                                 topLinePartTO.PointTOs[i] );
					
					this.PointHandleList.Add( pointHandle );
					
					DragAndDrop pointDragAndDrop = new DragAndDrop();
					// The source object records the TO and the point index, so the drag callbacks
					// can find the point to move.
					pointDragAndDrop.Init( new TopLinePartPointSourceObject( topLinePartTO ,
																			 i ,
					                                                         pointHandle ) ,
					                       pointHandle.Shape ,
					                       this.ExternalParentCanvas ,
					                       this.PointHandle_StartDragInit ,
					                       this.PointHandle_DragOver ,
					                       this.PointHandle_Drop ,
					                       this.PointHandle_DragAndDropFinished ,
					                       cursor );

					// The last point has no following neighbour, so no segment handle starts
					// there.
					if ( i != ( topLinePartTO.PointTOs.Count - 1 ) ) {

						// Midpoint of points i and i+1; for (0, 5) and (4, 3) the handle sits at
						// (2, 4). A point without an X or Z value makes .Value throw
						// InvalidOperationException.
						double newSegmentX = ( topLinePartTO.PointTOs[i].X.Value.Value + topLinePartTO.PointTOs[i + 1].X.Value.Value ) / 2.0 ;
						double newSegmentZ = ( topLinePartTO.PointTOs[i].Z.Value.Value + topLinePartTO.PointTOs[i + 1].Z.Value.Value ) / 2.0 ;

						TopLinePartSegmentHandle segmentHandle = new TopLinePartSegmentHandle( geometryInfo ,
																							   canvas ,
																							   overlayedInfoCanvas ,
																							   new PointXZ( newSegmentX ,
																											newSegmentZ ) ,
																							   10 ,
																							   8 );
						
						this.SegmentHandleList.Add( segmentHandle );
						
						DragAndDrop segmentDragAndDrop = new DragAndDrop();
						// Both end indices are stored so a segment drag can move its two points
						// together; the cursor allows vertical movement only.
						segmentDragAndDrop.Init( new TopLinePartSegmentSourceObject( topLinePartTO ,
																					 i ,
						                                                             i + 1 ,
						                                                             segmentHandle ) ,
						                         segmentHandle.Shape ,
						                         this.ExternalParentCanvas ,
						                         this.SegmentHandle_StartDragInit ,
						                         this.SegmentHandle_DragOver ,
						                         this.SegmentHandle_Drop ,
						                         this.SegmentHandle_DragAndDropFinished ,
						                         Cursors.SizeNS );
					}
				}
			}
		}
		
		/// <summary>
		/// Updates this instance.
		/// </summary>
		public void Recalculate()
		{
			// Unselected shows only the view layers and recomputes only the view figure; selected
			// shows only the edit layer and recomputes the edit figure and every handle drawn on
			// it.
			if ( this.ViewTopLinePartFigure.Selected == false ) {
				
				this.ViewCanvas.Visibility = Visibility.Visible ;
				this.SensitiveCanvas.Visibility = Visibility.Visible ;

				this.EditCanvas.Visibility = Visibility.Collapsed ;

				if ( null != this.ViewTopLinePartFigure ) {
					this.ViewTopLinePartFigure.Recalculate();
				}
			}
			else {
				
				this.ViewCanvas.Visibility = Visibility.Collapsed ;
				this.SensitiveCanvas.Visibility = Visibility.Collapsed ;

				this.EditCanvas.Visibility = Visibility.Visible ;

				if ( null != this.EditTopLinePartFigure ) {
					this.EditTopLinePartFigure.Recalculate();
				}

				if ( null != this.PointHandleList ) {
					foreach ( TopLinePartPointHandle pointHandle in this.PointHandleList ) {
						pointHandle.Recalculate();
					}
				}

				if ( null != this.SegmentHandleList ) {
					foreach ( TopLinePartSegmentHandle segmentHandle in this.SegmentHandleList ) {
						segmentHandle.Recalculate();
					}
				}
			}
		}

		/// <summary>
		/// Removes this instance's canvases and destroys its figures and point handles.
		/// </summary>
		/// <param name="sensitiveCanvas">The sensitive canvas.</param>
		/// <param name="editCanvas">The edit canvas.</param>
		/// <param name="extraInfoCanvas">The extra info canvas.</param>
		public void Destroy( Canvas sensitiveCanvas , Canvas editCanvas , Canvas extraInfoCanvas )
		{
			// Each removal depends on the matching figure being non-null; the canvases passed in
			// should be the ones this instance was attached to in the constructor.
			if ( null != this.ViewTopLinePartFigure ) {
				
				sensitiveCanvas.Children.Remove( this.SensitiveCanvas );
				extraInfoCanvas.Children.Remove( this.ExtraInfoCanvas );

				this.ViewTopLinePartFigure.Destroy();
			}

			if ( null != this.EditTopLinePartFigure ) {
				
				editCanvas.Children.Remove( this.EditCanvas );
				extraInfoCanvas.Children.Remove( this.ExtraInfoCanvas );

				this.EditTopLinePartFigure.Destroy();
			}

			if ( null != this.PointHandleList ) {
				foreach ( TopLinePartPointHandle pointHandle in this.PointHandleList ) {
					pointHandle.Destroy();
				}
			}
		}
		#region Edit Handles
		#region Point Handle
		/// <summary>
		/// Records the dragged point, its allowed X and Z ranges and its start position for the
		/// DragOver and Drop calls that follow.
		/// </summary>
		public bool PointHandle_StartDragInit( object dragSourceObject , MouseEventArgs e )
		{
			this.TopLinePartPointSourceObject = dragSourceObject as TopLinePartPointSourceObject;
			
			// For endpoints the X range collapses to the point's own X. An interior point is
			// limited by its neighbours: with neighbour X values 2 and 6, it can move within [2,
			// 6].
			if ( ( 0 == this.TopLinePartPointSourceObject.PointIndex ) ||
				 ( ( this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs.Count - 1 ) == this.TopLinePartPointSourceObject.PointIndex ) ) {
				
				this.EditMinX = this.EditMaxX = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value.Value;
			}
			else {
				this.EditMinX = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex - 1].X.Value.Value;
				this.EditMaxX = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex + 1].X.Value.Value;
			}
			
			DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByTopLinePartId( this.TopLinePartPointSourceObject.TopLinePartTO.Id ) ;

			this.EditMinZ = ds.ZMin.Value.Value;
			this.EditMaxZ = ds.ZMax.Value.Value;

			// Saved so a rejected Drop can put the point back where the drag began.
			this.EditStartPointX = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value.Value;
			this.EditStartPointZ = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].Z.Value.Value;

			this.TopLinePartPointSourceObject.Handle.SetDragBrush();
			
			return true;
		}

		/// <summary>
		/// Moves the dragged point to the clamped, optionally snapped cursor position, then keeps
		/// or undoes the step depending on the load check.
		/// </summary>
		public bool PointHandle_DragOver( object sender, DragEventArgs e )
		{
			// The position is taken relative to EditCanvas and then converted by GeometryInfo into
			// model X and Z.
			double wX = e.GetPosition( this.EditCanvas ).X;
			double wY = e.GetPosition( this.EditCanvas ).Y;

			// Because the origin is in left down instead in left top
			double newX = GeometryInfo.XStoXP( wX );
			double newZ = GeometryInfo.YStoZP( wY );

			// If the Control key is pressed, disable the snap
			if ( Keyboard.Modifiers != ModifierKeys.Control ) {
				newX = GeometryInfo.SnapX( newX );
				newZ = GeometryInfo.SnapZ( newZ );
			}

			if ( newX < this.EditMinX ) {
				newX = EditMinX ;
			}
			else if ( newX > this.EditMaxX ) {
				newX = EditMaxX ;
			}

			// Clamp to the design section's Z range; with EditMinZ -10 and EditMaxZ 0, a cursor at
			// Z 1.5 gives 0.
			if ( newZ > this.EditMaxZ ) {
				newZ = this.EditMaxZ;
			}
			else if ( newZ < this.EditMinZ ) {
				newZ = this.EditMinZ;
			}

			this.EditNewX = newX;
			this.EditNewZ = newZ;

			// Keeps the values from the previous step so this step can be undone if the check
			// fails.
			double? X0 = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value;
			double? Z0 = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].Z.Value;

			// Written into the TO before the check, so the analyzer sees the moved geometry.
			this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value = newX;
			this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].Z.Value = newZ;

			this.PointTONuovos = this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs;
			List<SurfaceSurcharge> surfaceSurchargeList = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage( ServiceLocator.ApplicationService.CurrentStage );

			// The flag survives into Drop, so the outcome of the last DragOver decides whether the
			// drop is accepted.
			this.LoadOnTopLineMessaggePoint = ModelAnalyzer.CheckLoadOnTopLinePart( this.PointTONuovos , surfaceSurchargeList );

			//if node not on load then can change position
			if ( this.LoadOnTopLineMessaggePoint ) {
				// Reverting to the previous step, not the start, leaves the point at its last
				// accepted position while the drag continues.
				this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value = X0;
				this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].Z.Value = Z0;
			}
			else {
				this.TopLinePartPointSourceObject.Handle.CenterP.X.Value = newX;
				this.TopLinePartPointSourceObject.Handle.CenterP.Z.Value = newZ;

				// Only segments PointIndex-1 and PointIndex touch the moved point; for PointIndex
				// 2 these are segments 1 and 2. For point 0, index -1 never matches.
				for ( int i = 0; i < this.SegmentHandleList.Count; i++ ) {
					if ( i == this.TopLinePartPointSourceObject.PointIndex || i == this.TopLinePartPointSourceObject.PointIndex - 1 ) {
						this.SegmentHandleList[i].CenterP.X.Value = ( this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i].X.Value.Value + this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i + 1].X.Value.Value ) / 2.0;
						this.SegmentHandleList[i].CenterP.Z.Value = ( this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i].Z.Value.Value + this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i + 1].Z.Value.Value ) / 2.0;
					}
				}
			}
			this.Recalculate();
			return true ;
		}
		
		public bool PointHandle_Drop( object sender , DragEventArgs e )
		{
			// A drop after a flagged step warns the user and restores the saved start X and Z,
			// then moves the adjacent segment handles back to the restored midpoints.
			if ( this.LoadOnTopLineMessaggePoint ) {
				MessageBox.Show( ParatiePlusLocalization.SurchargesPropertyRes.WhenLoweredSurfaceMessagge ,
				                 ParatiePlusLocalization.SurchargesPropertyRes.Warning ,
				                 MessageBoxButton.OK ,
				                 MessageBoxImage.Warning );

				this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].X.Value = this.EditStartPointX;
				this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[this.TopLinePartPointSourceObject.PointIndex].Z.Value = this.EditStartPointZ;
				
				for ( int i = 0 ; i < this.SegmentHandleList.Count ; i++ ) {
					if ( i == this.TopLinePartPointSourceObject.PointIndex || i == ( this.TopLinePartPointSourceObject.PointIndex - 1 ) ) {
						this.SegmentHandleList[i].CenterP.X.Value = ( this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i].X.Value.Value + this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i + 1].X.Value.Value ) / 2.0 ;
						this.SegmentHandleList[i].CenterP.Z.Value = ( this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i].Z.Value.Value + this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs[i + 1].Z.Value.Value ) / 2.0 ;
					}
				}

			}
			else {
				// On acceptance, coincident points are removed from the TO before it is
				// registered, so the action receives the merged list.
				List<PointXZ> pointList = GetCoincidentPoints(this.TopLinePartPointSourceObject.TopLinePartTO);

				if ( 0 < pointList.Count ) {
					MessageBox.Show( ParatiePlusLocalization.TopLinePartFigureRes.Message_PointMerge );

					foreach ( PointXZ p in pointList ) {
						// List.Remove removes one matching entry for each item listed.
						this.TopLinePartPointSourceObject.TopLinePartTO.PointTOs.Remove( p );
					}
				}

				// The edited TO is committed through the command manager.
				ParatiePlus.Command.CommandManager.RegisterActionRequest( new ModifyTopLinePartTOAction(this.TopLinePartPointSourceObject.TopLinePartTO , null ) );
			}
			return true ;
		}
		
		/// <summary>
		/// Runs after Drop and restores the handle's normal brush, then redraws.
		/// </summary>
		public bool PointHandle_DragAndDropFinished()
		{
			this.TopLinePartPointSourceObject.Handle.SetNormalBrush();
			this.Recalculate();
			
			return true ;
		}
		#endregion
		#region Segment Handle
		/// <summary>
		/// Records the dragged segment, the start Z of its handle centre and of both end points,
		/// and the design section's Z limits.
		/// </summary>
		public bool SegmentHandle_StartDragInit( object dragSourceObject , MouseEventArgs e )
		{
			this.TopLinePartSegmentSourceObject = dragSourceObject as TopLinePartSegmentSourceObject;

			this.EditStartMouseZ = GeometryInfo.YStoZP( e.GetPosition( EditCanvas ).Y );
			// DragOver offsets from this handle centre Z, not from the mouse start, so the segment
			// follows the cursor's absolute Z.
			this.EditStartPointZ = this.TopLinePartSegmentSourceObject.Handle.CenterP.Z.Value.Value;

			this.EditStartPointZ0 = this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex0].Z.Value.Value;
			this.EditStartPointZ1 = this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex1].Z.Value.Value;

			DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByTopLinePartId(this.TopLinePartSegmentSourceObject.TopLinePartTO.Id);

			this.EditMinZ = ds.ZMin.Value.Value;
			this.EditMaxZ = ds.ZMax.Value.Value;

			this.TopLinePartSegmentSourceObject.Handle.SetDragBrush();

			return true;
		}

		/// <summary>
		/// Moves both end points of the segment by the same vertical offset, keeping its slope, and
		/// clamps the offset so neither end leaves the design section's Z range.
		/// </summary>
		public bool SegmentHandle_DragOver( object sender , DragEventArgs e )
		{
			double wY = e.GetPosition( this.EditCanvas ).Y;

			// Because the origin is in left down instead in left top
			double newZ = GeometryInfo.YStoZP( wY );

			// If the Control key is pressed, disable the snap
			if ( Keyboard.Modifiers != ModifierKeys.Control ) {
				newZ = GeometryInfo.SnapZ( newZ );
			}

			this.EditNewZ = newZ ;

			// Example: ends at 2 and 4, centre at 3, cursor Z 5; the offset is 2, so the ends
			// become 4 and 6.
			double? new0 = this.EditStartPointZ0 + ( this.EditNewZ - this.EditStartPointZ );
			double? new1 = this.EditStartPointZ1 + ( this.EditNewZ - this.EditStartPointZ );

			// Only the first matching branch corrects EditNewZ, so that the offending end lands
			// exactly on the limit. With max 5, ends 2 and 4, centre 3 and cursor 6: new1 is 7, so
			// EditNewZ becomes 5+3-4=4 and the ends become 3 and 5.
			if ( new0 > this.EditMaxZ ) {
				this.EditNewZ = this.EditMaxZ + this.EditStartPointZ - this.EditStartPointZ0;
			}
			else if ( new1 > this.EditMaxZ ) {
				this.EditNewZ = this.EditMaxZ + this.EditStartPointZ - this.EditStartPointZ1;
			}
			else if ( this.EditNewZ > this.EditMaxZ ) {
				this.EditNewZ = this.EditMaxZ ;
			}
			else if ( new0 < this.EditMinZ ) {
				this.EditNewZ = this.EditMinZ + this.EditStartPointZ - this.EditStartPointZ0;
			}
			else if ( new1 < this.EditMinZ ) {
				this.EditNewZ = this.EditMinZ + this.EditStartPointZ - this.EditStartPointZ1;
			}
			else if ( this.EditNewZ < this.EditMinZ ) {
				this.EditNewZ = this.EditMinZ ;
			}
			
			// Previous-step values, restored if the moved geometry fails the load check.
			double? Z0 = this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex0].Z.Value;
			double? Z1 = this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex1].Z.Value;
			
			// Tentative write so that CheckLoadOnTopLinePart evaluates the shifted segment.
			this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex0].Z.Value = this.EditStartPointZ0 + ( this.EditNewZ - this.EditStartPointZ );
			this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex1].Z.Value = this.EditStartPointZ1 + ( this.EditNewZ - this.EditStartPointZ );
		
			this.PointTONuovos = this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs;
			List<SurfaceSurcharge> surfaceSurchargeList = ServiceLocator.SurfaceSurchargeService.GetAllActiveSurfaceSurchargesByStage( ServiceLocator.ApplicationService.CurrentStage );

			this.LoadOnTopLineMessaggeSegment = ModelAnalyzer.CheckLoadOnTopLinePart( this.PointTONuovos , surfaceSurchargeList );

			//if node not on load then can change position
			if ( this.LoadOnTopLineMessaggeSegment ) {
				this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex0].Z.Value = Z0;
				this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex1].Z.Value = Z1;
			}
			else {
				// The dragged handle takes the corrected Z directly.
				this.TopLinePartSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
				
				for ( int i = 0 ; i < this.SegmentHandleList.Count ; i++ ) {
					// Segments PointIndex0-1 and PointIndex0+1 share an end with the dragged
					// segment; for segment 2 (points 2 and 3), segments 1 and 3 are re-centred.
					if ( i == ( this.TopLinePartSegmentSourceObject.PointIndex0 - 1 ) || i == ( this.TopLinePartSegmentSourceObject.PointIndex0 + 1 ) ) {
						this.SegmentHandleList[i].CenterP.Z.Value = ( this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[i].Z.Value.Value + this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[i + 1].Z.Value.Value ) / 2.0 ;
					}
				}
			}
			this.Recalculate();

			return true ;
		}

		public bool SegmentHandle_Drop( object sender , DragEventArgs e )
		{
			// Rejection restores the handle centre and both end points to their drag-start Z, then
			// re-centres the neighbouring segment handles.
			if ( this.LoadOnTopLineMessaggeSegment ) {
				MessageBox.Show( ParatiePlusLocalization.SurchargesPropertyRes.WhenLoweredSurfaceMessagge ,
				                 ParatiePlusLocalization.SurchargesPropertyRes.Warning ,
				                 MessageBoxButton.OK ,
				                 MessageBoxImage.Warning );

				this.TopLinePartSegmentSourceObject.Handle.CenterP.Z.Value = this.EditStartPointZ;
				this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex0].Z.Value = this.EditStartPointZ0;
				this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[this.TopLinePartSegmentSourceObject.PointIndex1].Z.Value = this.EditStartPointZ1;

				for ( int i = 0 ; i < this.SegmentHandleList.Count ; i++ ) {
					if ( i == ( this.TopLinePartSegmentSourceObject.PointIndex0 - 1 ) || i == ( this.TopLinePartSegmentSourceObject.PointIndex0 + 1 ) ) {
						this.SegmentHandleList[i].CenterP.Z.Value = ( this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[i].Z.Value.Value + this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs[i + 1].Z.Value.Value ) / 2.0 ;
					}
				}

			}
			else {
				// As with point drops, coincident points are removed before the modify action is
				// registered.
				List<PointXZ> pointList = GetCoincidentPoints(this.TopLinePartSegmentSourceObject.TopLinePartTO);

				if ( 0 < pointList.Count ) {
					MessageBox.Show( ParatiePlusLocalization.TopLinePartFigureRes.Message_PointMerge );

					foreach ( PointXZ p in pointList ) {
						this.TopLinePartSegmentSourceObject.TopLinePartTO.PointTOs.Remove( p );
					}
				}

				ParatiePlus.Command.CommandManager.RegisterActionRequest( new ModifyTopLinePartTOAction(this.TopLinePartSegmentSourceObject.TopLinePartTO , null ) );
			}
			return true ;
		}

		/// <summary>
		/// Restores the segment handle's normal brush and redraws after Drop.
		/// </summary>
		public bool SegmentHandle_DragAndDropFinished()
		{
			this.TopLinePartSegmentSourceObject.Handle.SetNormalBrush();
			this.Recalculate();
			
			return true ;
		}
		#endregion

		#region Common Functions
		/// <summary>
		/// Compares every pair i&lt;j by AreNumberSimilar on both X and Z, and lists point i of
		/// each match, so the later duplicate stays. A point that matches several later points is
		/// listed once per match: with points 0, 1 and 2 all coincident, the result is [p0, p0,
		/// p1].
		/// </summary>
		private List<PointXZ> GetCoincidentPoints( TopLinePartTO topLinePart )
		{
			List<PointXZ> pointToDelete = new List<PointXZ>() ;
			
			for ( int i = 0 ; i < topLinePart.PointTOs.Count ; i++ ) {
				for ( int j = i + 1 ; j < topLinePart.PointTOs.Count ; j++ ) {
					if ( FormulasLibrary.FormulasLibrary.AreNumberSimilar( topLinePart.PointTOs[i].X , topLinePart.PointTOs[j].X ) &&
					     FormulasLibrary.FormulasLibrary.AreNumberSimilar( topLinePart.PointTOs[i].Z , topLinePart.PointTOs[j].Z ) ) {

						pointToDelete.Add( topLinePart.PointTOs[i] );
					}
				}
			}
			
			return pointToDelete ;
		}
		#endregion

		#endregion
	}
}
