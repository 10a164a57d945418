/*
 * Chooses a slope-stability design section builder by the wizard kind in the supplied data; the
 * model is marked modified only when a builder is chosen, and failure is signalled by a null
 * result plus text in the ref message.
 */
using ParatiePlus.TransferObject;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Provides methods for managing the main model of Paratie Plus.
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        private ParatiePlusModel.Model.ModelObject.DesignSection CreateDefaultSlopeStabilityDesignSection(string name, ref string wizmsg, SlopeStabWizardData wdata = null)
        {
            // The message is cleared first, so any earlier caller text is discarded before
            // appending.
            wizmsg = "";
            // A null wdata makes the switch value null, which falls to default.
            switch (wdata?.Wizard)
            {
                case SlopeStabWizardEnum.EMBANKMENT:
                case SlopeStabWizardEnum.SIMPLE_EMBANKMENT:
                    // The modified flag is set before the builder runs, whatever it returns.
                    SetModelModified(true);
                    return CreateDefaultSlopeStabilityDesignSectionEmbankement(name, ref wizmsg, wdata);
                case SlopeStabWizardEnum.LEVEE:
                    SetModelModified(true);
                    return CreateDefaultSlopeStabilityDesignSectionLevee(name, ref wizmsg, wdata);
                case SlopeStabWizardEnum.SLOPE:
                    SetModelModified(true);
                    return CreateDefaultSlopeStabilityDesignSectionSlope(name, ref wizmsg, wdata);
                default:
                    wizmsg += "Wizard unsucessfully completed. Please check the data.\n";
                    return null;
            }

        }
    }
}
