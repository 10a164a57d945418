/*
 * Stands for an element whose Render and ToString both return an empty string.
 */
using ParatieAnalysis.Utils;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;

namespace ParatieAnalysis.Input;

public class EmptyLineElement : IBaseElement
{
    public string Render()
    {
        return string.Empty;
    }

    public override string ToString()
    {
        return Render();
    }
}
