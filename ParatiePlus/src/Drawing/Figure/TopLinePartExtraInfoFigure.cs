/*
 * Extra-info figure for a top-line part; it adds only an empty Recalculate to the base figure.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
  public class TopLinePartExtraInfoFigure : BaseFigure
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(TopLinePartExtraInfoFigure));

    public TopLinePartExtraInfoFigure() { }

    public override void Recalculate()
    {
    }
  }
}
