/*
 * Holds rows of soil-layer data, each tied to a stage and its design section, for a view model,
 * and compares two row lists by their content. Each row keeps the layer's original soil next to a
 * modified soil, plus flags and localized labels for which wall side and which role (drive or
 * resist) the layer sits on.
 */
using System;
using System.Windows;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.ViewModel
{
    public class TBRowsSoilLayer : List<TBRowSoilLayer>
    {
        public TBRowsSoilLayer()
        {

        }

        /// <summary>
        /// Order-sensitive: rows are matched by index, so the same rows in a different order
        /// compare unequal, and a count mismatch returns false before any row is checked.
        /// </summary>
        public bool EqualByContent(TBRowsSoilLayer list)
        {
            if (this.Count != list.Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].EqualByContent(list[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class TBRowSoilLayer
    {
        public TBRowSoilLayer()
        {
            // Only the modified soil gets a fresh guid here; the stage, section, original soil and
            // layer references stay null.
            ModifiedSoilTO = new SoilTO(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
        }

        public TBRowSoilLayer(Stage stage, SoilLayerTO soilLayerTO, bool left, bool drive, SoilTO modifiedSoilTO)
        {
            Stage = stage;
            DS = stage.Parent;
            SoilTO = SoilTO.CreateTO(soilLayerTO.Soil);
            // The passed-in modified soil object is stored as is, so the caller and this row share
            // it.
            ModifiedSoilTO = modifiedSoilTO;
            SoilLayerTO = SoilLayerTO.Clone(soilLayerTO);
            // The flags always form complementary pairs, e.g. left false and drive true give Right
            // and Drive true, Left and Resist false.
            Left = left ? true : false;
            Right = !left ? true : false;
            Drive = drive ? true : false;
            Resist = !drive ? true : false;
            StageName = Stage.Name;
            DSName = DS.Name;
            SoilName = SoilTO.Name;
            WallOrientation = left ? SoilLayerStageDependentDataRes.Left : SoilLayerStageDependentDataRes.Right;
            SideWall = drive ? SoilLayerStageDependentDataRes.Drive : SoilLayerStageDependentDataRes.Resist;
        }

        public DesignSection DS { get; set; }
        public Stage Stage { get; set; }
        public SoilTO SoilTO { get; set; } //terreno originale
        public SoilTO ModifiedSoilTO { get; set; } //terreno modifica
        public SoilLayerTO SoilLayerTO { get; set; }

        public bool Left { get; set; }
        public bool Right { get; set; }
        public bool Drive { get; set; }
        public bool Resist { get; set; }

        public string StageName { get; set; }
        public string DSName { get; set; }
        public string SoilName { get; set; }
        public string WallOrientation { get; set; }
        public string SideWall { get; set; }

        /// <summary>
        /// Stage and DS use the != operator, the three soil objects compare by content, then the
        /// four flags; the display strings are not compared.
        /// </summary>
        public bool EqualByContent(TBRowSoilLayer row)
        {
            if (this.Stage != row.Stage)
            {
                return false;
            }
            if (this.DS != row.DS)
            {
                return false;
            }
            if (!this.SoilTO.EqualsByContent(row.SoilTO))
            {
                return false;
            }
            if (!this.SoilLayerTO.EqualsByContent(row.SoilLayerTO))
            {
                return false;
            }
            if (!this.ModifiedSoilTO.EqualsByContent(row.ModifiedSoilTO))
            {
                return false;
            }
            if (this.Left != row.Left)
            {
                return false;
            }
            if (this.Right != row.Right)
            {
                return false;
            }
            if (this.Drive != row.Drive)
            {
                return false;
            }
            if (this.Resist != row.Resist)
            {
                return false;
            }
            return true;
        }
    }
}
