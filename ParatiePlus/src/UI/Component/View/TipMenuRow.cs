/*
 * Data row shaped like SoilEstimateRelation2Row: title, optional formula control and description,
 * set together by the three-argument constructor or one by one, without change notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.View
{
    public class TipMenuRow
    {
        public TipMenuRow()
        {
            
        }

        public TipMenuRow(string titleRelation, UserControl formulaControl, string descriptionRelation)
        {
            TitleRelation = titleRelation;
            DescriptionRelation = descriptionRelation;
            FormulaControl = formulaControl;
        }

        public String TitleRelation { get; set; }

        public String DescriptionRelation { get; set; }

        public UserControl FormulaControl { get; set; }
    }
}
