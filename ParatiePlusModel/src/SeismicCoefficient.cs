/*
 * Holds three seismic option enums: pushover damping criteria, automatic or manual method, and
 * three manual modes, each valued from 0.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model
{
    public enum SeismicPushoverDampingCriteriaEnum
    {
        NOT_PLASTIC_ACCUMULATIVE,
        PLASTIC_ACCUMULATIVE
    }

    public enum SeismicMethodEnum
    {
        AUTOMATIC,
        MANUAL

    }

    public enum SeismicManualModeEnum
    {
        WOOD,
        MONONOBE_OKABE,
        SEMIRIGID
    }
}
