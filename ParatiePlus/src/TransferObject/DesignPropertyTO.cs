/*
 * Moves the project design options between a DesignProperty model object and a transfer object
 * that derives from it. CreateTO copies a model object into the transfer form and CreateMO copies
 * it back. Clone makes a further transfer object with the same Id, and EqualsByContent compares
 * the members one by one. The list properties supply the enum values shown in the options dialog's
 * combo boxes. Each of these four methods writes out the member list by hand, so a member added to
 * DesignProperty must be added to all four: a member left out of one is either dropped during
 * conversion or cloning, or ignored by the comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// DesignPropertyTO
    /// E' una classe in cui vengono salvati tutti gli attributi della classe DesignProperty tranne le copie di sè stessa
    /// metodi :  
    ///     - CreateTO : crea un oggetto TO a partire da un oggetto MO
    ///     - CreateMO : crea un oggetto MO a partire da un oggetto TO
    ///     - EqualsByContent : controlla l'uguaglianza per contenuto, ovvero l'uguaglianza degli attributi
    ///     - Clone : clona l'oggetto
    /// </summary>
    public class DesignPropertyTO : DesignProperty
    {
        #region Constructors

        /// <summary>
        /// Leaves every member at whatever the DesignProperty base sets by default; Clone and
        /// CreateTO use the id constructor instead, so that the Id is carried over.
        /// </summary>
        public DesignPropertyTO()
        {
        }

        /// <summary>
        /// Passes the id to the DesignProperty base, which is how Clone and CreateTO give the new
        /// object the same Id as its source.
        /// </summary>
        public DesignPropertyTO(int id) : base(id) { }


        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Propietà che restituisce una lista di ConcreteDesignDominium a partire dall'enumerazione di ConcreteDesignDominium
        /// Viene utilizzata nella ComboBox di ConcreteDesignDominium in DesignProperty che si trova nella finestra di dialogo "Opzioni progetto"
        /// </summary>
        public List<ConcreteDesignDominium> ConcreteCodeList
        {
            get
            {
                // Enum.GetValues returns an untyped Array holding the constants in order of their
                // underlying values, and Cast turns it into a typed sequence; a new list is built
                // on every read, so a caller that changes the returned list affects nothing else.
                return Enum.GetValues(typeof(ConcreteDesignDominium)).Cast<ConcreteDesignDominium>().ToList();
            }
        }
        /// <summary>
        /// Propietà che restituisce una lista di SteelDesignDominium a partire dall'enumerazione di SteelDesignDominium
        /// Viene utilizzata nella ComboBox di SteelDesignDominium in DesignProperty che si trova nella finestra di dialogo "Opzioni progetto"
        /// </summary>
        public List<SteelDesignDominium> SteelCodeList
        {
            get
            {
                // Same pattern as ConcreteCodeList: a fresh list of the SteelDesignDominium
                // values, ordered by underlying value and rebuilt on every read.
                return Enum.GetValues(typeof(SteelDesignDominium)).Cast<SteelDesignDominium>().ToList();
            }
        }
        /// <summary>
        /// Propietà che restituisce una lista di TiebackSafetyCode a partire dall'enumerazione di TiebackSafetyCode
        /// Viene utilizzata nella ComboBox di TiebackSafetyCode in DesignProperty che si trova nella finestra di dialogo "Opzioni progetto"
        /// </summary>
        public List<TiebackSafetyCode> TiebackCodeList
        {
            get
            {
                // A fresh list of the TiebackSafetyCode values on each read, in underlying-value
                // order, so the combo box always shows the full set.
                return Enum.GetValues(typeof(TiebackSafetyCode)).Cast<TiebackSafetyCode>().ToList();
            }
        }
        /// <summary>
        /// Propietà che restituisce una lista di GeosyntheticsSafetyCode a partire dall'enumerazione di GeosyntheticsSafetyCode
        /// Viene utilizzata nella ComboBox di GeosyntheticsSafetyCode in DesignProperty che si trova nella finestra di dialogo "Opzioni progetto"
        /// </summary>
        public List<GeosyntheticsSafetyCode> GeosyntheticsCodeList
        {
            get
            {
                // Same pattern for GeosyntheticsSafetyCode; no state is kept between reads.
                return Enum.GetValues(typeof(GeosyntheticsSafetyCode)).Cast<GeosyntheticsSafetyCode>().ToList();
            }
        }
        /// <summary>
        /// Propietà che restituisce una lista di SteelwDetail a partire dall'enumerazione di SteelwDetail
        /// Viene utilizzata nella ComboBox di SteelwDetail in DesignProperty che si trova nella finestra di dialogo "Opzioni progetto"
        /// </summary>
        public List<SteelwDetailLevel> SteelwDetailLevelList
        {
            get
            {
                // Same pattern for SteelwDetailLevel; since these list properties depend only on
                // the enum types, Clone and the converters have nothing to copy for them.
                return Enum.GetValues(typeof(SteelwDetailLevel)).Cast<SteelwDetailLevel>().ToList();
            }
        }
        /// <summary>
        /// Metodo per clonare l'oggetto a partire da un oggetto TO
        /// </summary>
        /// <returns>DesignPropertyTO</returns>
        public DesignPropertyTO Clone()
        {
            // Creates the copy through the id constructor so that it keeps the same Id. The
            // initializer runs after the base constructor, so each listed value overwrites any
            // default that constructor set. Members are assigned directly and no further copying
            // is done here. Any DesignProperty member missing from this list would come back at
            // its default in the clone.
            return new DesignPropertyTO(Id)
            {
                ConcreteDesignDominium = ConcreteDesignDominium,
                SteelDesignDominium = SteelDesignDominium,
                TiebackSafetyCode = TiebackSafetyCode,
                GeosyntheticsSafetyCode = GeosyntheticsSafetyCode,
                IsDivideUltimateWallCapacityActive = IsDivideUltimateWallCapacityActive,
                IsIncludeAxialLoadOnWallActive = IsIncludeAxialLoadOnWallActive,
                WallSafetyFactor = WallSafetyFactor,
                IsTiebackSafetyActive = IsTiebackSafetyActive,
                IsCustomGeoFsActive = IsCustomGeoFsActive,
                TiebackSafetyFactor = TiebackSafetyFactor,
                GeosyntheticsSafetyFactor = GeosyntheticsSafetyFactor,
                IsCustomStrActive = IsCustomStrActive,
                CustomStrFactor = CustomStrFactor,
                Xsi_a3 = Xsi_a3,
                gammaS = gammaS,
                CrackWidthK1 = CrackWidthK1,
                CrackWidthK3 = CrackWidthK3,
                CrackWidthK4 = CrackWidthK4,
                CrackWidthKt = CrackWidthKt,
                SteelwDetailLevel = SteelwDetailLevel,
                CaverQuickLogic = CaverQuickLogic,
                NoTieBackHierarchy = NoTieBackHierarchy,
                Theta = Theta,
                gammaC = gammaC,
                ca_gammaS = ca_gammaS,
                gammaM0 = gammaM0,
                gammaM1 = gammaM1,
                gammaM2 = gammaM2,
                epscc = epscc,
                epscu = epscu,
                epssu = epssu,
                beta = beta,
                alfacc = alfacc,
                BondLengthRatio = BondLengthRatio,
                m = m,
                AxialChecks = AxialChecks,
                ShearChecks = ShearChecks,
                factorFak = factorFak,
                factorFckRare = factorFckRare,
                factorFckFrequent = factorFckFrequent,
                CoefficienteDcore = CoefficienteDcore,
                NoMinimumStirrups = NoMinimumStirrups
            };
        }
        /// <summary>
        /// Metodo per creare un oggetto TO a partire da un oggetto MO
        /// </summary>
        /// <param name="designProperty"></param>
        /// <returns>DesignPropertyTO</returns>
        public static DesignPropertyTO CreateTO(DesignProperty designProperty)
        {
            // Reads designProperty.Id before anything else, so a null argument throws
            // NullReferenceException before any member is copied. The result is a DesignPropertyTO
            // that can also be used as a DesignProperty. It carries the source's Id and the value
            // of every listed member. factorFckFrequent and factorFckRare are assigned in a
            // different order than in Clone, which does not change the result.
            return new DesignPropertyTO(designProperty.Id)
            {
                ConcreteDesignDominium = designProperty.ConcreteDesignDominium,
                SteelDesignDominium = designProperty.SteelDesignDominium,
                TiebackSafetyCode = designProperty.TiebackSafetyCode,
                GeosyntheticsSafetyCode = designProperty.GeosyntheticsSafetyCode,
                IsDivideUltimateWallCapacityActive = designProperty.IsDivideUltimateWallCapacityActive,
                IsIncludeAxialLoadOnWallActive = designProperty.IsIncludeAxialLoadOnWallActive,
                WallSafetyFactor = designProperty.WallSafetyFactor,
                IsTiebackSafetyActive = designProperty.IsTiebackSafetyActive,
                IsCustomGeoFsActive = designProperty.IsCustomGeoFsActive,
                TiebackSafetyFactor = designProperty.TiebackSafetyFactor,
                GeosyntheticsSafetyFactor = designProperty.GeosyntheticsSafetyFactor,
                IsCustomStrActive = designProperty.IsCustomStrActive,
                CustomStrFactor = designProperty.CustomStrFactor,
                Xsi_a3 = designProperty.Xsi_a3,
                gammaS = designProperty.gammaS,
                CrackWidthK1 = designProperty.CrackWidthK1,
                CrackWidthK3 = designProperty.CrackWidthK3,
                CrackWidthK4 = designProperty.CrackWidthK4,
                CrackWidthKt = designProperty.CrackWidthKt,
                SteelwDetailLevel = designProperty.SteelwDetailLevel,
                CaverQuickLogic = designProperty.CaverQuickLogic,
                NoTieBackHierarchy = designProperty.NoTieBackHierarchy,
                Theta = designProperty.Theta,
                gammaC = designProperty.gammaC,
                ca_gammaS = designProperty.ca_gammaS,
                gammaM0 = designProperty.gammaM0,
                gammaM1 = designProperty.gammaM1,
                gammaM2 = designProperty.gammaM2,
                epscc = designProperty.epscc,
                epscu = designProperty.epscu,
                epssu = designProperty.epssu,
                beta = designProperty.beta,
                alfacc = designProperty.alfacc,
                BondLengthRatio = designProperty.BondLengthRatio,
                m = designProperty.m,
                AxialChecks = designProperty.AxialChecks,
                ShearChecks = designProperty.ShearChecks,
                factorFak = designProperty.factorFak,
                factorFckFrequent = designProperty.factorFckFrequent,
                factorFckRare = designProperty.factorFckRare,
                CoefficienteDcore = designProperty.CoefficienteDcore
                ,NoMinimumStirrups= designProperty.NoMinimumStirrups
            };
        }
        /// <summary>
        /// Metodo per creare un oggetto MO a partire da un oggetto TO
        /// </summary>
        /// <param name="designPropertyTO"></param>
        /// <returns>DesignProperty</returns>
        public static DesignProperty CreateMO(DesignPropertyTO designPropertyTO)
        {
            // Does the reverse of CreateTO and returns a plain DesignProperty rather than a
            // transfer object. Because it uses the same member list, CreateMO(CreateTO(p)) gives
            // an object whose Id and listed members match p. A null argument throws when Id is
            // read.
            return new DesignProperty(designPropertyTO.Id)
            {
                ConcreteDesignDominium = designPropertyTO.ConcreteDesignDominium,
                SteelDesignDominium = designPropertyTO.SteelDesignDominium,
                TiebackSafetyCode = designPropertyTO.TiebackSafetyCode,
                GeosyntheticsSafetyCode = designPropertyTO.GeosyntheticsSafetyCode,
                IsDivideUltimateWallCapacityActive = designPropertyTO.IsDivideUltimateWallCapacityActive,
                IsIncludeAxialLoadOnWallActive = designPropertyTO.IsIncludeAxialLoadOnWallActive,
                WallSafetyFactor = designPropertyTO.WallSafetyFactor,
                IsTiebackSafetyActive = designPropertyTO.IsTiebackSafetyActive,
                IsCustomGeoFsActive = designPropertyTO.IsCustomGeoFsActive,
                TiebackSafetyFactor = designPropertyTO.TiebackSafetyFactor,
                GeosyntheticsSafetyFactor = designPropertyTO.GeosyntheticsSafetyFactor,
                IsCustomStrActive = designPropertyTO.IsCustomStrActive,
                CustomStrFactor = designPropertyTO.CustomStrFactor,
                Xsi_a3 = designPropertyTO.Xsi_a3,
                gammaS = designPropertyTO.gammaS,
                CrackWidthK1 = designPropertyTO.CrackWidthK1,
                CrackWidthK3 = designPropertyTO.CrackWidthK3,
                CrackWidthK4 = designPropertyTO.CrackWidthK4,
                CrackWidthKt = designPropertyTO.CrackWidthKt,
                SteelwDetailLevel = designPropertyTO.SteelwDetailLevel,
                CaverQuickLogic = designPropertyTO.CaverQuickLogic,
                NoTieBackHierarchy = designPropertyTO.NoTieBackHierarchy,
                Theta = designPropertyTO.Theta,
                gammaC = designPropertyTO.gammaC,
                ca_gammaS = designPropertyTO.ca_gammaS,
                gammaM0 = designPropertyTO.gammaM0,
                gammaM1 = designPropertyTO.gammaM1,
                gammaM2 = designPropertyTO.gammaM2,
                epscc = designPropertyTO.epscc,
                epscu = designPropertyTO.epscu,
                epssu = designPropertyTO.epssu,
                beta = designPropertyTO.beta,
                alfacc = designPropertyTO.alfacc,
                BondLengthRatio = designPropertyTO.BondLengthRatio,
                m = designPropertyTO.m,
                AxialChecks = designPropertyTO.AxialChecks,
                ShearChecks = designPropertyTO.ShearChecks,
                factorFak = designPropertyTO.factorFak,
                factorFckRare = designPropertyTO.factorFckRare,
                factorFckFrequent = designPropertyTO.factorFckFrequent,
                CoefficienteDcore = designPropertyTO.CoefficienteDcore,
                NoMinimumStirrups= designPropertyTO.NoMinimumStirrups
            };
        }
        /// <summary>
        /// Metodo per controllare l'uguaglianza per contenuto, ovvero l'uguaglianza degli attributi
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns>True se sono uguali, False altrimenti</returns>
        public bool EqualsByContent(DesignPropertyTO otherObject)
        {
            // Confrontiamo anche values di tipo base
            if (otherObject is null)
                return false;

            // Confrontiamo tutti i campi
            if (this.ConcreteDesignDominium != otherObject.ConcreteDesignDominium)
                return false;

            // Each check returns false at the first member that differs and looks at no further
            // members, so the order of the checks affects only how much work is done, never the
            // result.
            if (this.SteelDesignDominium != otherObject.SteelDesignDominium)
                return false;

            if (this.TiebackSafetyCode != otherObject.TiebackSafetyCode)
                return false;

            if (this.GeosyntheticsSafetyCode != otherObject.GeosyntheticsSafetyCode)
                return false;

            // The on/off flags are compared as values, so two objects whose only difference is one
            // flag are reported as different.
            if (this.IsDivideUltimateWallCapacityActive != otherObject.IsDivideUltimateWallCapacityActive)
                return false;

            if (this.IsIncludeAxialLoadOnWallActive != otherObject.IsIncludeAxialLoadOnWallActive)
                return false;

            // Compared with the != operator of the member's own type; no tolerance is applied
            // here, so any difference that operator reports counts.
            if (this.WallSafetyFactor != otherObject.WallSafetyFactor)
                return false;

            if (this.IsTiebackSafetyActive != otherObject.IsTiebackSafetyActive)
                return false;

            if (this.IsCustomGeoFsActive != otherObject.IsCustomGeoFsActive)
                return false;

            // TiebackSafetyFactor is compared whatever IsTiebackSafetyActive holds, so two objects
            // with that flag off still differ when only this factor differs.
            if (this.TiebackSafetyFactor != otherObject.TiebackSafetyFactor)
                return false;

            // Likewise compared regardless of the flags above, so a different
            // GeosyntheticsSafetyFactor alone makes the objects unequal.
            if (this.GeosyntheticsSafetyFactor != otherObject.GeosyntheticsSafetyFactor)
                return false;

            if (this.IsCustomStrActive != otherObject.IsCustomStrActive)
                return false;

            // CustomStrFactor is compared even when IsCustomStrActive is false in both objects, so
            // a difference in this factor alone still returns false.
            if (this.CustomStrFactor != otherObject.CustomStrFactor)
                return false;

            if (this.Xsi_a3 != otherObject.Xsi_a3)
                return false;

            // gammaS and ca_gammaS are separate members and each is checked on its own; a match on
            // one says nothing about the other.
            if (this.gammaS != otherObject.gammaS)
                return false;

            if (this.CrackWidthK1 != otherObject.CrackWidthK1)
                return false;

            if (this.CrackWidthK3 != otherObject.CrackWidthK3)
                return false;

            if (this.CrackWidthK4 != otherObject.CrackWidthK4)
                return false;

            if (this.CrackWidthKt != otherObject.CrackWidthKt)
                return false;

            if (this.SteelwDetailLevel != otherObject.SteelwDetailLevel)
                return false;

            if (this.CaverQuickLogic != otherObject.CaverQuickLogic)
                return false;

            if (this.NoTieBackHierarchy != otherObject.NoTieBackHierarchy)
                return false;

            if (this.Theta != otherObject.Theta)
                return false;

            if (this.gammaC != otherObject.gammaC)
                return false;

            if (this.ca_gammaS != otherObject.ca_gammaS)
                return false;

            // The three gammaM members are checked separately, so a change to any one of them
            // makes the objects differ.
            if (this.gammaM0 != otherObject.gammaM0)
                return false;

            if (this.gammaM1 != otherObject.gammaM1)
                return false;
            if (this.gammaM2 != otherObject.gammaM2)
                return false;

            // epscc, epscu and epssu are each compared directly with no link between them, so a
            // difference in any one of them is enough.
            if (this.epscc != otherObject.epscc)
                return false;

            if (this.epscu != otherObject.epscu)
                return false;
            if (this.epssu != otherObject.epssu)
                return false;

            if (this.beta != otherObject.beta)
                return false;

            if (this.alfacc != otherObject.alfacc)
                return false;

            if (this.BondLengthRatio != otherObject.BondLengthRatio)
                return false;

            if (this.m != otherObject.m)
                return false;

            // AxialChecks and ShearChecks go through the same != comparison as the numeric members
            // above.
            if (this.AxialChecks != otherObject.AxialChecks)
                return false;
            if (this.ShearChecks != otherObject.ShearChecks)
                return false;

            if (this.factorFak != otherObject.factorFak)
                return false;

            // factorFckFrequent is checked before factorFckRare here, which is the opposite of
            // their order in Clone and CreateMO; the order has no effect on the outcome.
            if (this.factorFckFrequent != otherObject.factorFckFrequent)
                return false;

            if (this.factorFckRare != otherObject.factorFckRare)
                return false;
            // NoMinimumStirrups and CoefficienteDcore are checked in the reverse of the order used
            // by Clone, CreateTO and CreateMO, which likewise does not affect the result.
            if (this.NoMinimumStirrups != otherObject.NoMinimumStirrups)
                return false;
            if (this.CoefficienteDcore != otherObject.CoefficienteDcore)
                return false;

            // Reached only when every checked member matches. Id is not among the checked members,
            // so two objects with different Ids but the same settings count as equal by content.
            // The list properties are not compared either, since they hold the same enum values
            // for every instance.
            return true;
        }
        #endregion Public Methods




    }
}
