/*
 * Groups the property lines of one named soil layer and renders them as a block: an LDATA header
 * with the name, top elevation and optional wall name, then one line per property element in list
 * order, then ENDL. Properties starts empty and is filled by callers before Render;
 * GetPropertyByType lets them look up an element already added.
 */
using System;
using System.Collections.Generic;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatieAnalysis.Input
{
    public class SoilProperties : IBaseElement
    {

        public SoilProperties(string soilName, double topElevation, SoilLayer soilLayer, string? wallName = null)
        {
            SoilName = soilName;
            TopElevation = topElevation;
            WallName = wallName;
            Properties = new List<IBaseSoilLayerPropertyElement>();
            SoilLayer = soilLayer;
        }
        public string SoilName { get; set; }

        public SoilLayer SoilLayer { get; set; }
        public double TopElevation { get; set; }
        public string? WallName { get; set; }
        public List<IBaseSoilLayerPropertyElement> Properties { get; set; }
        /// <summary>
        /// Matches on the exact runtime type, so a subclass of the requested type is not found; if
        /// two elements share a type the first in the list is returned, and null means none
        /// matched.
        /// </summary>
        public IBaseSoilLayerPropertyElement? GetPropertyByType(Type type)
        {

            foreach (IBaseSoilLayerPropertyElement property in Properties)
            {
                if (property.GetType() == type)
                {
                    return property;
                }
            }
            return null;
        }   

        public string Render()
        {
            string renderText = "LDATA";
            renderText+= Constants.ParameterSeparator;
            renderText += SoilName;
            renderText += Constants.ParameterSeparator;
            renderText += DoubleNumberRenderer.RenderDoubleNumber(TopElevation);
            // A null wall name leaves the header at three fields, while an empty string still adds
            // a trailing separator.
            if (WallName != null)
            {
                renderText += Constants.ParameterSeparator;
                renderText += WallName;
            }
            renderText += Constants.NewLine;    

            foreach (IBaseSoilLayerPropertyElement propertyElement in Properties)
            {
                renderText += propertyElement.Render();
                renderText += Constants.NewLine;
            }
            // The text ends right after ENDL with no line break, unlike StepBlock, whose output
            // ends in a newline.
            renderText += "ENDL";
            return renderText;
        }
        public override string ToString()
        {
            return Render();
        }
    }
}
