/*
 * Four unit systems; M_KN_S_K is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum UomSystemEnum
    {
        M_KN_S_K,

        CM_KN_S_K,

        IN_LB_S_K,

        FT_KIPS_S_F,
    }
}
