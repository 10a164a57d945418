/*
 * Builds a multi-line text block. It starts with a BTAB header named after Name, then writes one
 * BDATA line per MpList entry with its Z and a single moment value. An ENDB line follows, and then
 * NODE lines on WallName at the Z of every entry after the first.
 */
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Constants = ParatieAnalysis.Utils.Constants;

namespace ParatieAnalysis.Input;

public class BtabElement(string wallName,string name, List<MpData<PhysicalMomentPerUnit>> mpList) : IBaseElement
{
    public string WallName { get; set; } = wallName;
    public string Name { get; set; } = name;
    public List<MpData<PhysicalMomentPerUnit>> MpList { get; set; } = mpList;

    public string Render()
    {
        var o = new System.Text.StringBuilder();
        o.AppendLine("** rev 2026 and later");
        o.AppendLine("BTAB"+ Constants.ParameterSeparator + Name);
        foreach (var x in MpList)
        {
            // Writes the smaller of the positive moment and the negated negative one. For
            // MpPositive 300 and MpNegative -250 that is min(300, 250) = 250.
            o.AppendLine(Constants.IndentationString + "BDATA" + Constants.ParameterSeparator + 
                         DoubleNumberRenderer.RenderDoubleNumber(x.Z) + Constants.ParameterSeparator +
                         DoubleNumberRenderer.RenderDoubleNumber(Math.Min(x.MpPositive,-x.MpNegative)));
        }
        o.AppendLine("ENDB");
        // Starts at index 1, so the first entry gets no NODE line, and three entries give Name_1
        // and Name_2. An empty or one-entry list yields only the comment line, the header and
        // ENDB.
        for (var i = 1; i < MpList.Count; i++)
        {
         o.AppendLine("NODE" + Constants.ParameterSeparator + Name +"_"+i+ Constants.ParameterSeparator + WallName
                      +Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(MpList[i].Z));
       } 
        return o.ToString();
    }

    public override string ToString()
    {
        return Render();
    }
}
