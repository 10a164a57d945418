/*
 * Builds an editable grid with one row per design assumption and one checkbox column per stage,
 * used to choose which assumption and stage pairs feed the result envelope. SetView must run
 * first: it stores the view and calls Init, which reads the current design section and builds a
 * DataTable. Init pre-checks pairs already held by the application service and binds the table's
 * default view to the grid. The OK command turns checked cells back into (assumption Id, stage Id)
 * tuples and, only when they differ from the stored list, replaces that list and resets the
 * envelope flags. The other commands close the view, flip all checkboxes, check one column or
 * invert one row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using CommunityToolkit.Mvvm.Input;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// see: https://stackoverflow.com/questions/42364324/wpf-mvvm-binding-datagridtemplatecolumns-checkbox-to-iscollection
    /// </summary>

    public class EnvelopeSelectionViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(EnvelopeSelectionViewModel));
        /// <summary>
        /// The next action of the select/deselect-all command: true checks every box, false clears
        /// them. Init resets it to true and each run of the command flips it.
        /// </summary>
        private bool _selectAll;
        private EnvelopeSelectionView _view;
        /// <summary>
        /// Rebuilt by every Init: index 0 is the assumption name, index 1 its Id, and index k from
        /// 2 up maps to DS.StageList[k - 2].
        /// </summary>
        private DataTable table;
        /// <summary>
        /// The design section read in Init; the OK command uses its lists to map grid rows and
        /// columns back to Ids.
        /// </summary>
        private DesignSection DS;

        public EnvelopeSelectionViewModel()
        {
            EventsRegistration();
        }

        /// <summary>
        /// Must be called before any command runs, because Init and every command use _view and
        /// table.
        /// </summary>
        public void SetView(EnvelopeSelectionView view)
        {
            this._view = view;
            Init();
        }

        public void Init()
        {
            _selectAll = true;

            DS = ServiceLocator.MainModelService.GetCurrentDesignSection();

            table = null;
            table = new DataTable();
            DataColumn dc1 = new DataColumn();
            dc1.ReadOnly = true;
            dc1.ColumnName = "Id";
            DataColumn dc2 = new DataColumn();
            dc2.ReadOnly = true;
            dc2.ColumnName = "Design Assumption";

            // The name column is added before Id, so the name sits at index 0 and the Id at index
            // 1; the stage loop and the OK command rely on stage columns starting at index 2.
            table.Columns.Add(dc2);
            table.Columns.Add(dc1);

            for (int i = 0; i < DS.StageList.Count; i++)
            {
                // Stage names become column names, so two stages with the same name make
                // Columns.Add throw DuplicateNameException.
                DataColumn dc = new DataColumn(DS.StageList[i].Name, typeof(bool));
                dc.Caption = DS.StageList[i].Name;
                table.Columns.Add(dc);
            }

            for (int i = 0; i < DS.DesignAssumptionList.Count; i++)
            {
                // Only active assumptions get a row, so a row index need not equal a
                // DesignAssumptionList index; the OK command finds each row's assumption again by
                // Id.
                if (DS.DesignAssumptionList[i].IsActive)
                {
                    DataRow dr = table.NewRow();
                    dr["Design Assumption"] = DS.DesignAssumptionList[i].Name;
                    dr["Id"] = DS.DesignAssumptionList[i].Id;

                    for (int j = 2; j < table.Columns.Count; j++)
                    {
                        // Example: assumption Id 5 in column 2 pairs with StageList[0]; if that
                        // stage has Id 12, the tuple is (5, 12). Tuple equality compares the
                        // items, so Contains finds a stored tuple with the same two Ids.
                        Tuple<int, int> tuple = new Tuple<int, int>(DS.DesignAssumptionList[i].Id, DS.StageList[j - 2].Id);
                        // With no stored list, every checkbox starts unchecked.
                        if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Contains(tuple))
                        {
                            dr[j] = true;
                        }
                        else
                        {
                            dr[j] = false;
                        }
                    }
                    table.Rows.Add(dr);
                }
            }
            _view.SelectionGrid.DataContext = table.DefaultView;
            _view.SelectionGrid.ColumnWidth = System.Windows.Controls.DataGridLength.Auto;
        }
        private void EventsRegistration()
        {
        }

        public const string EnvelopeGridPropertyName = "EnvelopeGrid";
        private ObservableCollection<ObservableCollection<bool>> _envelopeGrid;
        public ObservableCollection<ObservableCollection<bool>> EnvelopeGrid
        {
            get => _envelopeGrid;
            set => Set(EnvelopeGridPropertyName, ref _envelopeGrid, value);
        }

        private RelayCommand _okCommand;
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            List<Tuple<int, int>> list = new List<Tuple<int, int>>();

            // j keeps the index of the last matched assumption, and each search starts there,
            // because Init added rows in list order.
            int j = 0;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int l = j; l < DS.DesignAssumptionList.Count; l++)
                {
                    // The Id column has no declared type, so the DataTable stores the Id as a
                    // string; both sides are compared as text.
                    if (table.Rows[i]["Id"].ToString() == DS.DesignAssumptionList[l].Id.ToString() && DS.DesignAssumptionList[l].IsActive)
                    {
                        j = l;
                        break;
                    }
                }
                for (int k = 2; k < table.Columns.Count; k++)
                {
                    // The cast holds because stage columns are typed bool and Init fills every
                    // cell.
                    if ((bool)table.Rows[i][k])
                    {
                        // Tuples are appended row by row, then stage by stage, which is the order
                        // the comparison below depends on.
                        list.Add(new Tuple<int, int>(DS.DesignAssumptionList[j].Id, DS.StageList[k - 2].Id));
                    }
                }
            }

            // controllo uguaglianza a precedente visualizzazione
            bool check = true;
            // The check compares items by position, so the same pairs in a different order count
            // as a change: (1,2),(1,3) against (1,3),(1,2) sets check to false.
            List<Tuple<int, int>> oldList0 = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;
            if (oldList0 == null)
            {
                check = false;
            }
            else if (oldList0.Count == list.Count)
            {
                for (int i = 0; i < oldList0.Count; i++)
                {
                    if (oldList0[i].Item1 != list[i].Item1 || oldList0[i].Item2 != list[i].Item2)
                    {
                        check = false;
                        break;
                    }
                }
            }
            else
            {
                check = false;
            }
            // se la selezione non è uguale
            if (!check)
            {
                ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = list;
                ServiceLocator.ApplicationService.ShowResultEnvelope = false;
                ServiceLocator.ApplicationService.ShowResultEnvelope = true;

                // The envelope stays hidden when nothing is selected or incremental results are
                // shown.
                if (list.Count == 0 || ServiceLocator.ApplicationService.ShowIncrementalResults)
                {
                    ServiceLocator.ApplicationService.ShowResultEnvelope = false;
                }
            }

            // The view closes whether or not the selection changed.
            _view.Close();
        }

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
        }

        private RelayCommand _select_DeselectAllCommand;
        public RelayCommand Select_DeselectAllCommand => _select_DeselectAllCommand ?? (_select_DeselectAllCommand = new RelayCommand(ExecuteSelect_DeselectAllCommand));

        private void ExecuteSelect_DeselectAllCommand()
        {
            logger.Debug("ExecuteSelect_DeselectAllCommand");
            foreach (DataRow r in table.Rows)
            {
                for (int i = 0; i < r.ItemArray.Length; i++)
                {
                    // Only bool cells are changed, which leaves the name and Id text columns as
                    // they are.
                    if (r[i].GetType() == typeof(bool))
                    {
                        if (_selectAll)
                        {
                            r[i] = true;
                        }
                        else
                        {
                            r[i] = false;
                        }
                    }
                }
            }
            _selectAll = !_selectAll;
        }
        /// <summary>
        /// Sets the given column to true in every row, with no range or type check; columnIndex
        /// should be a stage column, 2 or above.
        /// </summary>
        public void SelectAllInColumn(int columnIndex)
        {
            foreach (DataRow r in table.Rows)
            {
                r[columnIndex] = true;
            }
        }
        /// <summary>
        /// DA is compared with column 1, the Id as text, not with the name. Each bool cell in the
        /// first matching row is inverted on its own, so mixed rows stay mixed but swapped.
        /// </summary>
        public void SelectOrDeselectRowItems(String DA)
        {
            foreach (DataRow r in table.Rows)
            {
                String row_da = r[1].ToString();
                if (DA.Equals(row_da))
                {
                    for (int i = 1; i < r.ItemArray.Length; i++)
                    {
                        if (r[i].GetType() == typeof(bool))
                        {
                            if ((bool)r[i])
                            {
                                r[i] = false;
                            }
                            else
                            {
                                r[i] = true;
                            }
                        }
                    }
                    break;
                }
            }
        }
    }
}
