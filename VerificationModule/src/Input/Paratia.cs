using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace VerificationModule.Input {
  /// <summary>
  /// Wall input for one stage, design assumption and wall element, split into horizontal elements.
  /// </summary>
  public class Paratia {
    public string Name { get; set; }
    public Wall Wall { get; set; }
    public Stage Stage { get; set; }
    public int StageIndex { get; set; }
    public int DesignAssumptionId { get; set; }
    public int DesignAssumptionIndex { get; set; }
    public BaseWallElement WallElement { get; set; }
    public int WallElementIndex { get; set; }

    public List<HorizontalElement> HorizontalElements { get; set; }

        /// <summary>
        /// Maps an integer key to the cross-reference that locates the forces of one element;
        /// nothing here creates it, so it starts null.
        /// </summary>
        public Dictionary<int, Caver_element_xref> cvx {get;set;}

  }

    /// <summary>
    /// Each force has an id and the edge where it is read, plus a factor applied to the combined
    /// force, kept separately for top and bottom.
    /// </summary>
    public class Caver_element_xref { 
        /// <summary>
        /// Id of the top moment force
        /// </summary>
        public int IdTopMom { get; set; }


        /// <summary>
        /// 
        /// Id of the bottom moment force
        /// </summary>
        public int IdBottomMom { get; set; }


        /// <summary>
        /// 
        /// Id of the top shear force
        /// </summary>
        public int IdTopShear { get; set; }


        /// <summary>
        /// 
        /// Id of the bottom shear force
        /// </summary>
        public int IdBottomShear { get; set; }
        /// <summary>
        /// 
        /// Edge of the paratia where the top moments can be found.
        /// </summary>
        public int EdgeTopMom { get; set; }
        /// <summary>
        /// 
        /// Edge of the paratia where the bottom moments can be found.
        /// </summary>
        public int EdgeBottomMom { get; set; }
        /// <summary>
        /// 
        /// Edge of the paratia where the top shear can be found.
        /// </summary>
        public int EdgeTopShear { get; set; }
        /// <summary>
        /// 
        /// Edge of the paratia where the bottom shear can be found.
        /// </summary>
        public int EdgeBottomShear { get; set; }

        /// <summary>
        /// 
        /// Factor to apply to the combined bending force.
        /// </summary>
        public double TopMomFactor { get; set; }

        /// <summary>
        /// 
        /// Factor to apply to the combined bending force.
        /// </summary>
        public double BottomMomfactor { get; set; }

        /// <summary>
        /// 
        /// Factor to apply to the combined shearing force.
        /// </summary>
        public double TopShearFactor { get; set; }

        /// <summary>
        /// 
        /// Factor to apply to the combined shearing force.
        /// </summary>
        public double BottomShearFactor { get; set; }

    }
}
