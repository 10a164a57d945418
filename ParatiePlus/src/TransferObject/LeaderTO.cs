using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer object of the ModelObject "Leader"
    /// </summary>
    public class LeaderTO : Leader
    {

        public LeaderTO() : base()
        { }

        public LeaderTO(int id) : base(id)
        { }


        /// <summary>
        /// Create a transfer object of the ModelObject "Leader"
        /// </summary>
        /// <param name="modelObject">Leader from which to create the transfer object</param>
        /// <returns>Leader's transfer object</returns>
        public static LeaderTO CreateTO(Leader modelObject)
        {
            // The points are copied into new PointXZ objects, so moving a point on the working
            // copy leaves the model unchanged. Father is assigned as it stands, so the copy refers
            // to the same owner.
            var createdObject =
                new LeaderTO(modelObject.Id)
                {
                    LeadingPoint = new PointXZ(modelObject.LeadingPoint),
                    TailPoint = new PointXZ(modelObject.TailPoint),
                    Text = modelObject.Text,
                    Aspect = modelObject.Aspect,
                    Father = modelObject.Father,
                    AttachmentPointNature = modelObject.AttachmentPointNature

                };
            return createdObject;
        }
        /// <summary>
        /// Create a ModelObject "Leader" from its transfer object
        /// </summary>
        /// <param name="transferObject">Transfer object from which to create the Leader</param>
        /// <returns>Leader created</returns>
        public static Leader CreateMO(LeaderTO transferObject)
        {
            // Must list the same fields as CreateTO and Clone. A field left out of either
            // direction is dropped when a working copy is saved back.
            var createdObject =
                new Leader(transferObject.Id)
                {
                    LeadingPoint = new PointXZ(transferObject.LeadingPoint),
                    TailPoint = new PointXZ(transferObject.TailPoint),
                    Text = transferObject.Text,
                    Aspect = transferObject.Aspect,
                    Father = transferObject.Father,
                    AttachmentPointNature = transferObject.AttachmentPointNature

                };
            return createdObject;
        }
        /// <summary>
        /// Creates a list of transfer objects based on a list of ModelObjects "Leaders"
        /// </summary>
        /// <param name="modelObjects">List of ModelObjects "Leaders" for which to create the transfer objects</param>
        /// <returns></returns>
        public static List<LeaderTO> CreateTOList(List<Leader> modelObjects)
        {
            List<LeaderTO> result = new List<LeaderTO>();
            foreach (var modelObject in modelObjects)
            {
                var var = CreateTO(modelObject);
                result.Add(var);
            }
            return result;
        }
        /// <summary>
        /// Create a copy of the transfer object of type Leader
        /// </summary>
        /// <param name="leaderTO">Transfer object to clone</param>
        /// <returns>Leader's Transfer object cloned</returns>
        public static LeaderTO Clone(LeaderTO leaderTO)
        {

            // Like CreateTO, this gives the clone its own points but keeps the same Father
            // reference as the source.
            var clonedTO =
                new LeaderTO(leaderTO.Id)
                {
                    LeadingPoint = new PointXZ(leaderTO.LeadingPoint),
                    TailPoint = new PointXZ(leaderTO.TailPoint),
                    Text = leaderTO.Text,
                    Aspect = leaderTO.Aspect,
                    Father = leaderTO.Father,
                    AttachmentPointNature = leaderTO.AttachmentPointNature

                };
            return clonedTO;
        }
        /// <summary>
        /// Checks if two instances of the LeaderTO are equal. Equality is determined by comparing the property values.
        /// </summary>
        /// <param name="otherObject">The other LeaderTO instance to compare with.</param>
        /// <returns>True if the two instances have the same property values, false otherwise.</returns>
        public bool EqualsByContent(LeaderTO otherObject)
        {
            // Id is not compared, so two leaders with different Ids but the same content count as
            // equal.
            if (otherObject is null)
            {
                return false;
            }
            // Check LeadingPoint
            if (this.LeadingPoint != otherObject.LeadingPoint) { return false; }

            // Check TailPoint
            if (this.TailPoint != otherObject.TailPoint) { return false; }

            // Check Text
            if (this.Text != otherObject.Text) { return false; }

            // Check Aspect
            if (this.Aspect != otherObject.Aspect) { return false; }

            // Check Father
            if (this.Father != otherObject.Father) { return false; }

            // Check AttachmentPointNature
            if (this.AttachmentPointNature != otherObject.AttachmentPointNature) { return false; }


            return true;
        }
    }
}
