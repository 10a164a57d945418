/*
 * Renders two lines joined by Constants.NewLine: a line starting with "**", then an indented
 * SUBINCREMENTS line ending with the integer Value.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class StepSubincElement(int value) : IBaseStageElement
{
    public int Value { get; set; } = value;

    public string Render()
    {
        return "** SUBINCREMENT LOGIC - active since June 2019" + Constants.NewLine +
               "   SUBINCREMENTS" + Constants.ParameterSeparator + Value;
    }

    public override string ToString()
    {
        return Render();
    }
}
