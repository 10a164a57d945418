/*
 * Enumerates variable names as members without explicit values, so each member's number is its
 * position from zero: GAMMAD is 0 and D_KPEW is 52. Reordering or inserting members renumbers
 * everything after that point.
 */
namespace ParatieAnalysis.Input
{
    public enum ChangeVarNames
    {
        GAMMAD,
        GAMMAB,
        GAMMAW,
        U_COHE,
        D_COHE,
        U_ADHESION,
        D_ADHESION,
        U_FRICT,
        D_FRICT,
        U_KA,
        D_KA,
        U_KP,
        D_KP,
        U_PERM,
        D_PERM,
        U_STIFAC,
        D_STIFAC,
        U_BEHAVI,
        D_BEHAVI,
        U_PHICV,
        D_PHICV,
        U_KACV,
        D_KACV,
        U_KPCV,
        D_KPCV,
        U_PHIPEA,
        D_PHIPEA,
        U_KAPEAK,
        D_KAPEAK,
        U_KPPEAK,
        D_KPPEAK,
        /// <summary>
        /// The SU, EU and APPC groups list both U_ forms before both D_ forms, unlike the
        /// alternating U_/D_ pairs around them.
        /// </summary>
        U_SU,
        U_DSU,
        D_SU,
        D_DSU,
        U_EU,
        U_DEU,
        D_EU,
        D_DEU,
        U_APPC,
        U_DAPPC,
        D_APPC,
        D_DAPPC,
        U_KWU,
        D_KWU,
        U_KAED,
        D_KAED,
        U_KAEW,
        D_KAEW,
        U_KPED,
        D_KPED,
        U_KPEW,
        D_KPEW
    }
}
