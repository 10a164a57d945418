/*
 * Lists ten design code options; NONE is 0 and the rest are 1 to 9.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public enum DesignDominium
    {
        NONE,

        ACI_2003,

        ACI_2008,

        EC2_2008,

        EC2_1993,

        ITA_1996_a,

        ITA_1996_b,

        NTC_2008,

        EC2_SERV_CHECKS,

        NTC_SERV_CHECKS
    }
}
