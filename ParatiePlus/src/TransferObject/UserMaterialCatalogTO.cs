using System;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object del catalogo dei materiali utente.
    /// </summary>
    public class UserMaterialCatalogTO
    {
        #region construttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public UserMaterialCatalogTO()
        {
            // Starts with an empty list so a new catalogue has no null Materials.
            Materials = new List<UserMaterial>();
        } //constructor

        #endregion construttori

        #region metodi

        #region proprietà

        /// <summary>
        /// Sistema di unità di misura del catalogo
        /// </summary>
        public UomSystemEnum Uom { get; set; }

        /// <summary>
        /// Materials of the catalogue, held as model objects; Uom tells which unit system their
        /// values use.
        /// </summary>
        public List<UserMaterial> Materials { get; set; }

        #endregion proprietà

        #endregion metodi
    } //class
} //namespace
