using System.Collections.Generic;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    using Log = log4net.ILog;
    using ParatiePlusLocalization;

    /// <summary>
    /// Klasa reprezentuje pojedynczy stopień przekroju konstrukcyjnego.
    /// </summary>
    public class Stage : BaseModelObject
    {
        #region Construction
        /// <summary>
        /// Konstruktor bezparametryczny.
        /// </summary>
        public Stage(): base()
        {
            // The measure and leader lists start empty rather than null, so callers can add to
            // them directly. TopLine, Water, Surcharges and the other references stay null until
            // they are assigned.
            MeasureList = new List<Measure>();
            LeaderList = new List<Leader>();
        }

        /// <summary>
        /// Konstruktor z parametrami.
        /// </summary>
        /// <param name="name">nazwa</param>
        public Stage(string name): this()
        {
            // Chains to the parameterless constructor so that the lists exist before the name is
            // set.
            Name = name;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Nazwa.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Ilość podprzyrostów.
        /// </summary>
        public int Subincrements { get; set; }

        public ConstructionModeEnum ConstructionMode { get; set; }

        public bool AreLoadingActive { get; set; }

        /// <summary>
        /// Linia terenu.
        /// </summary>
        public TopLine TopLine { get; set; }

        /// <summary>
        /// Woda.
        /// </summary>
        public Water Water { get; set; }

        /// <summary>
        /// Obciążenia naziemne i nadwieszenia.
        /// </summary>
        public Surcharges Surcharges { get; set; }

        /// <summary>
        /// Obmiary.
        /// </summary>
        public List<Measure> MeasureList { get; set; }

        /// <summary>
        /// Odciągi.
        /// </summary>
        public List<Leader> LeaderList { get; set; }

        /// <summary>
        /// Reference of parent.
        /// </summary>
        [RecurseBlock]
        public DesignSection Parent { get; set; }

        /// <summary>
        /// Właściwości obliczeń stateczności.
        /// </summary>
        public SlopeStabilityAnalysisProperty SlopeStabilityAnalysisProperty { get; set; }

        /// <summary>
        /// Stage for earthquake right direction id
        /// </summary>
        public int? RightEarthquakeStageId { get; set; }

        /// <summary>
        /// Stage for earthquake left direction id
        /// </summary>
        public int? LeftEarthquakeStageId { get; set; }
        /// <summary>
        /// Stage id used for designing and caluculation milestones.
        /// </summary>
        public int? MilestoneStageId { get; set; }

        /// <summary>
        /// Współczynnik przyspieszenia ogólne.
        /// </summary>
        public PhysicalPure KhAllWalls { get; set; }

        /// <summary>
        /// Współczynnik przyspieszenia lewego podparcia.
        /// </summary>
        public PhysicalPure KhLeftWall { get; set; }

        /// <summary>
        /// Współczynnik przyspieszenia prawego podparcia.
        /// </summary>
        public PhysicalPure KhRightWall { get; set; }

        #endregion Properties

        /// <summary>
        /// Pobranie kodu skrótu.
        /// </summary>
        /// <returns>kod skrótu</returns>
        public override int GetHashCode()
        {
            // The hash uses only Id, which keeps it consistent with Equals: equal stages share an
            // Id and so share a hash. If Id or Name changes while the stage is stored in a hash
            // set or dictionary key, lookups will miss it.
            return Id;
        }

        /// <summary>
        /// Porównanie obiektów.
        /// </summary>
        /// <param name="obj">porównywany obiekt</param>
        /// <returns>
        /// True jeżeli porównywany obiekt jest taki sam.
        /// </returns>
        public override bool Equals(object obj)
        {
            Stage temp = obj as Stage;
            // Any object that is not a Stage, including null, is unequal.
            if (temp == null)
            {
                return false;
            }
            // Two stages are equal only when both Id and Name match, so renaming a stage changes
            // its equality with earlier copies.
            if (Id == temp.Id && Name == temp.Name)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return "[Stage - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
