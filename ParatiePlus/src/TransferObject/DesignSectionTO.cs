/*
 * Holds a design section's name, bounds, axisymmetric flag, stratigraphy and chosen substructure
 * as a standalone transfer object. SubstructureTO supplies the plain id/name pairs used to list
 * the available substructures. CreateTO fills the object from a DesignSection: a null
 * SelectedSubstructure becomes an empty string, and the stratigraphy is converted through
 * StratigraphyTO.CreateTO. Clone copies the object and rebuilds the substructure list item by
 * item. EqualsByContent compares the scalar members and bounds and leaves the stratigraphy to
 * StratigraphyTO.
 */
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class SubstructureTO
    {
        /// <summary>
        /// Id and Name both start as empty strings, so a new item holds null only if a caller
        /// assigns it.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;
    }

    public class DesignSectionTO
    {
        /// <summary>
        /// An empty string, rather than null, stands for no selection; CreateTO maps a null model
        /// value to it.
        /// </summary>
        public string SelectedSubstructureId { get; set; } = string.Empty;

        /// <summary>
        /// CreateTO does not fill this list, so a converted section keeps it empty until a caller
        /// fills it.
        /// </summary>
        public List<SubstructureTO> SubstructuresList { get; set; } = new List<SubstructureTO>();

        #region Constructors

        public DesignSectionTO()
        {
        }
        #endregion Constructors

        #region Public Properties

        public int ID { get; set; }
        public string Name { get; set; }
        public PhysicalLength XMin { get; set; }
        public PhysicalLength XMax { get; set; }
        public PhysicalLength ZMin { get; set; }
        public PhysicalLength ZMax { get; set; }
        public StratigraphyTO Stratigraphy { get; set; }
        public bool Axisymm { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override string ToString()
        {
            // A null bound is concatenated as empty text. base.ToString() is the ToString of
            // object, so the last field shows the type name.
            return "" +
                "[DesignSectionTO -" +
                " ID:" + this.ID.ToString() +
                " Name:" + Name +
                " SelectedSubstructureId:" + this.SelectedSubstructureId +
                " XMin:" + this.XMin +
                " XMax:" + this.XMax +
                " ZMin:" + this.ZMin +
                " ZMax:" + this.ZMax +
                " obj:" + base.ToString() +
                "]";
        }
        #region Clone And Comparer
        public DesignSectionTO Clone()
        {
            // The bounds and Stratigraphy are assigned as they are, not rebuilt. The substructure
            // list gets new SubstructureTO items, so editing an item in the clone leaves the
            // source's items unchanged. A null list becomes an empty one.
            return new DesignSectionTO()
            {
                ID = this.ID,
                Name = this.Name,
                XMin = this.XMin,
                XMax = this.XMax,
                ZMin = this.ZMin,
                ZMax = this.ZMax,
                Axisymm = this.Axisymm,
                Stratigraphy = this.Stratigraphy,
                SelectedSubstructureId = this.SelectedSubstructureId,

                SubstructuresList = this.SubstructuresList != null
                    ? this.SubstructuresList.Select(s => new SubstructureTO()
                    {
                        Id = s.Id,
                        Name = s.Name
                    }).ToList()
                    : new List<SubstructureTO>()
            };
        }
        public static DesignSectionTO CreateTO(DesignSection designSection)
        {
            // Reading designSection.Id throws on a null argument. SubstructuresList keeps the
            // empty list created by its initializer.
            var to = new DesignSectionTO()
            {
                ID = designSection.Id,
                Name = designSection.Name,
                XMin = designSection.XMin,
                XMax = designSection.XMax,
                ZMin = designSection.ZMin,
                ZMax = designSection.ZMax,
                Axisymm = designSection.Axisymm,
                SelectedSubstructureId = designSection.SelectedSubstructure ?? string.Empty,

                Stratigraphy = StratigraphyTO.CreateTO(designSection.Stratigraphy),
            };
            return to;

        }
        public bool EqualsByContent(DesignSectionTO otherObject)
        {
            //Confrontiamo anche Values di tipo base
            if (otherObject == null)
            {
                return false;
            }

            if (this.ID != otherObject.ID)
            {
                return false;
            }

            if (this.Name != otherObject.Name)
            {
                return false;
            }

            // The bounds are compared through their own EqualsByContent, which is called on this
            // object's value with the other object's value as the argument.
            if (!this.XMax.EqualsByContent(otherObject.XMax))
            {
                return false;
            }

            if (!this.XMin.EqualsByContent(otherObject.XMin))
            {
                return false;
            }

            if (!this.ZMax.EqualsByContent(otherObject.ZMax))
            {
                return false;
            }

            if (!this.ZMin.EqualsByContent(otherObject.ZMin))
            {
                return false;
            }

            if (this.Axisymm != otherObject.Axisymm)
            {
                return false;
            }

            if (this.SelectedSubstructureId != otherObject.SelectedSubstructureId)
            {
                return false;
            }

            // Only whether each list is null is compared, not its items, so two sections with
            // different substructure lists still match.
            if ((this.SubstructuresList == null) != (otherObject.SubstructuresList == null))
            {
                return false;
            }

            // Stratigraphy trattata in StratigraphyTO

            return true;
        }

        #endregion Clone And Comparer

        #endregion Public Methods
    }
}
