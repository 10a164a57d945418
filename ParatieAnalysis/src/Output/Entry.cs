/*
 * Maps one XML entry element of solver results onto an object whose properties hold that element's
 * children, read and written by DataContractSerializer through the data-contract attributes. Each
 * Name value fixes a child's XML name apart from its property name, and each Order value fixes
 * where that child must stand in the sequence. The copy constructor produces a second object with
 * the same values. Soil result properties also carry an Alias key beside their XML name.
 */
using System.Runtime.Serialization;
using ParatieAnalysis.Utils;
using log4net;

namespace ParatieAnalysis.Output
{
    /// <summary>
    /// One record of the solver XML output; every field but Iterations is kept as the raw text and
    /// parsed later.
    /// </summary>
    [DataContractAttribute(Name = "entry", Namespace = "")]
    public class Entry
    {
        /// <summary>
        /// Serves code that builds an entry by hand; DataContractSerializer creates instances
        /// without running any constructor, so logic added here does not reach deserialized
        /// entries.
        /// </summary>
        public Entry() {}

        /// <summary>
        /// Field-by-field copy of the values as strings.
        /// </summary>
        public Entry(Entry entry)
        {
            // Copies all 71 data members, one assignment each, listed by name rather than by
            // Order; the setters are independent, so the order of these lines does not matter.
            // Strings are immutable, so sharing their references keeps the two objects
            // independent, and Iterations is copied by value. A null argument throws on this first
            // access. A member added to the class must also be added here, or copies leave it at
            // its default.
            Axial = entry.Axial;
            AxialLeftLeg = entry.AxialLeftLeg;
            AxialRightLeg = entry.AxialRightLeg;
            Behavior = entry.Behavior;
            Cohesion = entry.Cohesion;
            Convergence = entry.Convergence;
            CwallMoment = entry.CwallMoment;
            Ddd = entry.Ddd;
            Edispl = entry.Edispl;
            Efactor = entry.Efactor;
            Force = entry.Force;
            Gradient = entry.Gradient;
            HoopForce = entry.HoopForce;
            Iterations = entry.Iterations;
            JointPlasticDeformation = entry.JointPlasticDeformation;
            JointUnitShearForce = entry.JointUnitShearForce;
            Ka = entry.Ka;
            Kacv = entry.Kacv;
            Kapeak = entry.Kapeak;
            Kp = entry.Kp;
            Kpcv = entry.Kpcv;
            Kppeak = entry.Kppeak;
            Maximum_allowable_thrust = entry.Maximum_allowable_thrust;
            Minimum_allowable_thrust = entry.Minimum_allowable_thrust;
            Moment = entry.Moment;
            Moment_a = entry.Moment_a;
            Moment_b = entry.Moment_b;
            Nature = entry.Nature;
            OneLegMoment = entry.OneLegMoment;
            OneLegShear = entry.OneLegShear;
            Peq = entry.Peq;
            Pore = entry.Pore;
            Pore_pressure_thrust = entry.Pore_pressure_thrust;
            Shear = entry.Shear;
            Shear_a = entry.Shear_a;
            Shear_b = entry.Shear_b;
            Sighmax = entry.Sighmax;
            Sigmah = entry.Sigmah;
            Sigmav = entry.Sigmav;
            Sigvmax = entry.Sigvmax;
            State = entry.State;
            Step = entry.Step;
            Sua = entry.Sua;
            Sup = entry.Sup;
            Adhesion = entry.Adhesion;
            Appcohea = entry.Appcohea;
            Appcohep = entry.Appcohep;
            Surcharge = entry.Surcharge;
            Xq1 = entry.Xq1;
            Xq2 = entry.Xq2;
            Q1 = entry.Q1;
            Q2 = entry.Q2;
            True_effective_thrust = entry.True_effective_thrust;
            True_total_thrust = entry.True_total_thrust;
            Ufactor = entry.Ufactor;
            Ustar = entry.Ustar;
            Xmom = entry.Xmom;
            Ydispl = entry.Ydispl;
            YdisplSlave = entry.YdisplSlave;
            Yrea = entry.Yrea;
            Z = entry.Z;
            Zcoord = entry.Zcoord;
            Zdispl = entry.Zdispl;
            ZdisplSlave = entry.ZdisplSlave;
            Evc = entry.Evc;
            Eur = entry.Eur;
            Ztau = entry.Ztau;
            Kvc = entry.Kvc;
            Kur = entry.Kur;
            Eu = entry.Eu;
            Ku = entry.Ku;
        }

        /// <summary>
        /// DataContractSerializer expects members in Order sequence; when reading, an element out
        /// of that sequence is skipped and its property stays at its default.
        /// </summary>
        [DataMemberAttribute(Name = "step", Order = 1)]
        public string Step { get; set; }

        /// <summary>
        /// Only numeric member, so a non-integer iterations element makes deserialization fail
        /// instead of being stored as text.
        /// </summary>
        [DataMemberAttribute(Name = "iterations", Order = 2)]
        public int Iterations { get; set; }

        /// <summary>
        /// Order values run from 1 to 71 with no gaps. A new member placed between two existing
        /// ones needs the later ones renumbered. Two members with equal Order are sorted by data
        /// member name, which would change the sequence the reader expects.
        /// </summary>
        [DataMemberAttribute(Name = "convergence", Order = 3)]
        public string Convergence { get; set; }

        /// <summary>
        /// The element z and the later zcoord at Order 27 are separate members, each filled only
        /// from its own element name.
        /// </summary>
        [DataMemberAttribute(Name = "z", Order = 4)]
        public string Z { get; set; }

        [DataMemberAttribute(Name = "ydispl", Order = 5)]
        public string Ydispl { get; set; }

        [DataMemberAttribute(Name = "ydispl_slave", Order = 6)]
        public string YdisplSlave { get; set; }

        [DataMemberAttribute(Name = "ddd", Order = 7)]
        public string Ddd { get; set; }

        [DataMemberAttribute(Name = "yrea", Order = 8)]
        public string Yrea { get; set; }

        [DataMemberAttribute(Name = "xmom", Order = 9)]
        public string Xmom { get; set; }

        [DataMemberAttribute(Name = "one_leg_moment", Order = 10)]
        public string OneLegMoment { get; set; }

        [DataMemberAttribute(Name = "one_leg_shear", Order = 11)]
        public string OneLegShear { get; set; }

        [DataMemberAttribute(Name = "axial_left_leg", Order = 12)]
        public string AxialLeftLeg { get; set; }

        [DataMemberAttribute(Name = "axial_right_leg", Order = 13)]
        public string AxialRightLeg { get; set; }

        [DataMemberAttribute(Name = "cwall_moment", Order = 14)]
        public string CwallMoment { get; set; }

        [DataMemberAttribute(Name = "joint_unit_shear_force", Order = 15)]
        public string JointUnitShearForce { get; set; }

        [DataMemberAttribute(Name = "joint_plastic_deformation", Order = 16)]
        public string JointPlasticDeformation { get; set; }


        /// <summary>
        /// The Alias attributes tag soil result fields with keys; only fields carrying one have a
        /// key.
        /// </summary>
        [Alias("SOIL_FORCE")]
        [DataMemberAttribute(Name = "force", Order = 17)]
        public string Force { get; set; }

        /// <summary>
        /// Moment, Shear and HoopForce carry no Alias, so unlike Force they get no key even though
        /// they sit in the same block.
        /// </summary>
        [DataMemberAttribute(Name = "moment", Order = 18)]
        public string Moment { get; set; }

        [DataMemberAttribute(Name = "shear", Order = 19)]
        public string Shear { get; set; }

        /// <summary>
        /// The XML name hoop differs from the property name HoopForce, so any search for the
        /// element in output files should use the Name string.
        /// </summary>
        [DataMemberAttribute(Name = "hoop", Order = 20)]
        public string HoopForce { get; set; }

        [Alias("SOIL_EDISPL")]
        [DataMemberAttribute(Name = "edispl", Order = 21)]
        public string Edispl { get; set; }

        /// <summary>
        /// XML names carry hyphens or underscores and differ from the property names, so renaming a
        /// property is safe but changing Name breaks reading existing files.
        /// </summary>
        [Alias("SOIL_SIGMAV")]
        [DataMemberAttribute(Name = "sigma-v", Order = 22)]
        public string Sigmav { get; set; }

        [Alias("SOIL_SIGMAH")]
        [DataMemberAttribute(Name = "sigma-h", Order = 23)]
        public string Sigmah { get; set; }

        /// <summary>
        /// The -max elements are separate from sigma-v and sigma-h and, unlike those two, carry no
        /// Alias.
        /// </summary>
        [DataMemberAttribute(Name = "sigv-max", Order = 24)]
        public string Sigvmax { get; set; }

        [DataMemberAttribute(Name = "sigh-max", Order = 25)]
        public string Sighmax { get; set; }

        [Alias("SOIL_STATE")]
        [DataMemberAttribute(Name = "state", Order = 26)]
        public string State { get; set; }

        [DataMemberAttribute(Name = "zcoord", Order = 27)]
        public string Zcoord { get; set; }

        /// <summary>
        /// Ka and Kp are tagged, while kacv, kpcv, kapeak and kppeak below are not, so only two of
        /// these six coefficients have keys.
        /// </summary>
        [Alias("SOIL_KA")]
        [DataMemberAttribute(Name = "ka", Order = 28)]
        public string Ka { get; set; }

        [Alias("SOIL_KP")]
        [DataMemberAttribute(Name = "kp", Order = 29)]
        public string Kp { get; set; }

        [Alias("SOIL_COHESION")]
        [DataMemberAttribute(Name = "cohesion", Order = 30)]
        public string Cohesion { get; set; }

        [Alias("SOIL_PORE")]
        [DataMemberAttribute(Name = "pore", Order = 31)]
        public string Pore { get; set; }

        [Alias("SOIL_GRADIENT")]
        [DataMemberAttribute(Name = "gradient", Order = 32)]
        public string Gradient { get; set; }

        [DataMemberAttribute(Name = "behavior", Order = 33)]
        public string Behavior { get; set; }

        [Alias("SOIL_USTAR")]
        [DataMemberAttribute(Name = "ustar", Order = 34)]
        public string Ustar { get; set; }

        [DataMemberAttribute(Name = "nature", Order = 35)]
        public string Nature { get; set; }

        [DataMemberAttribute(Name = "kacv", Order = 36)]
        public string Kacv { get; set; }

        [DataMemberAttribute(Name = "kpcv", Order = 37)]
        public string Kpcv { get; set; }

        [DataMemberAttribute(Name = "kapeak", Order = 38)]
        public string Kapeak { get; set; }

        [DataMemberAttribute(Name = "kppeak", Order = 39)]
        public string Kppeak { get; set; }

        /// <summary>
        /// The hyphenated e-factor and u-factor map to Efactor and Ufactor. The hyphen exists only
        /// in Name, and neither member is tagged.
        /// </summary>
        [DataMemberAttribute(Name = "e-factor", Order = 40)]
        public string Efactor { get; set; }

        [DataMemberAttribute(Name = "u-factor", Order = 41)]
        public string Ufactor { get; set; }

        [Alias("SOIL_PEQ")]
        [DataMemberAttribute(Name = "peq", Order = 42)]
        public string Peq { get; set; }

        /// <summary>
        /// A key cannot be built from the XML name by a simple case change: su-a becomes SOIL_SU_A
        /// here, and appcohea below becomes SOIL_APPCOHE_A with an inserted underscore.
        /// </summary>
        [Alias("SOIL_SU_A")]
        [DataMemberAttribute(Name = "su-a", Order = 43)]
        public string Sua { get; set; }

        [Alias("SOIL_SU_P")]
        [DataMemberAttribute(Name = "su-p", Order = 44)]
        public string Sup { get; set; }

        [Alias("SOIL_ADHESION")]
        [DataMemberAttribute(Name = "adhesion", Order = 45)]
        public string Adhesion { get; set; }

        [Alias("SOIL_APPCOHE_A")]
        [DataMemberAttribute(Name = "appcohea", Order = 46)]
        public string Appcohea { get; set; }

        [Alias("SOIL_APPCOHE_P")]
        [DataMemberAttribute(Name = "appcohep", Order = 47)]
        public string Appcohep { get; set; }
        
        /// <summary>
        /// The thrust members and the -a/-b pairs from here through Order 56 carry no Alias. Their
        /// property names keep the underscores of the XML names, but the Name strings still decide
        /// the mapping.
        /// </summary>
        [DataMemberAttribute(Name = "true_effective_thrust", Order = 48)]
        public string True_effective_thrust { get;  set; }

        [DataMemberAttribute(Name = "pore_pressure_thrust", Order = 49)]
        public string Pore_pressure_thrust { get;  set; }

        [DataMemberAttribute(Name = "true_total_thrust", Order = 50)]
        public string True_total_thrust { get;  set; }

        [DataMemberAttribute(Name = "minimum_allowable_thrust", Order = 51)]
        public string Minimum_allowable_thrust { get;  set; }

        [DataMemberAttribute(Name = "maximum_allowable_thrust", Order = 52)]
        public string Maximum_allowable_thrust { get;  set; }

        /// <summary>
        /// The XML name shear-a uses a hyphen while the property Shear_a uses an underscore, so the
        /// two spellings must not be swapped in Name.
        /// </summary>
        [DataMemberAttribute(Name = "shear-a", Order = 53)]
        public string Shear_a { get;  set; }

        [DataMemberAttribute(Name = "shear-b", Order = 54)]
        public string Shear_b { get;  set; }

        [DataMemberAttribute(Name = "moment-a", Order = 55)]
        public string Moment_a { get;  set; }

        [DataMemberAttribute(Name = "moment-b", Order = 56)]
        public string Moment_b { get;  set; }

        [DataMemberAttribute(Name = "axial", Order = 57)]
        public string Axial { get;  set; }

        /// <summary>
        /// Surcharge, xq1, xq2, q1 and q2 follow one another as Orders 58 to 62. Input listing them
        /// in another sequence has the out-of-place ones skipped.
        /// </summary>
        [DataMemberAttribute(Name = "surcharge", Order = 58)]
        public string Surcharge { get;  set; }

        [DataMemberAttribute(Name = "xq1", Order = 59)]
        public string Xq1 { get;  set; }

        [DataMemberAttribute(Name = "xq2", Order = 60)]
        public string Xq2 { get;  set; }

        [DataMemberAttribute(Name = "q1", Order = 61)]
        public string Q1 { get;  set; }

        [DataMemberAttribute(Name = "q2", Order = 62)]
        public string Q2 { get;  set; }

        /// <summary>
        /// zdispl is at Order 63, far from ydispl at Order 5, so in the XML the two displacement
        /// directions are not adjacent.
        /// </summary>
        [DataMemberAttribute(Name = "zdispl", Order = 63)]
        public string Zdispl { get;  set; }

        [DataMemberAttribute(Name = "zdispl_slave", Order = 64)]
        public string ZdisplSlave { get;  set; }

        /// <summary>
        /// Every member from z-tau through winku is tagged.
        /// </summary>
        [Alias("SOIL_ZTAU")]
        [DataMemberAttribute(Name = "z-tau", Order = 65)]
        public string Ztau { get;  set; }

        [Alias("SOIL_EVC")]
        [DataMemberAttribute(Name = "evc", Order = 66)]
        public string Evc { get;  set; }

        [Alias("SOIL_EUR")]
        [DataMemberAttribute(Name = "eur", Order = 67)]
        public string Eur { get;  set; }

        /// <summary>
        /// The XML names winkvc, winkur and winku map to Kvc, Kur and Ku, and their keys follow the
        /// property names; for example, winkvc gives SOIL_KVC.
        /// </summary>
        [Alias("SOIL_KVC")]
        [DataMemberAttribute(Name = "winkvc", Order = 68)]
        public string Kvc { get;  set; }

        [Alias("SOIL_KUR")]
        [DataMemberAttribute(Name = "winkur", Order = 69)]
        public string Kur { get;  set; }

        [Alias("SOIL_EU")]
        [DataMemberAttribute(Name = "eu", Order = 70)]
        public string Eu { get;  set; }

        /// <summary>
        /// Ku has the highest Order, 71. A member appended after it should take 72 so that existing
        /// files, whose sequence ends here, still read the same way.
        /// </summary>
        [Alias("SOIL_KU")]
        [DataMemberAttribute(Name = "winku", Order = 71)]
        public string Ku { get;  set; }

        /// <summary>
        /// Created once for the type. Being static and having no DataMember attribute, it is
        /// neither serialized nor touched by the copy constructor.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(Entry));
    }
}
