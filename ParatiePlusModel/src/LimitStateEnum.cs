/*
 * Lists limit states; SERVICE_RARE aliases SERVICE at value 2, so the two names compare equal.
 */
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlusModel.Model
{
    public enum LimitStateEnum
    {
        UNDEFINED,

        ULTIMATE,

        SERVICE,

        GEO,

        SERVICE_FREQUENT,

        SERVICE_PERMANENT,

        SERVICE_RARE = SERVICE
    }
}
