/*
 * Copies project details between the model type ProjectInfo and its transfer subclass
 * ProjectInfoTO, and compares two transfer instances field by field. Clone, CreateTO and CreateMO
 * follow one pattern. They copy Description, Location, Name, PreparedBy, JustSlopeStabilityProject
 * and Structure. Then, when Location is not null, they replace the copied Location reference with
 * a new GeographicPoint filled with ten of its fields, so a non-null Location is never shared
 * between source and result. EqualsByContent checks the same properties and looks inside the ten
 * Location fields only when both sides have a Location.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Contenitore dafo della tipologia [Progetto].
    /// </summary>
    public class ProjectInfoTO : ProjectInfo
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ProjectInfoTO() : base()
        {
        }

        /// <summary>
        /// Clona l'istanza corrente di [ProjectInfoTO] restituendone un'altra.
        /// </summary>
        /// <returns>Un clone dell'istanza [ProjectInfoTO]</returns>
        public ProjectInfoTO Clone()
        {
            // The clone is built with the parameterless constructor, so any property not assigned
            // below keeps whatever value that constructor gives it.
            var cloned = new ProjectInfoTO();

            cloned.Description = this.Description;
            // This assignment shares the source's Location reference. It survives only when
            // Location is null, because otherwise the block below overwrites it with a separate
            // copy.
            cloned.Location = this.Location;
            cloned.Name = this.Name;
            cloned.PreparedBy = this.PreparedBy;
            cloned.JustSlopeStabilityProject = this.JustSlopeStabilityProject;
            cloned.Structure = this.Structure;

            // A fresh GeographicPoint means later edits to the clone's address leave the original
            // untouched. Only the ten fields listed here are carried over, so any other
            // GeographicPoint member keeps the value that new GeographicPoint() gives it.
            if (this.Location != null)
            {
                cloned.Location = new GeographicPoint();
                cloned.Location.AdministrativeAreaLevel1 = this.Location.AdministrativeAreaLevel1;
                cloned.Location.AdministrativeAreaLevel2 = this.Location.AdministrativeAreaLevel2;
                cloned.Location.AdministrativeAreaLevel3 = this.Location.AdministrativeAreaLevel3;
                cloned.Location.Country = this.Location.Country;
                cloned.Location.Latitude = this.Location.Latitude;
                cloned.Location.Longitude = this.Location.Longitude;
                cloned.Location.PostalCode = this.Location.PostalCode;
                cloned.Location.Placename = this.Location.Placename;
                cloned.Location.Route = this.Location.Route;
                cloned.Location.StreetNumber = this.Location.StreetNumber;
            }

            return cloned;
        }

        /// <summary>
        /// Metodo di conversione da [ProjectInfo] a [ProjectInfoTO].
        /// </summary>
        /// <param name="projectInfo">istanza [ProjectInfo]</param>
        /// <returns>istanza [ProjectInfoTO]</returns>
        public static ProjectInfoTO CreateTO(ProjectInfo projectInfo)
        {
            // Builds the transfer object from a model instance with the same copy-then-detach
            // steps as Clone. projectInfo is dereferenced at once, so a null argument throws
            // NullReferenceException.
            ProjectInfoTO projectInfoTO = new ProjectInfoTO();

            projectInfoTO.Description = projectInfo.Description;
            projectInfoTO.Location = projectInfo.Location;
            projectInfoTO.Name = projectInfo.Name;
            projectInfoTO.PreparedBy = projectInfo.PreparedBy;
            projectInfoTO.JustSlopeStabilityProject = projectInfo.JustSlopeStabilityProject;
            projectInfoTO.Structure = projectInfo.Structure;

            if (projectInfo.Location != null)
            {
                projectInfoTO.Location = new GeographicPoint();
                projectInfoTO.Location.AdministrativeAreaLevel1 = projectInfo.Location.AdministrativeAreaLevel1;
                projectInfoTO.Location.AdministrativeAreaLevel2 = projectInfo.Location.AdministrativeAreaLevel2;
                projectInfoTO.Location.AdministrativeAreaLevel3 = projectInfo.Location.AdministrativeAreaLevel3;
                projectInfoTO.Location.Country = projectInfo.Location.Country;
                projectInfoTO.Location.Latitude = projectInfo.Location.Latitude;
                projectInfoTO.Location.Longitude = projectInfo.Location.Longitude;
                projectInfoTO.Location.Placename = projectInfo.Location.Placename;
                projectInfoTO.Location.PostalCode = projectInfo.Location.PostalCode;
                projectInfoTO.Location.Route = projectInfo.Location.Route;
                projectInfoTO.Location.StreetNumber = projectInfo.Location.StreetNumber;
            }

            return projectInfoTO;
        }

        /// <summary>
        /// Metodo di conversione da [ProjectInfoTO] a [ProjectInfo].
        /// </summary>
        /// <param name="projectInfoTO">istanza [ProjectInfoTO]</param>
        /// <returns>istanza [ProjectInfo]</returns>
        public static ProjectInfo CreateMO(ProjectInfoTO projectInfoTO)
        {
            // Works the other way and returns a plain ProjectInfo, not a ProjectInfoTO, so the
            // result has none of this class's methods. Location is detached in the same way as in
            // CreateTO.
            ProjectInfo projectInfo = new ProjectInfo();

            projectInfo.Description = projectInfoTO.Description;
            projectInfo.Location = projectInfoTO.Location;
            projectInfo.Name = projectInfoTO.Name;
            projectInfo.PreparedBy = projectInfoTO.PreparedBy;
            projectInfo.JustSlopeStabilityProject = projectInfoTO.JustSlopeStabilityProject;
            projectInfo.Structure = projectInfoTO.Structure;

            if (projectInfoTO.Location != null)
            {
                projectInfo.Location = new GeographicPoint();
                projectInfo.Location.AdministrativeAreaLevel1 = projectInfoTO.Location.AdministrativeAreaLevel1;
                projectInfo.Location.AdministrativeAreaLevel2 = projectInfoTO.Location.AdministrativeAreaLevel2;
                projectInfo.Location.AdministrativeAreaLevel3 = projectInfoTO.Location.AdministrativeAreaLevel3;
                projectInfo.Location.Country = projectInfoTO.Location.Country;
                projectInfo.Location.Latitude = projectInfoTO.Location.Latitude;
                projectInfo.Location.Longitude = projectInfoTO.Location.Longitude;
                projectInfo.Location.Placename = projectInfoTO.Location.Placename;
                projectInfo.Location.PostalCode = projectInfoTO.Location.PostalCode;
                projectInfo.Location.Route = projectInfoTO.Location.Route;
                projectInfo.Location.StreetNumber = projectInfoTO.Location.StreetNumber;
            }

            return projectInfo;
        }

        /// <summary>
        /// Funzione preposta a fare comparazione puntuale tra tutte le proprietà che sono attributi della classe [ProjectInfoTO].
        /// </summary>
        /// <param name="otherObject">istanza [ProjectInfoTO] di confronto</param>
        /// <returns></returns>
        public bool EqualsByContent(ProjectInfoTO otherObject)
        {
            // A null argument counts as different instead of throwing.
            if (otherObject == null)
                return false;

            // Checks run in order and stop at the first mismatch. Each one uses the != operator of
            // its property type.
            if (this.Description != otherObject.Description)
                return false;

            if (this.Name != otherObject.Name)
                return false;

            if (this.PreparedBy != otherObject.PreparedBy)
                return false;

            if (this.JustSlopeStabilityProject != otherObject.JustSlopeStabilityProject)
                return false;

            if (this.Structure != otherObject.Structure)
                return false;

            // These two checks treat a Location present on only one side as a difference. Example:
            // if this.Location is null and otherObject.Location is set, the result is false here.
            // If both are null, the block below is skipped and the result can still be true.
            if (this.Location == null && otherObject.Location != null)
                return false;

            if (this.Location != null && otherObject.Location == null)
                return false;

            // Location is compared field by field rather than by reference. This lets the separate
            // GeographicPoint copies made by Clone, CreateTO and CreateMO compare equal to their
            // source.
            if (this.Location != null && otherObject.Location != null)
            {
                if (this.Location.AdministrativeAreaLevel1 != otherObject.Location.AdministrativeAreaLevel1)
                    return false;

                if (this.Location.AdministrativeAreaLevel2 != otherObject.Location.AdministrativeAreaLevel2)
                    return false;

                if (this.Location.AdministrativeAreaLevel3 != otherObject.Location.AdministrativeAreaLevel3)
                    return false;

                if (this.Location.Country != otherObject.Location.Country)
                    return false;

                if (this.Location.Latitude != otherObject.Location.Latitude)
                    return false;

                if (this.Location.Longitude != otherObject.Location.Longitude)
                    return false;

                if (this.Location.Placename != otherObject.Location.Placename)
                    return false;

                if (this.Location.PostalCode != otherObject.Location.PostalCode)
                    return false;

                if (this.Location.Route != otherObject.Location.Route)
                    return false;

                if (this.Location.StreetNumber != otherObject.Location.StreetNumber)
                    return false;
            }

            // Reached only when every compared property matched, with either both Locations null
            // or all ten Location fields equal.
            return true;
        }
    }
}
