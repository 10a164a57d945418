/*
 * Builds tiled WPF brushes for drawing soils. Each tile is a 64x64 drawing of an optional solid
 * colour with an optional tiled image on top, repeated across absolute coordinates taken from the
 * geometry info and scaled into the project's unit system. The Soil and SoilLayer overloads reduce
 * to the core overload: by the graphic options, they pick opaque white instead of the soil colour
 * and drop the texture. A separate helper derives a clone name that no existing soil uses.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : ParatiePlusModel.Model.ModelObject.Soil
    {
		public static Brush CreateBrush(Brush GraphicsBrushColor, SoilImageTO SoilImageTO, GeometryInfo geometryInfo = null)
		{
			// Both layers share this 64x64 rectangle, and the group draws children in the order
			// added, so the image lies over the colour.
			var background = new RectangleGeometry(new Rect(0, 0, 64, 64));
			var drawingGroup = new DrawingGroup();
			if (GraphicsBrushColor != null)
			{
				var foregroundBrush = new GeometryDrawing(GraphicsBrushColor, null, background);
				drawingGroup.Children.Add(foregroundBrush);
			}

			if ((SoilImageTO != null) && (SoilImageTO.GraphicsImage != null))
			{
				var imageBrush = new ImageBrush(SoilImageTO.GraphicsImage);
				imageBrush.TileMode = TileMode.Tile;

				var imageDrawing = new GeometryDrawing(imageBrush, null, background);
				drawingGroup.Children.Add(imageDrawing);
			}

			var drawingBrush = new DrawingBrush();
			// Tile size is four times the geometry's scale factors, with the vertical one negated:
			// PUXS 0.5 and PUZS -0.5 give a 2 by 2 tile before unit conversion.
			double w = geometryInfo.PUXS * 4;
            double h = -geometryInfo.PUZS * 4;
            var project = ServiceLocator.MainModelService.GetProject();
            // Factor converting one metre into the project's units; with no project the factor
            // stays 1.0.
            var UomFattoreConvDa = project != null ? UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, project.ProjectUom) : null;

            double fact = 1.0;
            if (UomFattoreConvDa != null)
            {
                fact = (double)UomFattoreConvDa;
            }
			w *= fact;
			h *= fact;
			drawingBrush.Viewport = new Rect(0, 0, w, h);
			// Anchoring the viewport at the geometry origin lines the tiles up with the drawing's
			// origin.
			drawingBrush.Viewport = new Rect(geometryInfo.POXS, geometryInfo.POZS, w, h);
			// Absolute units keep the tile size in drawing coordinates, so the pattern does not
			// stretch with each filled shape's bounds.
			drawingBrush.ViewportUnits = BrushMappingMode.Absolute;
			drawingBrush.TileMode = TileMode.Tile;
			drawingBrush.Stretch = Stretch.Uniform;
			drawingBrush.Drawing = drawingGroup;

			return drawingBrush;
		}
		public static Brush CreateBrush(Soil soil, GraphicOptions graphicOptions, GeometryInfo geometryInfo = null)
        {
            if (soil != null)
            {
                // With soil colour off, an opaque white fill gives the texture a background; with
                // texture off, no image layer is added.
                var soilBrush = CreateBrush(graphicOptions.DrawSoilColor ? new SolidColorBrush(soil.GraphicsColor) : new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF)),
                                            graphicOptions.DrawSoilTexture ? new SoilImageTO(soil.GraphicsImageName) : null
                                            , geometryInfo);
                return soilBrush;
            }
            return null;
		}
        public static Brush CreateBrush(SoilLayer soilLayer, GraphicOptions graphicOptions, GeometryInfo geometryInfo = null)
        {
            if (soilLayer != null)
            {
                // A layer is drawn with its soil's brush; a null layer yields null.
                return CreateBrush(soilLayer.Soil, graphicOptions, geometryInfo);
            }
            return null;
        }

        public static string clonename(List<SoilTO> existing, SoilTO tobecloned, string addition = null, bool for_first_occurence = true)
        {
            string add = "_cloned";
            if (addition != null) add = addition;
            string tmp = tobecloned.Name;
            // When false, the bare name is checked first and is kept if no existing soil uses it.
            if (for_first_occurence){
                tmp += add;
            }
            bool found = false;
            // Each match appends the suffix again and restarts the scan, so "Clay" with
            // "Clay_cloned" taken yields "Clay_cloned_cloned"; the loop ends because the name
            // grows while the list is finite.
            do
            {
                found = false;
                foreach (var item in existing)
                {
                    if (tmp == item.Name)
                    {
                        tmp += add;
                        found = true;
                        break;
                    }
                }
            }  while (found);
            return tmp;
        }
    }
}
