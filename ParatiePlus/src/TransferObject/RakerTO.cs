/*
 * Converts rakers between the model type and a transfer type derived from it, and clones and
 * compares the transfer form. CreateTO, CreateMO and Clone rebuild Angle, PreStress, Z,
 * HorizontalSpacing and Length as new objects, turning any null one into zero, while Section and
 * Waler are assigned directly. CreateMO resolves the wall and the waler by id through the service
 * locator, so the model it returns links to objects those services hold. CreateTOList maps a list
 * through CreateTO in order, and EqualsByContent checks the fields one after another.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per puntoni
    /// </summary>
    public class RakerTO : Raker
    {
        // Constructor
        public RakerTO() { }

        public RakerTO(int id) : base(id) { }

        /// <summary>
        /// Metodo statico per la creazione di un nuovo oggetto RakerTO da un Raker in input
        /// </summary>
        /// <param name="modelObject">Puntone </param>
        /// <returns>Cloned Raker</returns>
        public static RakerTO CreateTO(Raker modelObject)
        {
            // Worked case: a Raker with a null PreStress and an Angle of 30 gives a TO whose
            // PreStress is a new PhysicalForce(0) and whose Angle is a new PhysicalAngle(30).
            // HasWaler and Waler are copied separately, so the TO keeps whatever pairing the
            // source had.
            return new RakerTO(modelObject.Id)
            {
                Angle = modelObject.Angle != null ? new PhysicalAngle(modelObject.Angle.Value) : new PhysicalAngle(0),
                Name = modelObject.Name,
                PreStress = modelObject.PreStress != null ? new PhysicalForce(modelObject.PreStress.Value) : new PhysicalForce(0),
                Z = modelObject.Z != null ? new PhysicalLength(modelObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = modelObject.HorizontalSpacing != null ? new PhysicalLength(modelObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                Section = modelObject.Section,
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                Length = modelObject.Length != null ? new PhysicalLength(modelObject.Length.Value) : new PhysicalLength(0),
                Wall = WallTO.CreateTO(modelObject.Wall),
                HasWaler = modelObject.HasWaler,
                Waler = modelObject.Waler
            };
        }

        /// <summary>
        /// Metodo statico per la creazione di un nuovo oggetto Model Object Raker a partire da un RakerTO in input
        /// </summary>
        /// <param name="transferObject">RakerTO</param>
        /// <returns>Raker</returns>
        public static Raker CreateMO(RakerTO transferObject)
        {
            // Wall is looked up by transferObject.Wall.Id through the main model service, so a
            // null Wall throws NullReferenceException when Id is read.
            Raker raker = new Raker(transferObject.Id)
            {
                Angle = transferObject.Angle != null ? new PhysicalAngle(transferObject.Angle.Value) : new PhysicalAngle(0),
                Name = transferObject.Name,
                PreStress = transferObject.PreStress != null ? new PhysicalForce(transferObject.PreStress.Value) : new PhysicalForce(0),
                Z = transferObject.Z != null ? new PhysicalLength(transferObject.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = transferObject.HorizontalSpacing != null ? new PhysicalLength(transferObject.HorizontalSpacing.Value) : new PhysicalLength(0),
                Section = transferObject.Section,
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                Length = transferObject.Length != null ? new PhysicalLength(transferObject.Length.Value) : new PhysicalLength(0),
                Wall = ServiceLocator.MainModelService.GetWallById(transferObject.Wall.Id),
                HasWaler = transferObject.HasWaler,    
            };
            // The waler is resolved by id only when the TO has one. Otherwise raker.Waler keeps
            // what the Raker constructor leaves there, and HasWaler is copied whether or not this
            // branch runs.
            if(transferObject.Waler != null)
            {
                Waler waler =  ServiceLocator.WalerService.GetWalerById(transferObject.Waler.Id);
                raker.Waler = waler;
            }
            return raker;

        }

        /// <summary>
        /// Metodo statico per la creazione di nuovi oggetti di tipo RakerTO da un elenco di oggetti Raker
        /// </summary>
        /// <param name="modelObjects">Elenco di oggetti Model Object Raker</param>
        /// <returns>Elenco di oggetti RakerTO create</returns>
        public static List<RakerTO> CreateTOList(List<Raker> modelObjects)
        {
            List<RakerTO> rakerList = new List<RakerTO>();

            // Each element goes through CreateTO in list order; an empty list gives an empty list,
            // and a null list throws NullReferenceException in the foreach.
            foreach (Raker mo in modelObjects)
            {
                RakerTO reo = RakerTO.CreateTO(mo);
                rakerList.Add(reo);
            }

            return rakerList;
        }

        /// <summary>
        /// Copies as CreateTO does, but clones the wall through WallTO.Clone, while the Waler is
        /// assigned directly rather than rebuilt.
        /// </summary>
        public static RakerTO Clone(RakerTO rakerTO)
        {
            return new RakerTO(rakerTO.Id)
            {
                Angle = rakerTO.Angle != null ? new PhysicalAngle(rakerTO.Angle.Value) : new PhysicalAngle(0),
                Name = rakerTO.Name,
                PreStress = rakerTO.PreStress != null ? new PhysicalForce(rakerTO.PreStress.Value) : new PhysicalForce(0),
                Z = rakerTO.Z != null ? new PhysicalLength(rakerTO.Z.Value) : new PhysicalLength(0),
                HorizontalSpacing = rakerTO.HorizontalSpacing != null ? new PhysicalLength(rakerTO.HorizontalSpacing.Value) : new PhysicalLength(0),
                Section = rakerTO.Section,
                IsConnectedToSlaveNode = rakerTO.IsConnectedToSlaveNode,
                Length = rakerTO.Length != null ? new PhysicalLength(rakerTO.Length.Value) : new PhysicalLength(0),
                Wall = WallTO.Clone(rakerTO.Wall),
                HasWaler = rakerTO.HasWaler,
                Waler = rakerTO.Waler
            };
        }

        /// <summary>
        /// Returns false at the first differing field, starting with null, Id and Name.
        /// </summary>
        public bool EqualsByContent(RakerTO otherObject)
        {
            if (otherObject == null)
                return false;

            if (Id != otherObject.Id)
                return false;

            if (Name != otherObject.Name)
                return false;

            if (!Angle.EqualsByContent(otherObject.Angle))
                return false;

            // PhysicalBase's != compares value and unit system, so two separate PhysicalLength
            // objects holding the same value count as equal here.
            if (HorizontalSpacing != otherObject.HorizontalSpacing)
                return false;

            if(IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
                return false;

            if (!Length.EqualsByContent(otherObject.Length))
                return false;

            if (!PreStress.EqualsByContent(otherObject.PreStress))
                return false;

            // Section, like Wall below, is compared only by Id, so both sides need non-null
            // Section and Wall or reading Id throws NullReferenceException.
            if (Section.Id != otherObject.Section.Id)
                return false;

            if(!X.EqualsByContent(otherObject.X))
                return false;

            if (!Z.EqualsByContent(otherObject.Z))
                return false;

            if (Wall.Id != otherObject.Wall.Id)
                return false;

            // Together with the next check, this rejects any pair whose HasWaler flags differ,
            // true against false or false against true; two equal flags pass.
            if(HasWaler && !otherObject.HasWaler) 
                return false;

            if (!HasWaler && otherObject.HasWaler)
                return false;

            // These two checks reject a pair where exactly one side has a waler, so the last check
            // only sees two non-null walers.
            if (Waler != null && otherObject.Waler == null)
                return false;

            if (Waler == null && otherObject.Waler != null)
                return false;

            // Walers are compared with the Waler type's != operator, not by Id as Section and Wall
            // are; a raker made by Clone holds the very waler its source holds.
            if (Waler != null &&  otherObject.Waler != null &&  Waler != otherObject.Waler)
                return false;
            

            return true;
        }
    }
}
