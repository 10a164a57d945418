/*
 * Stores one Entry per element, design assumption id and stage in three nested dictionaries.
 * AddEntry creates each missing level as it goes. FindEntry walks the same levels and returns null
 * at the first missing key instead of throwing.
 */
using ParatieAnalysis.Output;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace VerificationModule.Input
{
  public class ParatieElementResults
  {
        /// <summary>
        /// Keyed by element, then design assumption id, then stage; element and stage keys are
        /// matched with their own Equals and GetHashCode.
        /// </summary>
        private Dictionary<BaseStructuralElement, Dictionary<int, Dictionary<Stage, Entry>>> Entries;

        public ParatieElementResults()
        {
            Entries = new Dictionary<BaseStructuralElement, Dictionary<int, Dictionary<Stage, Entry>>>();
        }

        public void AddEntry(int designAssumptionId, Stage stage, BaseStructuralElement element, Entry entry)
        {
            if (!Entries.ContainsKey(element))
                Entries.Add(element, new Dictionary<int, Dictionary<Stage, Entry>>());
            if (!Entries[element].ContainsKey(designAssumptionId))
                Entries[element].Add(designAssumptionId, new Dictionary<Stage, Entry>());
            // A second entry for the same element, id and stage replaces the first, so the last
            // call wins.
            if (!Entries[element][designAssumptionId].ContainsKey(stage))
                Entries[element][designAssumptionId].Add(stage, entry);
            else
                Entries[element][designAssumptionId][stage] = entry;
        }

        /// <summary>
        /// For example, after AddEntry(1, s, e, x), FindEntry(2, s, e) returns null because id 2
        /// has no level under e.
        /// </summary>
        public Entry FindEntry(int designAssumptionId, Stage stage, BaseStructuralElement element)
        {
            if (!Entries.ContainsKey(element))
                return null;
            if (!Entries[element].ContainsKey(designAssumptionId))
                return null;
            if (!Entries[element][designAssumptionId].ContainsKey(stage))
                return null;
            return Entries[element][designAssumptionId][stage];
        }

    }
}
