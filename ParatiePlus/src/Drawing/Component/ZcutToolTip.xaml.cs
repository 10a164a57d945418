/*
 * Tooltip canvas for the Zcut quota of a stage that also shows the nearest active Zcut quotas in
 * the stages before and after it. Setting ZcutTO displays its quota beside the original.
 * FindLastQuote and FindNextQuote then walk the stage list of Stage.Parent and read each stage's
 * Zcut from the analysis property's stage-dependent data. Stage and OriginalZcutTO therefore have
 * to be set before ZcutTO. A neighbouring quota counts only if its Zcut exists, is active and
 * holds a value; when none does, its label and value are collapsed.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per ZcutToolTip.xaml
    /// </summary>
    public partial class ZcutToolTip : Canvas
    {
        #region Fields

        Stage _stage;
        Dictionary<Stage, AnalysisPropertyStageDependentData> _originalDictionary;
        ZcutTO _originalZcutTO;
        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        public ZcutToolTip()
        {
            InitializeComponent();            

        }
        /// <summary>
        /// Title visibility
        /// </summary>
        public string Title
        {
            set
            {
                TextTitle.Content = value;
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Stage
        /// </summary>
        public Stage Stage 
        {
            get { return _stage; }
            set
            {
                _stage = value;
            }
        }

        /// <summary>
        /// Original dictionary
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> OriginalDictionary
        {
            get { return _originalDictionary; }
            set
            {
                // Null values are ignored and the previous dictionary is kept; OriginalZcutTO
                // below follows the same rule.
                if (value != null)
                    _originalDictionary = value; 
            }
        }

        /// <summary>
        /// Original ZcutTO
        /// </summary>
        public ZcutTO OriginalZcutTO
        {
            set
            {
                if (value != null)
                    _originalZcutTO = value;
            }
        }

        /// <summary>
        /// ZcutTO
        /// </summary>
        public ZcutTO ZcutTO
        {
            set
            {
                // The quota is shown first, and only then are the neighbouring stages searched.
                ToolTipUtil.SetValue(QuoteValue, value.Quota, _originalZcutTO.Quota);
                FindLastQuote();
                FindNextQuote();                                                
            }
        }

        /// <summary>
        /// Find last quote
        /// </summary>
        void FindLastQuote()
        {
            // Position of the current stage in its parent's stage list; at the first stage there
            // is no earlier stage to search.
            int index = Stage.Parent.StageList.IndexOf(Stage);
            if (index - 1 >= 0)
            {
                bool foundLastQuote = false;
                double lastquoteValue = 0;
                int startindex = 0;
                // Scans only the stages before the current one, and each match overwrites the
                // value, so the closest earlier stage wins. Example: for the fourth stage, with
                // active quotas of -2 at the first stage and -5 at the third, -5 is shown.
                foreach (Stage currentstage in Stage.Parent.StageList)
                {
                    if (startindex == index)
                        break;
                    // Expects StageAnalysisPropertyDependentData to hold an entry for each stage
                    // visited.
                    if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut != null &&
                        Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Active && Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota != null)
                    {
                        if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota.Value.HasValue)
                        {
                            foundLastQuote = true;
                            lastquoteValue = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota.Value.Value;
                        }
                    }
                    startindex++;
                }
                if (foundLastQuote)
                {
                    LastQuoteLabel.Visibility = Visibility.Visible;
                    LastQuoteValue.Visibility = Visibility.Visible;
                    // Both arguments get the found value, unlike the main quota, which is paired
                    // with its original.
                    ToolTipUtil.SetValue(LastQuoteValue, new PhysicalLength(lastquoteValue), new PhysicalLength(lastquoteValue));
                }
                else
                {
                    LastQuoteLabel.Visibility = Visibility.Collapsed;
                    LastQuoteValue.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                LastQuoteLabel.Visibility = Visibility.Collapsed;
                LastQuoteValue.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Find next quote
        /// </summary>
        void FindNextQuote()
        {
            // At the last stage there is no later stage, so the next quote is collapsed.
            int index = Stage.Parent.StageList.IndexOf(Stage);
            if (index + 1 < Stage.Parent.StageList.Count)
            {
                bool foundNextQuote = false;
                double nextquoteValue = 0;
                int indexstart = 0;
                foreach (Stage currentstage in Stage.Parent.StageList)
                {
                    // Stages up to and including the current one are only counted, not checked.
                    if (indexstart >= index + 1)
                    {
                        if (indexstart == Stage.Parent.StageList.Count)
                            break;
                        if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut != null &&
                            Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Active && Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota != null)
                        {
                            if (Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota.Value.HasValue)
                            {
                                foundNextQuote = true;
                                nextquoteValue = Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[currentstage].Zcut.Quota.Value.Value;
                                // Stops at the first match, so the closest later stage wins.
                                // Example: for the second of four stages, with no active quota at
                                // the third stage and -8 at the fourth, -8 is shown.
                                break;
                            }
                        }
                    }
                    indexstart++;
                }
                if (foundNextQuote)
                {
                    NextQuoteLabel.Visibility = Visibility.Visible;
                    NextQuoteValue.Visibility = Visibility.Visible;
                    ToolTipUtil.SetValue(NextQuoteValue, new PhysicalLength(nextquoteValue), new PhysicalLength(nextquoteValue));
                }
                else
                {
                    NextQuoteLabel.Visibility = Visibility.Collapsed;
                    NextQuoteValue.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                NextQuoteLabel.Visibility = Visibility.Collapsed;
                NextQuoteValue.Visibility = Visibility.Collapsed;
            }
        }
    }
}
