/*
 * One row of the relations popup: title, optional formula control and description. The popup hides
 * and skips measuring a text part equal to String.Empty or a null control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.Component.View
{
    public class SoilEstimateRelation2Row
    {
        public SoilEstimateRelation2Row()
        {
            
        }

        public SoilEstimateRelation2Row(string titleRelation, UserControl formulaControl, string descriptionRelation)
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
