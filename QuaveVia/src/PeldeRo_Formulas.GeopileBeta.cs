/*
 * Pairs a Geopile with its active and passive beta data for one stage and design assumption,
 * sampled on the vertical at the pile's X.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using seep;
using System.Collections.Generic;
using System.Xml.Serialization;
using Clipper2Lib;
using System.Reflection.Emit;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        public partial class GeopileBeta
        {
            /// <summary>
            /// Runs the one-argument constructor first, then fills Bdata from the Geopile property,
            /// which must be set by then. The data is taken at its X between its bottom and top
            /// elevations, with stage.Parent as the stage's owner.
            /// </summary>
            public GeopileBeta(Geopile member, Project project,
                          DesignAssumption da, Stage stage, Output seepageResult, List<PointXZ> isocurve0) : this(member)
            {
                Bdata = Geopile_utils.GetActiveAndPassiveBetaForGivenX(project, stage.Parent, da, stage, seepageResult, isocurve0, Geopile.X, Geopile.BottomElevation, Geopile.TopElevation);
            }
            public Geopile Geopile { get; set; }

            public GeopileDataOnVertical Bdata { get; set; }
        }

    }
}
