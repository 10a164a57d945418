/*
 * Ordered list of top line parts that starts empty, so parts can be added at once.
 */
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class TopLine : BaseModelObject
    {
        public TopLine() : base()
        {
            this.TopLineParts = new List<TopLinePart>();
        }

        public TopLine(int id) : this()
        {
            this.Id = id;
        }

        public List<TopLinePart> TopLineParts { get; set; }
    }
}
