/*
 * Creates a new Entry and assigns each listed property from the source in one object initializer,
 * so the result is a distinct row whose values start equal to the source's. GetForceIncrement
 * relies on this: it clones a row, then overwrites only its load fields with differences, leaving
 * the row it was given untouched. Properties are assigned, not deep-copied, so any mutable object
 * a property refers to is shared by both rows.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;

namespace ParatieAnalysis.Utils
{
    /// <summary>
    /// Makes a shallow field-by-field copy of a result row so that one copy can be edited while the
    /// other stays unchanged.
    /// </summary>
    public class CloneUtils
    {
        /// <summary>
        /// entry must not be null, because every property is read from it directly and the first
        /// read would throw. The initializer needs Entry to have a parameterless constructor and
        /// settable properties. That constructor runs first, and the listed assignments then
        /// replace whatever it set, so only properties missing from this list keep constructor
        /// values. Comparing this list against Entry's members is the way to spot one that has been
        /// left out.
        /// </summary>
        public static Entry CloneEntry(Entry entry)
        {
            // A field added to Entry must be added here too, or the copy will leave it at its
            // default.
            return new Entry
            {
                Axial = entry.Axial,
                AxialLeftLeg = entry.AxialLeftLeg,
                AxialRightLeg = entry.AxialRightLeg,
                Behavior = entry.Behavior,
                Cohesion = entry.Cohesion,
                Convergence = entry.Convergence,
                CwallMoment = entry.CwallMoment,
                Ddd = entry.Ddd,
                Edispl = entry.Edispl,
                Efactor = entry.Efactor,
                Force = entry.Force,
                Gradient = entry.Gradient,
                HoopForce = entry.HoopForce,
                Iterations = entry.Iterations,
                JointPlasticDeformation = entry.JointPlasticDeformation,
                JointUnitShearForce = entry.JointUnitShearForce,
                Ka = entry.Ka,
                Kacv = entry.Kacv,
                Kapeak = entry.Kapeak,
                Kp = entry.Kp,
                Kpcv = entry.Kpcv,
                Kppeak = entry.Kppeak,
                Maximum_allowable_thrust = entry.Maximum_allowable_thrust,
                Minimum_allowable_thrust = entry.Minimum_allowable_thrust,
                Moment = entry.Moment,
                Moment_a = entry.Moment_a,
                Moment_b = entry.Moment_b,
                Nature = entry.Nature,
                OneLegMoment = entry.OneLegMoment,
                OneLegShear = entry.OneLegShear,
                Peq = entry.Peq,
                Pore = entry.Pore,
                Pore_pressure_thrust = entry.Pore_pressure_thrust,
                Shear = entry.Shear,
                Shear_a = entry.Shear_a,
                Shear_b = entry.Shear_b,
                Sighmax = entry.Sighmax,
                Sigmah = entry.Sigmah,
                Sigmav = entry.Sigmav,
                Sigvmax = entry.Sigvmax,
                State = entry.State,
                Step = entry.Step,
                Sua = entry.Sua,
                Sup = entry.Sup,
                Adhesion = entry.Adhesion,
                Appcohea = entry.Appcohea,
                Appcohep = entry.Appcohep,
                Surcharge = entry.Surcharge,
                Xq1 = entry.Xq1,
                Xq2 = entry.Xq2,
                Q1 = entry.Q1,
                Q2 = entry.Q2,
                True_effective_thrust = entry.True_effective_thrust,
                True_total_thrust = entry.True_total_thrust,
                Ufactor = entry.Ufactor,
                Ustar = entry.Ustar,
                Xmom = entry.Xmom,
                Ydispl = entry.Ydispl,
                YdisplSlave = entry.YdisplSlave,
                Yrea = entry.Yrea,
                Z = entry.Z,
                Zcoord = entry.Zcoord,
                Zdispl = entry.Zdispl,
                ZdisplSlave = entry.ZdisplSlave,
                Ztau = entry.Ztau,
                Evc = entry.Evc,
                Eur = entry.Eur,
                Kvc = entry.Kvc,
                Kur = entry.Kur,
                Eu = entry.Eu,
                Ku = entry.Ku
            };
        }
    }
}
