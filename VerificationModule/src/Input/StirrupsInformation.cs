/*
 * Wraps a list of ShearReinforcement items; the list is null until set.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace VerificationModule.Input
{

    public class StirrupsInformation
    {
        public List<ShearReinforcement> Stirrups { get; set; }
    }
}
