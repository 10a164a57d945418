/*
 * Lists every tieback grouting method enumeration value for use as a ready-made list source.
 */
using static ParatiePlusModel.Model.ModelObject.TieBack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Util
{
    public class GroutingMethodSource : List<TiebackGroutingMethodEnum>
    {
        public GroutingMethodSource()
        {
            AddRange(GroutingMethodList);
        }

        public List<TiebackGroutingMethodEnum> GroutingMethodList
        {
            // Builds a new list on each read, in ascending order of the underlying values, and the
            // constructor copies it once.
            get { return Enum.GetValues(typeof(TiebackGroutingMethodEnum)).Cast<TiebackGroutingMethodEnum>().ToList(); }
        }
    }
}
