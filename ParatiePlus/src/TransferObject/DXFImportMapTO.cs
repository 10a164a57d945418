/*
 * Pairs a DXF layer with the layer entry it is mapped to and the XZ points gathered for that
 * mapping; the constructor starts MappedPoints as an empty list so points can be added at once.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class DXFImportMapTO
    {
        #region Constructors

        public DXFImportMapTO()
        {
            MappedPoints = new List<PointXZ>();
        }




        #endregion Constructors
        #region Public Properties

        public DXFLayer DXFLayer { get; set; }

        public DXFLayerEntry MappedTo { get; set; }
        public List<PointXZ> MappedPoints { get; set; }



        #endregion Public Properties


    }
}
