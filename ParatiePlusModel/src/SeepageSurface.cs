/*
 * Describes a seepage surface as one outer contour plus any number of inner contours, each a list
 * of SeepageLine.
 */
using System.Collections.Generic;

namespace ParatiePlusModel.Model;

public class SeepageSurface
{
    public SeepageSurface()
    {
        // Both lists start empty and non-null.
        this.ExternalContour = new List<SeepageLine>();
        this.InnerContour = new List<List<SeepageLine>>();
    }

    public List<SeepageLine> ExternalContour { get; set; }
    public List<List<SeepageLine>> InnerContour { get; set; }
}
