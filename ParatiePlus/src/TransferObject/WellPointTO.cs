/*
 * Converts well points between the model type WellPoint and the transfer type WellPointTO, copies
 * a WellPointTO, and compares one with any WellPoint by content. CreateTO, CreateMO and Clone
 * follow one pattern. Id goes through the constructor, then an object initializer sets the other
 * fields. Each physical quantity is rebuilt as a new instance from its Value, and a null source
 * becomes a default-constructed quantity. As a result a copy shares no quantity objects with its
 * source and holds no null quantities. EqualsByContent relies on this, because it calls methods on
 * most of this instance's quantities without checking for null.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
	/// Container tranfer object.
    /// </summary>
    public class WellPointTO : WellPoint
    {
        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public WellPointTO()
        {
        }

        /// <summary>
        /// Costruttore che specifica un indice [Id].
        /// </summary>
        /// <param name="id">intero</param>
        public WellPointTO(int id) : base(id)
        {
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Metodo di conversione da [WellPoint] a [WellPointTO].
        /// </summary>
        /// <param name="modelObject">modello [WellPoint]</param>
        /// <returns>restituisce corrispondente [WellPointTO]</returns>
        public static WellPointTO CreateTO(WellPoint modelObject)
        {
            // Passes Id through the base constructor before the initializer sets the other fields.
            return new WellPointTO(modelObject.Id)
            {
                BottomElevation = modelObject.BottomElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.BottomElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Name = modelObject.Name,
                TopElevation = modelObject.TopElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.TopElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                WaterElevation = modelObject.WaterElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.WaterElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Width = modelObject.Width != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Width.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                X = modelObject.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.X.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Z = modelObject.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Z.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Outflow = modelObject.Outflow != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(modelObject.Outflow.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(),
                IsEnabled = modelObject.IsEnabled,
                IsWellPoint = modelObject.IsWellPoint,
            };
        }

        /// <summary>
        /// Metodo di conversione da [WellPointTO] a [WellPoint].
        /// </summary>
        /// <param name="transferObject">oggetto [WellPointTO]</param>
        /// <returns>restituisce corrispondente [WellPoint]</returns>
        public static WellPoint CreateMO(WellPointTO transferObject)
        {
            // Builds an instance of the model type itself, not of WellPointTO, with Id set through
            // the WellPoint constructor. Each quantity is rebuilt by passing only its Value to the
            // new instance, so anything else a quantity object holds is not carried into the
            // result. Name, IsEnabled and IsWellPoint are assigned directly.
            return new WellPoint(transferObject.Id)
            {
                BottomElevation = transferObject.BottomElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.BottomElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Name = transferObject.Name,
                TopElevation = transferObject.TopElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.TopElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                WaterElevation = transferObject.WaterElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.WaterElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Width = transferObject.Width != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Width.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                X = transferObject.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.X.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Z = transferObject.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Z.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Outflow = transferObject.Outflow != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(transferObject.Outflow.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(),
                IsEnabled = transferObject.IsEnabled,
                IsWellPoint = transferObject.IsWellPoint,
            };
        }

        /// <summary>
        /// Metodo di clonaggio del [WellPointTO].
        /// </summary>
        /// <param name="wellPointTO">oggetto [WellPointTO]</param>
        /// <returns></returns>
        public static WellPointTO Clone(WellPointTO wellPointTO)
        {
            // Uses the same field list as CreateTO and CreateMO. Keep the three in step, because a
            // field added to one and not the others is lost on that path. For example, a
            // WellPointTO whose Width is null yields a clone whose Width is a new default
            // PhysicalLength, so EqualsByContent on the clone can call Width.EqualsByContent
            // without meeting null.
            return new WellPointTO(wellPointTO.Id)
            {
                BottomElevation = wellPointTO.BottomElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.BottomElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Name = wellPointTO.Name,
                TopElevation = wellPointTO.TopElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.TopElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                WaterElevation = wellPointTO.WaterElevation != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.WaterElevation.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Width = wellPointTO.Width != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.Width.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                X = wellPointTO.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.X.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Z = wellPointTO.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(wellPointTO.Z.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(),
                Outflow = wellPointTO.Outflow != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(wellPointTO.Outflow.Value) : new ParatiePlusModel.Model.PhysicalQuantities.PhysicalFlowPerUnit(),
                IsEnabled = wellPointTO.IsEnabled,
                IsWellPoint = wellPointTO.IsWellPoint,
            };
        }

        /// <summary>
        /// Funzione preposta a fare comparazione puntuale tra tutte le proprietà che sono attributi della classe [WellPointTO].
        /// </summary>
        /// <param name="otherObject">istanza [WellPoint] di confronto</param>
        /// <returns></returns>
        public bool EqualsByContent(WellPoint otherObject)
        {
            // A null argument gives false before any field is read.
            if (otherObject == null)
                return false;

            // The scalar checks come first, and each returns at the first difference. The quantity
            // comparisons below run only when Id, Name and both flags match.
            if (this.Id != otherObject.Id)
                return false;

            if (this.Name != otherObject.Name)
                return false;

            // All three conversion methods copy IsEnabled and IsWellPoint directly, so a copy
            // matches its source on both flags.
            if (this.IsEnabled != otherObject.IsEnabled)
                return false;

            if (this.IsWellPoint != otherObject.IsWellPoint)
                return false;

            // These calls run on this instance's quantities with no null check. After CreateTO or
            // Clone they are never null, because those methods replace a null with a default
            // instance.
            if (!this.BottomElevation.EqualsByContent(otherObject.BottomElevation, false))
                return false;

            // Each quantity comparison in this method passes false as the second argument, so all
            // of them are made in the same way.
            if (!this.TopElevation.EqualsByContent(otherObject.TopElevation, false))
                return false;

            if (!this.WaterElevation.EqualsByContent(otherObject.WaterElevation, false))
                return false;

            if (!this.Width.EqualsByContent(otherObject.Width, false))
                return false;

            if (!this.X.EqualsByContent(otherObject.X, false))
                return false;

            // Z and Outflow are compared only when this instance has a value. If this side is
            // null, whatever the other side holds is not checked.
            if (this.Z != null && otherObject.Z == null)
                return false;

            // Worked cases for Z. If this Z is set and the other is null, the line above returns
            // false. If both are set, the quantity's own EqualsByContent decides. If this Z is
            // null, neither line acts and the method goes on to Outflow.
            if (this.Z != null && !this.Z.EqualsByContent(otherObject.Z, false))
                return false;

            if (this.Outflow != null && otherObject.Outflow == null)
                return false;

            // For example, if this Outflow is null and the other Outflow is set, both Outflow
            // checks are skipped. The method then reaches the final return true, provided every
            // earlier field matched.
            if (this.Outflow != null && !this.Outflow.EqualsByContent(otherObject.Outflow, false))
                return false;

            // Reached only when every check above has passed. True means that Id, Name, both flags
            // and each quantity that was compared all agree.
            return true;
        }

        #endregion //Methods
    }
}
