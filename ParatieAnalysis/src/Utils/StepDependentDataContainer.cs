/*
 * Remembers, per layer name, wall Id and drive side, the latest ChangingParameters that were
 * assigned and, separately, the latest ones that were forced. Setters create missing levels of the
 * nested maps and overwrite earlier entries. Getters return null when any key level is missing, so
 * reading before any set is allowed.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Utils
{
    public class StepDependentDataContainer
    {
        /// <summary>
        /// Nested lookup from layer name to wall Id to drive side for assigned values. It is kept
        /// apart from the forced map so each can be read on its own.
        /// </summary>
        private Dictionary<string, Dictionary<int, Dictionary<bool, ChangingParameters>>> lastAssignedValues;
        private Dictionary<string, Dictionary<int, Dictionary<bool, ChangingParameters>>> lastForcedValues;

        public StepDependentDataContainer()
        {
            this.lastAssignedValues = new Dictionary<string, Dictionary<int, Dictionary<bool, ChangingParameters>>>();
            this.lastForcedValues = new Dictionary<string, Dictionary<int, Dictionary<bool, ChangingParameters>>>();
        }

        /// <summary>
        /// Null means either that nothing was stored for this combination or that null itself was
        /// stored.
        /// </summary>
        public ChangingParameters GetChangingParametersAssignedInLayerWallAndSide(string layerName, int wallId, bool driveSide)
        {
            if (!lastAssignedValues.ContainsKey(layerName))
                return null;
            if (!lastAssignedValues[layerName].ContainsKey(wallId))
                return null;
            if (!lastAssignedValues[layerName][wallId].ContainsKey(driveSide))
                return null;

            return this.lastAssignedValues[layerName][wallId][driveSide];
        }

        public ChangingParameters GetChangingParametersForcedInLayerWallAndSide(string layerName, int wallId, bool driveSide)
        {
            if (!lastForcedValues.ContainsKey(layerName))
                return null;
            if (!lastForcedValues[layerName].ContainsKey(wallId))
                return null;
            if (!lastForcedValues[layerName][wallId].ContainsKey(driveSide))
                return null;

            return this.lastForcedValues[layerName][wallId][driveSide];
        }

        /// <summary>
        /// Adds the inner dictionaries the first time a layer or wall is used, and a repeated key
        /// keeps only the latest parameters. A null layer name throws, because Dictionary keys
        /// cannot be null.
        /// </summary>
        public void SetLastAssignedChangingParameters(string layerName, int wallId, bool driveSide, ChangingParameters changingParameters)
        {
            if (!lastAssignedValues.ContainsKey(layerName))
                lastAssignedValues.Add(layerName, new Dictionary<int, Dictionary<bool, ChangingParameters>>());
            if (!lastAssignedValues[layerName].ContainsKey(wallId))
                lastAssignedValues[layerName].Add(wallId, new Dictionary<bool, ChangingParameters>());
            if (!lastAssignedValues[layerName][wallId].ContainsKey(driveSide))
                lastAssignedValues[layerName][wallId].Add(driveSide, changingParameters);
            else
                lastAssignedValues[layerName][wallId][driveSide] = changingParameters;
        }


        /// <summary>
        /// Same steps as SetLastAssignedChangingParameters, but it writes only to the forced map.
        /// </summary>
        public void SetLastForcedChangingParameters(string layerName, int wallId, bool driveSide, ChangingParameters changingParameters)
        {
            if (!lastForcedValues.ContainsKey(layerName))
                lastForcedValues.Add(layerName, new Dictionary<int, Dictionary<bool, ChangingParameters>>());
            if (!lastForcedValues[layerName].ContainsKey(wallId))
                lastForcedValues[layerName].Add(wallId, new Dictionary<bool, ChangingParameters>());
            if (!lastForcedValues[layerName][wallId].ContainsKey(driveSide))
                lastForcedValues[layerName][wallId].Add(driveSide, changingParameters);
            else
                lastForcedValues[layerName][wallId][driveSide] = changingParameters;
        }
    }


}
