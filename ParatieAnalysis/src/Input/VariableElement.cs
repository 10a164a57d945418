/*
 * Renders a VARIABLE line with an element name followed by up to eight optional numbers, written
 * in parameter order.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class VariableElement(
    string elementName,
    double? param1 = null, double? param2 = null, double? param3 = null, double? param4 = null,
    double? param5 = null, double? param6 = null, double? param7 = null,
    double? param8 = null) : IBaseStageElement
{
    public string ElementName { get; set; } = elementName;
    public double? Parameter1 { get; set; } = param1;
    public double? Parameter2 { get; set; } = param2;
    public double? Parameter3 { get; set; } = param3;
    public double? Parameter4 { get; set; } = param4;
    public double? Parameter5 { get; set; } = param5;
    public double? Parameter6 { get; set; } = param6;
    public double? Parameter7 { get; set; } = param7;
    public double? Parameter8 { get; set; } = param8;

    public string Render()
    {
        var o = "VARIABLE";
        o += Constants.ParameterSeparator;
        o += ElementName;
        // Parameters are written only as an unbroken run starting from Parameter1, because each
        // check sits inside the previous one, so the first null ends the line. With Parameter1 =
        // 1, Parameter2 = null and Parameter3 = 5, only VARIABLE, the name and 1 are written. With
        // Parameter1 null, no number is written at all.
        if (Parameter1 != null)
        {
            // The cast to double runs only after the null check above, so it never receives null.
            o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter1);
            if (Parameter2 != null)
            {
                o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter2);
                if (Parameter3 != null)
                {
                    o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter3);
                    if (Parameter4 != null)
                    {
                        o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter4);
                        if (Parameter5 != null)
                        {
                            o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter5);
                            if (Parameter6 != null)
                            {
                                o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter6);
                            // Despite its indentation, this check is nested inside the Parameter6
                            // branch, so Parameter7 is written only when Parameters 1 to 6 are all
                            // set.
                            if (Parameter7 != null)
                                {
                                    o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter7);

                            // This check is likewise nested inside the Parameter7 branch, so
                            // Parameter8 appears only when all seven earlier values are present.
                            if (Parameter8 != null)
                                    {
                                        o += Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber((double)Parameter8);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return o;
    }

    public override string ToString()
    {
        return Render();
    }
}
