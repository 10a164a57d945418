/*
 * Edits top-line beta angle data for the left and right walls in a window whose DataContext, an
 * AnalysisTopLinePropertyViewModel, must already exist when InitializeComponent returns. Four text
 * boxes each map to one slope angle on the currently selected row of the left or right grid. A key
 * press in a box marks that angle as Modified. When the box then loses focus, a Modified angle
 * makes its grid commit the pending edit and refresh, so the KeyDown handler must run first for
 * the grid to update. The reset buttons forward straight to view model commands, and Destroy
 * breaks the link between window and view model.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per AnalysisTopLinePropertyView.xaml
    /// </summary>
    public partial class AnalysisTopLinePropertyView : System.Windows.Window
    {
        /// <summary>
        /// The DataContext is read right after InitializeComponent, so the XAML must supply an
        /// AnalysisTopLinePropertyViewModel; any other value makes the cast null and the assignment
        /// throw.
        /// </summary>
        public AnalysisTopLinePropertyView()
        {

            InitializeComponent();
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).View = this;
        }

        /// <summary>
        /// Clears the view model's back-reference before dropping the DataContext, because in the
        /// other order the cast would find no view model. After this call the handlers below would
        /// throw, since each one casts DataContext.
        /// </summary>
        public void Destroy()
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).View = null;
            this.DataContext = null;
        }

        /// <summary>
        /// Left grid, left-slope box: acts only when a left row is selected and its uphill Ka slope
        /// angle was flagged by the matching KeyDown handler. CommitEdit pushes the grid's pending
        /// edit into the data and Items.Refresh redraws the rows so the changed angle shows; with
        /// no selection or no flag nothing happens.
        /// </summary>
        private void BetaLeftWLeftS_Txt_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedLeft != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedLeft;
                if (dependentDataSelected.Data.SlopeAngleForKaDataLeftWallUphill.Modified == true)
                {
                    Left_Grid.CommitEdit();
                    Left_Grid.Items.Refresh();
                }
            }

        }

        /// <summary>
        /// Same check as the left-slope box, but on the left row's downhill Ka slope angle.
        /// </summary>
        private void BetaLeftWRightS_Txt_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedLeft != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedLeft;
                if (dependentDataSelected.Data.SlopeAngleForKaDataLeftWallDownhill.Modified == true)
                {
                    Left_Grid.CommitEdit();
                    Left_Grid.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Right-grid counterpart: checks DependentDataSelectedRight and its uphill angle, then
        /// commits and refreshes Right_Grid.
        /// </summary>
        private void BetaRightWLeftS_Txt_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedRight != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedRight;
                if (dependentDataSelected.Data.SlopeAngleForKaDataRightWallUphill.Modified == true)
                {
                    Right_Grid.CommitEdit();
                    Right_Grid.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Right-grid downhill case, committing and refreshing Right_Grid.
        /// </summary>
        private void BetaRightWRightS_Txt_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedRight != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedRight;
                if (dependentDataSelected.Data.SlopeAngleForKaDataRightWallDownhill.Modified == true)
                {
                    Right_Grid.CommitEdit();
                    Right_Grid.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// The reset logic lives entirely in the view model command; this handler and the three
        /// below only forward the click.
        /// </summary>
        private void BetaLeftWLeftS_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).ExecuteResetBetaLeftWLeftSCommand();
        }

        private void BetaLeftWRightS_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).ExecuteResetBetaLeftWRightSCommand();
        }

        private void BetaRightWLeftS_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).ExecuteResetBetaRightWLeftSCommand();
        }

        private void BetaRightWRightS_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel).ExecuteResetBetaRightWRightSCommand();
        }

        /// <summary>
        /// Any key press reaching the box, with no check of which key, flags the left row's uphill
        /// angle as Modified, and the LostFocus handler later tests this flag. The flag is only set
        /// here and is never cleared in this class. Nothing happens when no left row is selected.
        /// </summary>
        private void BetaLeftWLeftS_Txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedLeft != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedLeft;
                if (dependentDataSelected.Data.SlopeAngleForKaDataLeftWallUphill.Modified == false)
                {
                    dependentDataSelected.Data.SlopeAngleForKaDataLeftWallUphill.Modified = true;
                }
            }

        }

        /// <summary>
        /// Same flagging for the left row's downhill angle, read by BetaLeftWRightS_Txt_LostFocus.
        /// </summary>
        private void BetaLeftWRightS_Txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedLeft != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedLeft;
                if (dependentDataSelected.Data.SlopeAngleForKaDataLeftWallDownhill.Modified == false)
                {
                    dependentDataSelected.Data.SlopeAngleForKaDataLeftWallDownhill.Modified = true;
                }
            }
        }

        /// <summary>
        /// Flags the right row's uphill angle for BetaRightWLeftS_Txt_LostFocus.
        /// </summary>
        private void BetaRightWLeftS_Txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedRight != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedRight;
                if (dependentDataSelected.Data.SlopeAngleForKaDataRightWallUphill.Modified == false)
                {
                    dependentDataSelected.Data.SlopeAngleForKaDataRightWallUphill.Modified = true;
                }
            }
        }

        /// <summary>
        /// Flags the right row's downhill angle for BetaRightWRightS_Txt_LostFocus.
        /// </summary>
        private void BetaRightWRightS_Txt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel analysisTopLinePropertyViewModel = this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLinePropertyViewModel;
            if (analysisTopLinePropertyViewModel.DependentDataSelectedRight != null)
            {
                TBRowBetaAngle dependentDataSelected = analysisTopLinePropertyViewModel.DependentDataSelectedRight;
                if (dependentDataSelected.Data.SlopeAngleForKaDataRightWallDownhill.Modified == false)
                {
                    dependentDataSelected.Data.SlopeAngleForKaDataRightWallDownhill.Modified = true;
                }
            }
        }


        /// <summary>
        /// One log4net logger shared by every instance, named after this window type.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisTopLinePropertyView));

    }
}
