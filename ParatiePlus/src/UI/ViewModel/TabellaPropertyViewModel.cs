/*
 * Keeps a table editor for every tieback in the project. Init loads each tieback into a TieBackTO
 * row and builds the column headers from localized labels plus the current unit system. Edits
 * happen on those rows, and OK or Apply send the whole list to CommandManager as one
 * ModifyTieBackTOListAction once CheckPreload accepts it. The Excel export writes a 25-column
 * layout (name, wall side, Z, section, lengths, angle, spacing, prestress, verification and
 * grouting data, anchor flags, ultimate load, waler, foundation movement), and both importers read
 * that same layout by position. Each import row starts as a default tieback and takes only the
 * fields that parse, and rows with a waler get one through WalerService after the list is applied.
 * When impossibleToDoImport is set, the importers delete the imported walers and tiebacks again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Input;
using CsvHelper;
using CsvHelper.Configuration;
using log4net;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Environment = System.Environment;
using Application = System.Windows.Application;
using IOException = System.IO.IOException;
using MessageBox = System.Windows.MessageBox;
using DataTable = System.Data.DataTable;
using Wall = ParatiePlusModel.Model.ModelObject.Wall;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model of TabellaPropertyView. It holds the editable TieBackTO rows and the header
    /// strings the grid binds to, and it reaches the model only through ServiceLocator services and
    /// CommandManager.
    /// </summary>
    public class TabellaPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// log4net logger. Each command handler writes one Debug entry when it runs.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(TabellaPropertyViewModel));

        /// <summary>
        /// Window this view model drives, set through View or SetView. It is read when closing and
        /// when the grid named datag is rebound after a waler import, and ExecuteCancelCommand
        /// clears it after closing.
        /// </summary>
        private TabellaPropertyView _view;

        /// <summary>
        /// The <see cref="DesignSection" /> property's name.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        /// <summary>
        /// Backing field for DesignSection, whose setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private DesignSection _designSection;

        /// <summary>
        /// Rows shown in the grid, one per tieback. Init replaces the collection, the import and
        /// add-row commands append to it, and ApplyModification and OK hand it whole to
        /// ModifyTieBackTOListAction.
        /// </summary>
        private ObservableCollection<TieBackTO> _tiebackTOList = new ObservableCollection<TieBackTO>();

        /// <summary>
        /// The <see cref="TiebackTOList" /> property's name.
        /// </summary>
        public const string TiebackTOListPropertyName = "TiebackTOList";

        /// <summary>
        /// The <see cref="TiebackTO" /> property's name.
        /// </summary>
        public const string TiebackTOPropertyName = "TiebackTO";

        /// <summary>
        /// Selected row. Init points it at the first row when the project has any tieback.
        /// </summary>
        private TieBackTO _tiebackTO;

        public const string IntestazioneZPropertyName = "IntestazioneZ";

        /// <summary>
        /// Header texts for the grid and the export columns. Init fills each one as a localized
        /// label followed by the unit in brackets, for example the Z label plus " [m]" when the
        /// length unit label is m.
        /// </summary>
        private string _intestazioneZ;

        /// <summary>
        /// The <see cref="IntestazioneLLibera" /> property's name.
        /// </summary>
        public const string IntestazioneLLiberaPropertyName = "IntestazioneLLibera";

        private string _intestazioneLLibera;

        /// <summary>
        /// The <see cref="IntestazioneLBulbo" /> property's name.
        /// </summary>
        public const string IntestazioneLBulboPropertyName = "IntestazioneLBulbo";

        private string _intestazioneLBulbo;

        /// <summary>
        /// The <see cref="IntestazioneLfixPercentage" /> property's name.
        /// </summary>
        public const string IntestazioneLfixPercentagePropertyName = "IntestazioneLfixPercentage";

        private string _intestazioneLfixPercentage;

        /// <summary>
        /// The <see cref="IntestazioneDrillingDiameter" /> property's name.
        /// </summary>
        public const string IntestazioneDrillingDiameterPropertyName = "IntestazioneDrillingDiameter";

        private string _intestazioneDrillingDiameter;

        /// <summary>
        /// The <see cref="IntestazioneAngle" /> property's name.
        /// </summary>
        public const string IntestazioneAnglePropertyName = "IntestazioneAngle";

        private string _intestazioneAngle;
        /// <summary>
        /// The <see cref="IntestazioneHorizontalSpacing" /> property's name.
        /// </summary>
        public const string IntestazioneHorizontalSpacingPropertyName = "IntestazioneHorizontalSpacing";

        private string _intestazioneHorizontalSpacing;

        /// <summary>
        /// The <see cref="ModificationReset" /> property's name.
        /// </summary>
        public const string ModificationResetPropertyName = "ModificationReset";

        /// <summary>
        /// Bound flag that ApplyModification sets to true before it registers the list action.
        /// </summary>
        private bool _modificationReset = false;

        /// <summary>
        /// The <see cref="IntestazionePreLoad" /> property's name.
        /// </summary>
        public const string IntestazionePreLoadPropertyName = "IntestazionePreLoad";

        private string _intestazionePreLoad;

        /// <summary>
        /// The <see cref="IntestazioneQskin" /> property's name.
        /// </summary>
        public const string IntestazioneQskinPropertyName = "IntestazioneQskin";

        private string _intestazioneQskin;

        /// <summary>
        /// The <see cref="IntestazioneUltimateLoad" /> property's name.
        /// </summary>
        public const string IntestazioneUltimateLoadPropertyName = "IntestazioneUltimateLoad";

        private string _intestazioneUltimateLoad;

        /// <summary>
        /// The <see cref="IntestazioneWallMovement" /> property's name.
        /// </summary>
        public const string IntestazioneWallMovementPropertyName = "IntestazioneWallMovement";

        private string _intestazioneWallMovement;

        /// <summary>
        /// The <see cref="IntestazioneElevationOnFoundation" /> property's name.
        /// </summary>
        public const string IntestazioneElevationOnFoundationPropertyName = "IntestazioneElevationOnFoundation";

        private string _intestazioneElevationOnFoundation;

        /// <summary>
        /// Loads the rows and headers immediately, so ServiceLocator services and the current unit
        /// system must be ready before construction.
        /// </summary>
        public TabellaPropertyViewModel()
        {
            Init();
        }

        /// <summary>
        /// Gets or sets the <see cref="View" /> property.
        /// </summary>
        public TabellaPropertyView View
        {
            get => _view;

            set => _view = value;
        }

        /// <summary>
        /// Rebuilds the rows from TieBackService.GetAllTieBacksInProject and recomputes every
        /// header. A null result leaves an empty list and no selection. The header fields are
        /// assigned directly, so no PropertyChanged is raised for them.
        /// </summary>
        public void Init()
        {
            var tieBacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();
            TiebackTOList = new ObservableCollection<TieBackTO>();
            TieBackTO tb       = null;

            if (tieBacks != null)
            {
                foreach (var tieBack in tieBacks) //si cicla sulle tiranti esistenti e si costruisce la relativa TO
                {
                    var to = TieBackTO.CreateTO(tieBack);
                    TiebackTOList.Add(to);
                }

                // With at least one row, the first row becomes the selected TiebackTO.
                if ((tb == null) && (TiebackTOList.Count > 0)) TiebackTO = TiebackTOList[0];
                else if (tb != null) TiebackTO                           = tb;
            }


            //gestione intestazioni per unita' di misura
            var uomLabel = " [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH,
                ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";

            // Force, pressure, angle and percentage headers ask UomSystem for the unit of their
            // own physical type. Length headers reuse the bracketed length suffix built just
            // before, so FreeLength, BondLength, Z, spacing, diameter and elevation all show the
            // same unit.
            _intestazioneUltimateLoad = TieBackPropertyRes.UltimateLoad + " [" +
                                       UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE,
                                           ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            _intestazioneQskin = TieBackPropertyRes.Qskin + " [" + UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE,
                ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            _intestazionePreLoad = TieBackPropertyRes.PreLoad + " [" +
                                  UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE,
                                      ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            _intestazioneHorizontalSpacing = TieBackPropertyRes.HorizontalSpacing + uomLabel;

            _intestazioneAngle = TieBackPropertyRes.Angle + " [" + UomSystem.GetUomLabel(PhysicalTypeEnum.ANGLE,
                ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";

            _intestazioneDrillingDiameter = TieBackPropertyRes.DrillingDiameter + uomLabel;
            _intestazioneLfixPercentage = TieBackPropertyRes.PercentLfix + " [" +
                                         UomSystem.GetUomLabel(PhysicalTypeEnum.PERCENTAGE,
                                             ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            _intestazioneLBulbo  = TieBackPropertyRes.BondLength + uomLabel;
            _intestazioneLLibera = TieBackPropertyRes.FreeLength + uomLabel;

            _intestazioneZ = TieBackPropertyRes.Z + uomLabel;
            // Wall movement and elevation headers take their labels from
            // InputDataTableTiebackPropertyRes rather than TieBackPropertyRes, and wall movement
            // uses the percentage unit.
            _intestazioneWallMovement = InputDataTableTiebackPropertyRes.WallMovement + " [" +
                                       UomSystem.GetUomLabel(PhysicalTypeEnum.PERCENTAGE,
                                           ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            _intestazioneElevationOnFoundation = InputDataTableTiebackPropertyRes.ElevationOnFoundation + uomLabel;
        }

        /// <summary>
        /// Initializes the ViewModel with the view and all the UI widget needed.
        /// </summary>
        /// <param name="view">Represents the view.</param>        
        public void SetView(TabellaPropertyView view, int index, SteelMaterial steel, ConcreteMaterial concrete,
            SteelRebarMaterial steelRebar, UserMaterial user, WoodMaterial wood)
        {
            // Stores the window so later calls can close it and rebind its grid.
            _view = view;
        }

        /// <summary>
        /// Creates a default waler for the tieback behind a row and attaches it to that row. The
        /// tieback is read back from TieBackService by Id, and its wall from MainModelService, so
        /// the row must already exist in the model. When CreateDefaultWaler returns null, nothing
        /// is added and the row keeps its current waler.
        /// </summary>
        public void AddWaler(TieBackTO tieback)
        {
            var tBack = ServiceLocator.TieBackService.GetTieBackById(tieback.Id);
            var wal   = ServiceLocator.MainModelService.GetWallById(tBack.Wall.Id);

            BaseStructuralElement se         = tBack;
            // The tieback goes in by ref as a BaseStructuralElement, so the service may replace
            // the reference it works on.
            var                   newWaler   = ServiceLocator.WalerService.CreateDefaultWaler(wal, ref se);
            // A created waler is registered and given stage-dependent data for the current stage
            // only, then set on the row. HasWaler on the row is left as it was, so callers set it
            // themselves.
            if (newWaler != null) { ServiceLocator.WalerService.AddWaler(newWaler);
                ServiceLocator.WalerService.CreateWalerStageDependentData(ServiceLocator.ApplicationService.CurrentStage, newWaler);
                tieback.Waler = newWaler; }
        }

        /// <summary>
        /// Detaches and deletes the waler of a model tieback. Stage-dependent data is deleted
        /// before the waler itself, and afterwards Waler and HasWaler are cleared. A tieback
        /// without a waler is left untouched.
        /// </summary>
        public void RemoveWaler(TieBack tieback)
        {
            if (tieback.Waler != null)
            {
                ServiceLocator.WalerService.DeleteWalerStageDependentData(tieback.Waler);

                ServiceLocator.WalerService.DeleteWaler(tieback.Waler);

                tieback.Waler    = null;
                tieback.HasWaler = false;
            }
        }

        /// <summary>
        /// Sets and gets the DesignSection property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public DesignSection DesignSection
        {
            get { return _designSection; }

            set
            {
                _designSection = value;
                RaisePropertyChanged(DesignSectionPropertyName);
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="TiebackTOList" /> property.
        /// </summary>
        public ObservableCollection<TieBackTO> TiebackTOList
        {
            get => _tiebackTOList;

            // Set is the base-class helper that stores the value and notifies under
            // TiebackTOListPropertyName. Bindings see a replaced collection through this
            // notification, and they see added or removed items through ObservableCollection's own
            // events.
            set => Set(TiebackTOListPropertyName, ref _tiebackTOList, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="TiebackTO" /> property.
        /// </summary>
        public TieBackTO TiebackTO
        {
            get => _tiebackTO;

            set
            {
                // Null and a row equal to the current one are ignored. The selection therefore
                // cannot be cleared through this setter, and selecting the same row again raises
                // nothing.
                if (value != null && !value.Equals(_tiebackTO))
                    Set(TiebackTOPropertyName, ref _tiebackTO, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneZ" /> property.
        /// </summary>
        public string IntestazioneZ
        {
            // The header properties are read by bindings and also by AddColumnNames for the export
            // header row.
            get => _intestazioneZ;

            set => Set(IntestazioneZPropertyName, ref _intestazioneZ, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneLLibera" /> property.
        /// </summary>
        public string IntestazioneLLibera
        {
            get => _intestazioneLLibera;

            set => Set(IntestazioneLLiberaPropertyName, ref _intestazioneLLibera, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneLBulbo" /> property.
        /// </summary>
        public string IntestazioneLBulbo
        {
            get => _intestazioneLBulbo;

            set => Set(IntestazioneLBulboPropertyName, ref _intestazioneLBulbo, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneLfixPercentage" /> property.
        /// </summary>
        public string IntestazioneLfixPercentage
        {
            get => _intestazioneLfixPercentage;

            set => Set(IntestazioneLfixPercentagePropertyName, ref _intestazioneLfixPercentage, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneDrillingDiameter" /> property.
        /// </summary>
        public string IntestazioneDrillingDiameter
        {
            get => _intestazioneDrillingDiameter;

            set => Set(IntestazioneDrillingDiameterPropertyName, ref _intestazioneDrillingDiameter, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneAngle" /> property.
        /// </summary>
        public string IntestazioneAngle
        {
            get => _intestazioneAngle;

            set => Set(IntestazioneAnglePropertyName, ref _intestazioneAngle, value);
        }
        /// <summary>
        /// Gets or sets the <see cref="IntestazioneHorizontalSpacing" /> property.
        /// </summary>
        public string IntestazioneHorizontalSpacing
        {
            get => _intestazioneHorizontalSpacing;

            set => Set(IntestazioneHorizontalSpacingPropertyName, ref _intestazioneHorizontalSpacing, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="ModificationReset" /> property.
        /// </summary>
        public bool ModificationReset
        {
            get => _modificationReset;

            set => Set(ModificationResetPropertyName, ref _modificationReset, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazionePreLoad" /> property.
        /// </summary>
        public string IntestazionePreLoad
        {
            get => _intestazionePreLoad;

            set => Set(IntestazionePreLoadPropertyName, ref _intestazionePreLoad, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneQskin" /> property.
        /// </summary>
        public string IntestazioneQskin
        {
            get => _intestazioneQskin;

            set => Set(IntestazioneQskinPropertyName, ref _intestazioneQskin, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneUltimateLoad" /> property.
        /// </summary>
        public string IntestazioneUltimateLoad
        {
            get => _intestazioneUltimateLoad;

            set => Set(IntestazioneUltimateLoadPropertyName, ref _intestazioneUltimateLoad, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneWallMovement" /> property.
        /// </summary>
        public string IntestazioneWallMovement
        {
            get => _intestazioneWallMovement;

            set => Set(IntestazioneWallMovementPropertyName, ref _intestazioneWallMovement, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="IntestazioneElevationOnFoundation" /> property.
        /// </summary>
        public string IntestazioneElevationOnFoundation
        {
            get => _intestazioneElevationOnFoundation;

            set => Set(IntestazioneElevationOnFoundationPropertyName, ref _intestazioneElevationOnFoundation, value);
        }

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            // Each command is created lazily on first access and then reused, and the other
            // command properties follow the same pattern.
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// Commits all rows and closes the window when CheckPreload passes. Otherwise the window
        /// stays open, a preload error is shown and nothing is committed. Unlike ApplyModification,
        /// it does not set ModificationReset.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (CheckPreload())
            {
                // The stopwatch only measures how long registering the action takes and prints
                // that time to the console.
                var sw = new Stopwatch();
                sw.Start();
                // The whole list goes into a single ModifyTieBackTOListAction through
                // CommandManager, so every edited row is committed by one request.
                CommandManager.RegisterActionRequest(new ModifyTieBackTOListAction(TiebackTOList));
                Console.WriteLine($"Time elapsed: {sw.Elapsed.TotalSeconds} ");
                _view.Close();
            }
            else
                MessageBox.Show(InputDataTableTiebackPropertyRes.MessagePreload, "Warning", MessageBoxButton.OK,
                    MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns false if any row has ConsiderPlasticBehavior on and an UltimateLoad whose value
        /// is null or zero. Rows without plastic behavior are not checked, and an empty list
        /// passes. Example: two rows, one plastic with UltimateLoad 0 and one elastic with no load,
        /// give false.
        /// </summary>
        public bool CheckPreload()
        {
            var res = true;
            foreach (var TO in TiebackTOList)
                if (TO.ConsiderPlasticBehavior && (TO.UltimateLoad.Value == null || TO.UltimateLoad.Value == 0))
                    res = false;
            return res;
        }

        private RelayCommand _addRowTieBack;

        public RelayCommand AddRowTieBack
        {
            get { return _addRowTieBack ?? (_addRowTieBack = new RelayCommand(ExecuteAddRowTieBack)); }
        }

        /// <summary>
        /// Appends one default tieback row for the current stage. The wall is the first wall of
        /// that stage, or null when the stage has none. The existing row names go to
        /// CreateDefaultTieBack so it can avoid names already in the list.
        /// </summary>
        private void ExecuteAddRowTieBack()
        {
            logger.Debug("ExecuteAddRowTieBack");
            var           st    = ServiceLocator.ApplicationService.CurrentStage;
            Wall          wall  = null;
            List<Wall> walls = ServiceLocator.MainModelService.GetAllWallsByStage(st);
            if (walls.Count != 0) wall = walls[0];

            var tb      = new TieBack();
            var to = TieBackTO.CreateTO(
                ServiceLocator.TieBackService.CreateDefaultTieBack(wall, st,
                    TiebackTOList.Select(x => x.Name).ToArray()));
            TiebackTOList.Add(to);
        }

        private RelayCommand _importExcelFile;

        public RelayCommand ImportExcelFile
        {
            get { return _importExcelFile ?? (_importExcelFile = new RelayCommand(ExecuteImportExcelFile)); }
        }

        /// <summary>
        /// Imports tiebacks from a CSV or Excel sheet laid out like the export, reading fields by
        /// fixed position. A bad wall side or Z on any row stops the whole loop, sets
        /// impossibleToDoImport and leads to the rollback after the catch. Other bad values keep
        /// the default and set isDefaultAssign. Notices such as renamed tiebacks or walers collect
        /// in msgCause and are shown at the end only if the import was not aborted.
        /// </summary>
        private void ExecuteImportExcelFile2()
        {
            // Tiebacks and walers created for rows with a waler are remembered here so an aborted
            // import can delete them.
            bool impossibleToDoImport = false;
            var tiebacksImported      = new List<TieBack>();
            var walersImported        = new List<Waler>();
            try
            {
                var od = new OpenFileDialog
                {
                    Title       = "Browse Excel files", CheckFileExists = true, CheckPathExists = true,
                    Filter      = "Excel Files|*.xls*;*.csv"
                };
                var browseFile = od;
                if (browseFile.ShowDialog() == true)
                {
                    string filePath = string.Empty;
                    filePath = browseFile.FileName;
                    List<DataRow> rows = new List<DataRow>();
                    // Create data table & import from Excel file
                    var dtExcelFile = new DataTable();
                    // CSV text is normalized by hand into a 25-column table. Other extensions are
                    // read through the ACE OLE DB provider in the else branch.
                    if (Path.GetExtension(filePath).Equals(".csv"))
                    {
                        // The first line is taken as the header and dropped.
                        var textFile = System.IO.File.ReadAllLines(filePath).Skip(1).ToList();
                        var csvRows = new List<string>();
                        foreach (var row in textFile)
                        {
                            // A line made only of ';' and ',' characters counts as an empty row
                            // and is skipped. An empty line is skipped too, because the loop never
                            // clears the flag.
                            bool isSemicolon = true;
                            foreach (var item in row.ToCharArray()) if (!item.Equals(';') && !item.Equals(',')) isSemicolon = false;
                            if (!isSemicolon)
                            {
                                var rowStr = row;
                                // Semicolon-separated lines are taken to use a decimal comma:
                                // commas become dots first, then semicolons become commas.
                                // Example: "T1;LEFT;2,5;;x" becomes "T1,LEFT,2.5,,x", then
                                // "T1,LEFT,2.5, ,x".
                                if (row.Contains(";"))
                                {
                                    rowStr = row.Replace(',', '.');
                                    rowStr = rowStr.Replace(';', ',');
                                    rowStr = rowStr.Replace(",,", ", ,");
                                }
                                // Empty fields, including one at the start or end, are filled with
                                // a single space so the Split with the zero-length filter keeps
                                // every column in place. Semicolon rows get this replacement
                                // twice, which also fills runs of three separators: ",,," becomes
                                // ", ,," after one pass and ", , ," after the second.
                                rowStr = rowStr.Replace(",,", ", ,");
                                if (rowStr.ElementAt(0).Equals(',')) rowStr = rowStr.Insert(0, " ");
                                if (rowStr.Last().Equals(',')) rowStr += " ";

                                csvRows.Add(rowStr);
                            }
                        }

                        // The table always has 25 columns named "0" to "24", one for each field of
                        // the export layout.
                        for (int i = 0; i < 25; i++) dtExcelFile.Columns.Add(new DataColumn(i.ToString()));

                        foreach (var row in csvRows)
                        {
                            // Zero-length pieces are dropped after the split, and a piece holding
                            // only the padding space becomes an empty string again in the loop.
                            var rowItems = row.Split(',').Where(x => x.Count() > 0).ToList();
                            DataRow dr   = null;
                            dr = dtExcelFile.NewRow();
                            for (int i = 0; i < 25; i++)
                            {
                                if (rowItems[i].Equals(" ")) dr[i] = string.Empty;
                                else dr[i]                         = rowItems[i];
                            }
                            dtExcelFile.Rows.Add(dr);
                        }

                        rows = dtExcelFile.Select().ToList();
                    }
                    else
                    {
                        // HDR=NO makes the header line an ordinary data row, so it is skipped
                        // together with rows whose first three cells are all null. The sheet read
                        // is the first table listed in the provider's schema.
                        var conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath +
                                                       ";Extended Properties=\"Excel 12.0 Xml;HDR=NO;\"");
                        OleDbCommand comm   = new OleDbCommand();
                        var          sAdapt = new OleDbDataAdapter();
                        comm.Connection = conn;
                        conn.Open();
                        string sheetName = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows[0]["TABLE_NAME"]
                            .ToString();
                        comm.CommandText = "SELECT * From [" + sheetName + "]";
                        sAdapt.SelectCommand = comm;
                        sAdapt.Fill(dtExcelFile);
                        conn.Close();
                        // Data table data to list, remove empty rows
                        rows = dtExcelFile.Select().Skip(1)
                            .Where(x => !(x.IsNull(0) && x.IsNull(1) && x.IsNull(2))).ToList();
                    }

                    // wall keeps the wall matched for the previous row and is null for the first
                    // row. That value is what CreateDefaultTieBack receives, and the row's own
                    // wall is assigned once its side column is read.
                    var         stage           = ServiceLocator.ApplicationService.CurrentStage;
                    Wall        wall            = null;
                    List<Wall>? wallCollection  = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                    var         msgCause        = string.Empty;
                    bool        isDefaultAssign = false;

                    if (wallCollection.Count != 0)
                    {
                        foreach (DataRow item in rows)
                        {
                            // par is the current column index and advances one field at a time in
                            // export order: 0 name, 1 wall side, 2 Z, 3 section, then lengths,
                            // angle, spacing, prestress, the flag columns and the waler columns,
                            // up to 24.
                            int  par        = 0; //parameter index
                            var  _tieBack   = new TieBack();
                            var  to         = (TieBackTO)null;
                            _tieBack = ServiceLocator.TieBackService.CreateDefaultTieBack(wall, stage,
                                TiebackTOList.Select(x => x.Name).ToArray());
                            // An empty name keeps the default from CreateDefaultTieBack and sets
                            // isDefaultAssign.
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                _tieBack.Name = item.ItemArray.ElementAt(par).ToString();
                            else isDefaultAssign = true;
                            if (TiebackTOList.Count > 0)
                            {
                                // A name already in the list is replaced by GenerateNewName over
                                // all current names, and the rename notice is added to msgCause
                                // only once.
                                if (TiebackTOList.FirstOrDefault(x => x.Name.Equals(_tieBack.Name)) != null)
                                {
                                    _tieBack.Name = UtilityHelper.GenerateNewName(_tieBack.Name,
                                        TiebackTOList.Select(x => x.Name).ToArray());
                                    if (msgCause != null && !msgCause.Contains(InputDataTableTiebackPropertyRes
                                            .MessageBox_TiebackNewName))
                                    {
                                        msgCause += "\n" + InputDataTableTiebackPropertyRes.MessageBox_TiebackNewName;
                                    }
                                    else if (string.IsNullOrEmpty(msgCause))
                                    {
                                        msgCause = InputDataTableTiebackPropertyRes.MessageBox_TiebackNewName;
                                    }
                                }
                            }

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                WallPlacementEnum importedWallPlacement = default(WallPlacementEnum);
                                var               isProp                = false;
                                // The wall side is matched, upper-cased, against LEFT and RIGHT
                                // only. Any other text aborts the import.
                                switch (item.ItemArray.ElementAt(par).ToString().ToUpper())
                                {
                                    case "LEFT":
                                        importedWallPlacement = WallPlacementEnum.LEFT;
                                        break;
                                    case "RIGHT":
                                        importedWallPlacement = WallPlacementEnum.RIGHT;
                                        break;
                                    default:
                                        isProp = true;
                                        break;
                                }

                                if (isProp == false)
                                {
                                    // The first wall of the stage on that side is used. If the
                                    // stage has no wall on that side, the import aborts and
                                    // reports the row number, counted from 1 among the imported
                                    // rows.
                                    wall = wallCollection.FirstOrDefault(x => x.WallPlacement == importedWallPlacement);
                                    if (wall != null) _tieBack.Wall = wall;
                                    else
                                    {
                                        impossibleToDoImport = true;
                                        msgCause = InputDataTableTiebackPropertyRes
                                                       .MessageBox_WallWithPlacementNotExist + "\n " +
                                                   InputDataTableTiebackPropertyRes.MessageBox_RowHelper + ": " +
                                                   (rows.IndexOf(item) + 1);
                                        MessageBox.Show(msgCause, GlobalRes.Error, MessageBoxButton.OK,
                                            MessageBoxImage.Error);
                                        // break leaves the row loop, so later rows are not read
                                        // and the rollback after the catch removes what was
                                        // already created.
                                        break;
                                    }
                                }
                                else
                                {
                                    impossibleToDoImport = true;
                                    msgCause = InputDataTableTiebackPropertyRes.MessageBox_WallPlacement + "\n" +
                                               InputDataTableTiebackPropertyRes.MessageBox_RowHelper + ": " +
                                               (rows.IndexOf(item) + 1);
                                    MessageBox.Show(msgCause, GlobalRes.Error, MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                                    break;
                                }
                            }
                            else
                            {
                                impossibleToDoImport = true;
                                msgCause = InputDataTableTiebackPropertyRes.MessageBox_WallAttributeEmpty + "\n" +
                                           InputDataTableTiebackPropertyRes.MessageBox_RowHelper + ": " +
                                           (rows.IndexOf(item) + 1);
                                MessageBox.Show(msgCause, GlobalRes.Error, MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                                break;
                            }

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                // Z must be present and numeric, and either failure aborts the
                                // import.
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    impossibleToDoImport = true;
                                    msgCause = InputDataTableTiebackPropertyRes.MessageBox_TiebackZempty + "\n" +
                                               InputDataTableTiebackPropertyRes.MessageBox_RowHelper + ": " +
                                               (rows.IndexOf(item) + 1);
                                    MessageBox.Show(msgCause, GlobalRes.Error, MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                                    break;
                                }

                                _tieBack.Z = new PhysicalLength(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else
                            {
                                impossibleToDoImport = true;
                                msgCause = InputDataTableTiebackPropertyRes.MessageBox_TiebackZempty + "\n" +
                                           InputDataTableTiebackPropertyRes.MessageBox_RowHelper + ": " +
                                           (rows.IndexOf(item) + 1);
                                MessageBox.Show(msgCause, GlobalRes.Error, MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                                break;
                            }

                            par++;
                            // The section is matched by exact name among the TieBackService
                            // sections. An unknown or empty name keeps the default section.
                            var tiebackSection =
                                ServiceLocator.TieBackService.GetTieBackSections().FirstOrDefault(x =>
                                    x.Name.Equals(item.ItemArray.ElementAt(par).ToString()));
                            if (tiebackSection != null) _tieBack.Section = tiebackSection;
                            else isDefaultAssign                         = true;
                            par++;
                            // Free length and the numeric columns after it share one rule: empty,
                            // non-numeric or negative keeps the default and sets isDefaultAssign,
                            // while zero is accepted.
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.FreeLength =
                                        new PhysicalLength(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.BondLength =
                                        new PhysicalLength(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.LfixPercentage =
                                        new PhysicalPercentage(double
                                            .Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.DrillingDiameter =
                                        new PhysicalLength(double
                                            .Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.Angle =
                                        new PhysicalAngle(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.HorizontalSpacing =
                                        new PhysicalLength(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.PreStress =
                                        new PhysicalForce(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            bool isExpert = false;
                            // A yes/no column is true only for YES, SI or SÌ after ToUpper. Any
                            // other text, including empty, means false.
                            if (item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("YES") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SI") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SÌ"))
                                isExpert = true;
                            _tieBack.CustomVerificationParameters = isExpert;

                            par++;
                            // Without custom verification parameters, the grouting method must be
                            // GRAVITY_GROUTING, IGU or IRS. An unknown or empty value keeps the
                            // default.
                            if (!isExpert)
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    TieBack.TiebackGroutingMethodEnum importedMethod =
                                        default(TieBack.TiebackGroutingMethodEnum);
                                    var isMethod = false;
                                    switch (item.ItemArray.ElementAt(par).ToString().ToUpper())
                                    {
                                        case "GRAVITY_GROUTING":
                                            importedMethod =
                                                TieBack.TiebackGroutingMethodEnum.GRAVITY_GROUTING;
                                            break;
                                        case "IGU":
                                            importedMethod = TieBack.TiebackGroutingMethodEnum.IGU;
                                            break;
                                        case "IRS":
                                            importedMethod = TieBack.TiebackGroutingMethodEnum.IRS;
                                            break;
                                        default:
                                            isMethod = true;
                                            break;
                                    }

                                    if (isMethod == true)
                                        isDefaultAssign = true;
                                    else
                                        _tieBack.GroutingMethod = importedMethod;
                                }
                                else
                                    isDefaultAssign = true;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!_tieBack.GroutingMethod.Equals(tiebackSection))
                                        isDefaultAssign = true;
                                }
                            }

                            par++;
                            // With custom parameters, alpha must be numeric and strictly positive
                            // to be used. Without them, the column is only compared with the
                            // default alpha, and a different or empty value keeps the default and
                            // sets isDefaultAssign.
                            if (isExpert)
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                        isDefaultAssign = true;
                                    else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) <= 0)
                                        isDefaultAssign = true;
                                    else
                                        _tieBack.AlfaCoefficient =
                                            new PhysicalPure(double
                                                .Parse(item.ItemArray.ElementAt(par).ToString()));
                                }
                                else isDefaultAssign = true;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (_tieBack.AlfaCoefficient != new PhysicalPure(double
                                            .Parse(item.ItemArray.ElementAt(par).ToString())))
                                        isDefaultAssign = true;
                                }
                                else
                                    isDefaultAssign = true;
                            }

                            par++;
                            // Qskin follows the same rule as alpha. In the non-custom case it is
                            // checked as numeric before it is compared with the default.
                            if (isExpert)
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                        isDefaultAssign = true;
                                    else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) <= 0)
                                        isDefaultAssign = true;
                                    else
                                        _tieBack.Qskin =
                                            new PhysicalPressure(double.Parse(item.ItemArray.ElementAt(par).ToString()));
                                }
                                else isDefaultAssign = true;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                        isDefaultAssign = true;
                                    else if (_tieBack.Qskin != new PhysicalPressure(
                                                 double.Parse(item.ItemArray.ElementAt(par).ToString())))
                                        isDefaultAssign = true;
                                }
                                else
                                    isDefaultAssign = true;
                            }

                            par++;
                            isExpert = false;
                            if (item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("YES") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SI") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SÌ"))
                                isExpert = true;
                            _tieBack.PermanentAnchor = isExpert;

                            par++;
                            isExpert = false;
                            if (item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("YES") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SI") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SÌ"))
                                isExpert = true;
                            _tieBack.ConsiderPlasticBehavior = isExpert;

                            // With plastic behavior on, a missing, non-numeric or negative
                            // ultimate load becomes PhysicalForce(100). That way CheckPreload,
                            // which rejects plastic rows with a null or zero ultimate load, is not
                            // tripped by a missing value.
                            par++;
                            if (isExpert)
                            {
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    {
                                        _tieBack.UltimateLoad = new PhysicalForce(100);
                                        isDefaultAssign       = true;
                                    }
                                    else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    {
                                        _tieBack.UltimateLoad = new PhysicalForce(100);
                                        isDefaultAssign       = true;
                                    }
                                    else
                                        _tieBack.UltimateLoad =
                                            new PhysicalForce(
                                                double.Parse(item.ItemArray.ElementAt(par).ToString()));
                                }
                                else
                                {
                                    _tieBack.UltimateLoad = new PhysicalForce(100);
                                    isDefaultAssign       = true;
                                }
                            }
                            else
                            {
                                // With plastic behavior off, the value is only compared with the
                                // default, and an empty column passes without setting any flag.
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                {
                                    if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                        isDefaultAssign = true;
                                    else if (_tieBack.UltimateLoad != new PhysicalForce(
                                                 double.Parse(item.ItemArray.ElementAt(par).ToString())))
                                        isDefaultAssign = true;
                                }
                            }

                            par++;
                            isExpert = false;
                            if (item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("YES") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SI") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SÌ"))
                                isExpert = true;
                            _tieBack.IsConnectedToSlaveNode = isExpert;

                            par++;
                            isExpert = false;
                            if (item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("YES") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SI") ||
                                item.ItemArray.ElementAt(par).ToString().ToUpper().Equals("SÌ"))
                                isExpert = true;
                            _tieBack.HasWaler = isExpert;

                            par++;
                            // For a tieback with a waler, column 20 is the waler name and column
                            // 21 its section name. par is advanced between the two reads by the
                            // par++ inside the index.
                            if (isExpert)
                            {
                                var importedWalerName     = item.ItemArray.ElementAt(par++).ToString();
                                var importedWalerSection  = item.ItemArray.ElementAt(par).ToString();
                                var projectWalersCollection =
                                    ServiceLocator.WalerService.GetAllWalersInProject();
                                var projectWalerSectionsCollection =
                                    ServiceLocator.WalerService.GetWalerSections();

                                bool isNotWalerSectionName = false;

                                // A waler name already used in the project is replaced by
                                // GenerateNewName over all project walers, with a one-time notice
                                // in msgCause.
                                if (projectWalersCollection.FirstOrDefault(x => x.Name.Equals(importedWalerName)) !=
                                    null)
                                {
                                    importedWalerName = UtilityHelper.GenerateNewName(importedWalerName,
                                        projectWalersCollection.Select(x => x.Name).ToArray());

                                    if (!string.IsNullOrEmpty(msgCause) && !msgCause.Contains(
                                            InputDataTableTiebackPropertyRes.MessageBox_WalerNameExists))
                                        msgCause += "\n" + InputDataTableTiebackPropertyRes
                                            .MessageBox_WalerNameExists;
                                    else if (string.IsNullOrEmpty(msgCause))
                                        msgCause = InputDataTableTiebackPropertyRes.MessageBox_WalerNameExists;
                                }

                                if (projectWalerSectionsCollection.FirstOrDefault(x =>
                                        x.Name.Equals(importedWalerSection)) == null)
                                {
                                    isDefaultAssign          = true;
                                    isNotWalerSectionName = true;
                                }

                                // The row is added and the list applied before AddWaler, because
                                // AddWaler reads the tieback back from TieBackService by Id. The
                                // tieback and its new waler are then recorded for a possible
                                // rollback.
                                to = TieBackTO.CreateTO(_tieBack);
                                TiebackTOList.Add(to);
                                ApplyModification();
                                AddWaler(to);

                                tiebacksImported.Add(_tieBack);
                                walersImported.Add(ServiceLocator.WalerService.GetWalerById(to.Waler.Id));

                                // Name and section are set on the waler after it is created. An
                                // unknown section name leaves the default waler section and sets
                                // isDefaultAssign.
                                to.Waler.Name = importedWalerName;
                                if (!isNotWalerSectionName)
                                {
                                    to.Waler.Section = projectWalerSectionsCollection.FirstOrDefault(x =>
                                        x.Name.Equals(importedWalerSection));
                                }

                                // Setting ItemsSource to null and back makes the grid rebuild its
                                // rows so the new waler shows.
                                View.datag.ItemsSource = null;
                                View.datag.ItemsSource = TiebackTOList;
                                RaisePropertyChanged(TiebackTOListPropertyName);
                            }
                            else
                            {
                                // Without a waler, any text in the waler name or section column is
                                // ignored and sets isDefaultAssign.
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par++).ToString()))
                                    isDefaultAssign = true;
                                if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                            }

                            // Rows without a waler are added to the list here; rows with a waler
                            // were already added in the waler branch.
                            if (to == null)
                            {
                                to = TieBackTO.CreateTO(_tieBack);
                                TiebackTOList.Add(to);
                            }

                            par++;
                            // Foundation movement uses the same YES/SI/SÌ rule, compared without
                            // regard to case.
                            _tieBack.FoundationMovement = item.ItemArray.ElementAt(par).ToString()
                                .Equals("YES", StringComparison.OrdinalIgnoreCase) ||
                                                          item.ItemArray.ElementAt(par).ToString()
                                                              .Equals("SI", StringComparison.OrdinalIgnoreCase) ||
                                                          item.ItemArray.ElementAt(par).ToString()
                                                              .Equals("SÌ", StringComparison.OrdinalIgnoreCase);

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.WallMovementFraction =
                                        new PhysicalPercentage(
                                            double.Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;

                            par++;
                            if (!string.IsNullOrEmpty(item.ItemArray.ElementAt(par).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(item.ItemArray.ElementAt(par).ToString()))
                                    isDefaultAssign = true;
                                else if (double.Parse(item.ItemArray.ElementAt(par).ToString()) < 0)
                                    isDefaultAssign = true;
                                else
                                    _tieBack.ElevationOnWall =
                                        new PhysicalLength(double
                                            .Parse(item.ItemArray.ElementAt(par).ToString()));
                            }
                            else isDefaultAssign = true;
                        }
                    }
                    else
                        MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_WallNotExist, GlobalRes.Error,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    // Collected notices are shown only if the import ran to the end, because an
                    // aborted import has already shown its error.
                    if (!string.IsNullOrEmpty(msgCause))
                    {
                        if (!impossibleToDoImport)
                            MessageBox.Show(msgCause, GlobalRes.MessageBox_Warning, MessageBoxButton.OK,
                                MessageBoxImage.Information);
                    }

                    if (isDefaultAssign && !impossibleToDoImport)
                    {
                        MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_DefaultValuesAssigned,
                            GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are told apart only by their message text. A message mentioning format
                // gets the wrong-format message, one mentioning file gets the file-open message,
                // and any other exception shows nothing.
                if (ex.Message.Contains("format")) MessageBox.Show(InputDataTableTiebackPropertyRes
                        .MessageBox_WrongFormat, GlobalRes.Error,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                else if (ex.Message.Contains("file")) MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_FileIsOpen, GlobalRes.Error,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Rollback deletes the walers first. Then each tieback is deleted, its row removed
            // from the list and one undoable action popped, and finally the menu command states
            // are refreshed.
            if (impossibleToDoImport)
            {
                foreach (var walerImported in walersImported)
                {
                    ServiceLocator.WalerService.DeleteWaler(walerImported);
                }
                foreach (var tiebackImported in tiebacksImported)
                {
                    ServiceLocator.TieBackService.DeleteTieBack(tiebackImported);
                    var to = TieBackTO.CreateTO(tiebackImported);
                    // The row is removed by TieBackTO equality with a freshly built TO.
                    TiebackTOList.Remove(to);
                    CommandManager.PopLastUndoableAction();
                }
                CommandManager.MenuViewModel.UpdateCommandsState();
            }
        }

        /// <summary>
        /// Handler behind ImportExcelFile. It stops at once when the current stage has no wall
        /// elements, then reads the chosen file into a DataTable and turns each row into a default
        /// tieback that takes every field that parses. A row whose wall, Z, Z validity,
        /// design-section extent or angle fails is skipped with a line in errorBuilder, while the
        /// other rows are still imported. Skipped rows, renames and the defaults notice are shown
        /// together at the end.
        /// </summary>
        private void ExecuteImportExcelFile()
        {
            bool impossibleToDoImport = false;
            var tiebacksImportedForPossibleCancel = new List<TieBack>();
            var walersImportedForPossibleCancel = new List<Waler>();

            try
            {
                if (ServiceLocator.WallElementService.GetAllWallElementsByStage(ServiceLocator.ApplicationService.CurrentStage).Count == 0)
                {
                    MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_NoRetainingWalls, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                string filePath = GetFilePathToImport();
                // A cancelled dialog returns an empty path, which ends the command without a
                // message.
                if (string.IsNullOrEmpty(filePath)) return;

                // Fields are read by position, not by header text, so the file must keep the
                // export column order. The header line has already been consumed by
                // GetFileAsDataTable.
                var rowsToImport = GetFileAsDataTable(filePath).Select().ToList();
                var errorBuilder = new StringBuilder();
                var isDefaultAssigned = false;

                foreach (var importedTieback in rowsToImport)
                {
                    var name = importedTieback.ItemArray[0].ToString();
                    // The name comes from column 0, the wall side from 1 and Z from 2. A null wall
                    // or Z means the reason is already in errorBuilder, and the row is skipped.
                    var wall = GetImportedTiebackWall(importedTieback.ItemArray[1].ToString(), name, ref errorBuilder);
                    if (wall == null) continue;

                    var tieBackZ = GetZImportedTieback(importedTieback.ItemArray[2].ToString(), name, ref errorBuilder);
                    if (tieBackZ == null) continue;

                    var _tieBack = new TieBack();

                    // The default tieback is created on the row's wall, avoiding the names already
                    // in the list. Its name is then replaced by the file's name when one is given.
                    _tieBack = ServiceLocator.TieBackService.CreateDefaultTieBack(wall, ServiceLocator.ApplicationService.CurrentStage, TiebackTOList.Select(x => x.Name).ToArray());

                    _tieBack.Name = GetImportedTiebackName(name, _tieBack.Name, ref errorBuilder, ref isDefaultAssigned);

                    // parameterIndex points at the Z column, and every later read pre-increments
                    // it. Example: the section is read from column 3, free length from 4, and so
                    // on up to elevation at 24.
                    var parameterIndex = 2;

                    _tieBack.Z = tieBackZ;

                    // Z validity and an end point inside the design section are checked with
                    // warnings suppressed. A failure adds a line naming the tieback and skips the
                    // rest of the row, so no TO is created for it.
                    if (!ServiceLocator.TieBackService.IsTiebackZValid(_tieBack, showWarning: false)) errorBuilder.AppendLine(string.Format(InputDataTableTiebackPropertyRes.MessageBox_ImportZCoordinate, _tieBack.Name)); //"Non è possibile importare il tirante "
                    else if (ServiceLocator.TieBackService.IsTiebackEndPointOutOfDesignSectionExtension(_tieBack, ServiceLocator.MainModelService.GetCurrentDesignSection(), showWarning: false)) errorBuilder.AppendLine(string.Format(InputDataTableTiebackPropertyRes.MessageBox_TiebackOutOfBoundaries, _tieBack.Name)); //"Non è possibile importare il tirante "
                    else
                    {
                        var tiebackSection =
                            ServiceLocator.TieBackService.GetTieBackSections().FirstOrDefault(x =>
                                x.Name.Equals(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()));
                        // The section is matched by exact name. An unknown name keeps the default
                        // section and sets isDefaultAssigned.
                        if (tiebackSection != null) _tieBack.Section = tiebackSection;
                        else isDefaultAssigned                       = true;

                        // Free length, bond length, Lfix percentage, drilling diameter, spacing
                        // and prestress are each applied only when CheckIsNumericalAndNotNegative
                        // accepts the text. Otherwise the default stays and isDefaultAssigned is
                        // set.
                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.FreeLength = new PhysicalLength(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.BondLength = new PhysicalLength(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.LfixPercentage = new PhysicalPercentage(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.DrillingDiameter = new PhysicalLength(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        // An angle that parses is applied first and then checked. If
                        // TieBackService rejects it, the message gives the allowed range from the
                        // wall's ExitCosine (0 to 89 when it equals 1, otherwise 91 to 180), and
                        // continue drops the row. A missing or negative angle just keeps the
                        // default.
                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                        {
                            _tieBack.Angle = new PhysicalAngle(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                            if (!ServiceLocator.TieBackService.IsTiebackAngleValid(_tieBack, showWarning: false))
                            {
                                errorBuilder.AppendLine(string.Format(
                                    InputDataTableTiebackPropertyRes.MessageBox_ImportAngleNotValid, 
                                    _tieBack.Name, 
                                    (double)_tieBack.Wall.ExitCosine == 1 ? 0 : 91, 
                                    (double)_tieBack.Wall.ExitCosine == 1 ? 89 : 180));
                                continue;
                            }
                        }
                        else 
                            isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.HorizontalSpacing = new PhysicalLength(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.PreStress = new PhysicalForce(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                        else isDefaultAssigned = true;

                        // Column 11 becomes the custom verification flag, which decides how
                        // columns 12 to 14 are treated.
                        bool isExpert = StringToBool(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString());
                        _tieBack.CustomVerificationParameters = isExpert;

                        // Without custom parameters, the grouting method text is parsed
                        // case-insensitively as a TiebackGroutingMethodEnum name, and empty or
                        // unknown text keeps the default. Both branches advance parameterIndex
                        // exactly once, so later columns stay aligned.
                        if (!isExpert)
                        {
                            if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                            {
                                if (Enum.TryParse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString().ToUpper(),
                        ignoreCase: true, out TieBack.TiebackGroutingMethodEnum importedMethod))
                                    _tieBack.GroutingMethod = importedMethod;
                                else 
                                    isDefaultAssigned = true;
                            }
                            else
                                isDefaultAssigned = true;
                        }
                        else if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                        {
                            if (!_tieBack.GroutingMethod.Equals(tiebackSection))
                                isDefaultAssigned = true;
                        }

                        // With custom parameters, alpha in column 13 must be numeric and above
                        // zero. Without them, the value is only compared with the default alpha,
                        // and a different or empty value sets isDefaultAssigned. Each path
                        // advances parameterIndex exactly once.
                        if (isExpert)
                        {
                            if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()))
                                    isDefaultAssigned = true;
                                else if (double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()) <= 0)
                                    isDefaultAssigned = true;
                                else
                                    _tieBack.AlfaCoefficient = new PhysicalPure(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                            }
                            else isDefaultAssigned = true;
                        }
                        else if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                        {
                            if (_tieBack.AlfaCoefficient != new PhysicalPure(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString())))
                                isDefaultAssigned = true;
                        }
                        else isDefaultAssigned = true;

                        // Qskin in column 14 follows the alpha rule. In the non-custom path it is
                        // first checked as numeric before it is compared with the default.
                        if (isExpert)
                        {
                            if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                            {
                                if (!UtilityHelper.CheckIsNumerical(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()))
                                    isDefaultAssigned = true;
                                else if (double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()) <= 0)
                                    isDefaultAssigned = true;
                                else
                                    _tieBack.Qskin = new PhysicalPressure(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                            }
                            else isDefaultAssigned = true;
                        }
                        else if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                        {
                            if (!UtilityHelper.CheckIsNumerical(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()))
                                isDefaultAssigned = true;
                            else if (_tieBack.Qskin != new PhysicalPressure(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString())))
                                isDefaultAssigned = true;
                        }
                        else isDefaultAssigned = true;

                        // Columns 15 and 16 are the permanent anchor and plastic behavior flags.
                        _tieBack.PermanentAnchor = StringToBool(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString());
                        _tieBack.ConsiderPlasticBehavior = StringToBool(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString());

                        // Column 17: with plastic behavior on, the ultimate load must be numeric
                        // and not negative, otherwise PhysicalForce(100) is used so a missing
                        // value does not trip CheckPreload. With plastic behavior off, a differing
                        // value only sets isDefaultAssigned, and an empty column passes.
                        if (_tieBack.ConsiderPlasticBehavior)
                        {
                            if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) _tieBack.UltimateLoad = new PhysicalForce(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()));
                            else
                            {
                                _tieBack.UltimateLoad = new PhysicalForce(100);
                                isDefaultAssigned = true;
                            }
                        }
                        else if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString()))
                        {
                            if (!UtilityHelper.CheckIsNumerical(importedTieback.ItemArray.ElementAt(parameterIndex).ToString())) isDefaultAssigned = true;
                            else if (_tieBack.UltimateLoad != new PhysicalForce(double.Parse(importedTieback.ItemArray.ElementAt(parameterIndex).ToString()))) isDefaultAssigned = true;
                        }
                        // Columns 18 and 19 are the slave node flag and the waler flag.
                        _tieBack.IsConnectedToSlaveNode = StringToBool(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString());
                        _tieBack.HasWaler = StringToBool(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString());

                        TieBackTO tbTO = null;

                        // Columns 20 and 21 give the waler name and its section name. A waler name
                        // already in the project gets a generated one and a single notice, and an
                        // unknown section keeps the default waler section and sets
                        // isDefaultAssigned.
                        if (_tieBack.HasWaler)
                        {
                            var importedWalerName = importedTieback.ItemArray[++parameterIndex].ToString();
                            var importedWalerSection = importedTieback.ItemArray.ElementAt(++parameterIndex).ToString();

                            var projectWalersCollection = ServiceLocator.WalerService.GetAllWalersInProject();
                            var projectWalerSectionsCollection = ServiceLocator.WalerService.GetWalerSections();
                            var isNotWalerSectionName = false;

                            if (projectWalersCollection.FirstOrDefault(x => x.Name.Equals(importedWalerName)) != null)
                            {
                                importedWalerName = UtilityHelper.GenerateNewName(importedWalerName, projectWalersCollection.Select(x => x.Name).ToArray());
                                if (!errorBuilder.ToString().Contains(InputDataTableTiebackPropertyRes.MessageBox_WalerNameExists)) errorBuilder.AppendLine(string.Format(InputDataTableTiebackPropertyRes.MessageBox_WalerNameExists));
                            }

                            if (projectWalerSectionsCollection.FirstOrDefault(x => x.Name.Equals(importedWalerSection)) == null)
                            {
                                isDefaultAssigned = true;
                                isNotWalerSectionName = true;
                            }

                            // The row is added and the list applied before AddWaler, which reads
                            // the tieback back from TieBackService by Id and uses its wall. The
                            // tieback and its waler are then recorded for a possible rollback.
                            tbTO = TieBackTO.CreateTO(_tieBack);
                            TiebackTOList.Add(tbTO);
                            ApplyModification();
                            AddWaler(tbTO);

                            tiebacksImportedForPossibleCancel.Add(_tieBack);
                            walersImportedForPossibleCancel.Add(ServiceLocator.WalerService.GetWalerById(tbTO.Waler.Id));

                            tbTO.Waler.Name = importedWalerName;
                            if (!isNotWalerSectionName) tbTO.Waler.Section = projectWalerSectionsCollection.FirstOrDefault(x => x.Name.Equals(importedWalerSection));

                            // Setting ItemsSource to null and back makes the grid rebuild its rows
                            // so the new waler shows.
                            View.datag.ItemsSource = null;
                            View.datag.ItemsSource = TiebackTOList;
                            RaisePropertyChanged(TiebackTOListPropertyName);
                        }
                        else
                        {
                            // Without a waler, columns 20 and 21 are still consumed, and any text
                            // in them sets isDefaultAssigned.
                            if (!string.IsNullOrEmpty(importedTieback.ItemArray[++parameterIndex].ToString())) isDefaultAssigned = true;
                            if (!string.IsNullOrEmpty(importedTieback.ItemArray.ElementAt(++parameterIndex).ToString())) isDefaultAssigned = true;
                        }

                        // The last three columns use ElementAtOrDefault with an empty fallback. If
                        // the table has fewer columns, foundation movement reads as false and wall
                        // movement and elevation keep their defaults.
                        _tieBack.FoundationMovement = StringToBool(importedTieback.ItemArray.ElementAtOrDefault(++parameterIndex)?.ToString() ?? string.Empty);

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAtOrDefault(++parameterIndex)?.ToString() ?? string.Empty)) _tieBack.WallMovementFraction = new PhysicalPercentage(double.Parse(importedTieback.ItemArray.ElementAtOrDefault(parameterIndex)?.ToString() ?? string.Empty));
                        else isDefaultAssigned = true;

                        if (CheckIsNumericalAndNotNegative(importedTieback.ItemArray.ElementAtOrDefault(++parameterIndex)?.ToString() ?? string.Empty)) _tieBack.ElevationOnWall = new PhysicalLength(double.Parse(importedTieback.ItemArray.ElementAtOrDefault(parameterIndex)?.ToString() ?? string.Empty));
                        else isDefaultAssigned = true;

                        // A row without a waler gets its TO only now, after every field is set. A
                        // waler row already has its TO, so the last three fields are copied onto
                        // it.
                        if (tbTO == null)
                        {
                            tbTO = TieBackTO.CreateTO(_tieBack);
                            TiebackTOList.Add(tbTO);
                        }
                        else
                        {
                            tbTO.FoundationMovement = _tieBack.FoundationMovement;
                            tbTO.WallMovementFraction = _tieBack.WallMovementFraction;
                            tbTO.ElevationOnWall = _tieBack.ElevationOnWall;
                        }
                    }
                }

                // Every skipped row and rename notice is shown together in one warning.
                if (!string.IsNullOrEmpty(errorBuilder.ToString()) && !impossibleToDoImport)
                {
                    MessageBox.Show(errorBuilder.ToString(), GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                if (isDefaultAssigned && !impossibleToDoImport)
                {
                    MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_DefaultValuesAssigned,
                        GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (FormatException)
            {
                // A FormatException from any double.Parse ends the whole import with the
                // wrong-format message.
                MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_WrongFormat, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                // An IOException caused by a locked file gets the file-open message. Other
                // exceptions show nothing.
                if (ex is IOException ioException && IsFileLocked(ioException))
                {
                    MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_FileIsOpen, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            finally
            {
                // When impossibleToDoImport is set, the same rollback as the older importer runs:
                // walers first, then one tieback deletion, row removal and undo pop per tieback,
                // then the menu command states are refreshed.
                if (impossibleToDoImport)
                {
                    foreach (var walerImported in walersImportedForPossibleCancel)
                    {
                        ServiceLocator.WalerService.DeleteWaler(walerImported);
                    }
                    foreach (var tiebackImported in tiebacksImportedForPossibleCancel)
                    {
                        ServiceLocator.TieBackService.DeleteTieBack(tiebackImported);
                        var to = TieBackTO.CreateTO(tiebackImported);
                        TiebackTOList.Remove(to);
                        CommandManager.PopLastUndoableAction();
                    }
                    CommandManager.MenuViewModel.UpdateCommandsState();
                }

            }
        }
        /// <summary>
        /// Shows an open dialog limited to .xls* and .csv files, and returns an empty string when
        /// the user cancels.
        /// </summary>
        private string GetFilePathToImport()
        {
            var selectFileDialog = new OpenFileDialog
            {
                Title = "Browse Excel files",
                CheckFileExists = true,
                CheckPathExists = true,
                Filter = "Excel Files|*.xls*;*.csv"
            };

            if(selectFileDialog.ShowDialog() != true)
                return string.Empty;

            return selectFileDialog.FileName;
        }
        /// <summary>
        /// Resolves the wall for a row from its side text through four checks: empty text, text
        /// that is not a WallPlacementEnum name, no wall on that side in the current stage, and
        /// CanAddTiebackByWallAndStage refusing. Each failing check appends a message formatted
        /// with the tieback name and returns null. Otherwise it returns the first wall on that
        /// side.
        /// </summary>
        private Wall GetImportedTiebackWall(string wallPlacement, string tiebackName, ref StringBuilder errorBuilder)
        {
            if (string.IsNullOrEmpty(wallPlacement))
            {
                // "Il campo dell importazione del tirante non esiste."
                var msaEmptyAttribute = string.Format(InputDataTableTiebackPropertyRes.MessageBox_WallAttributeEmpty, tiebackName);
                errorBuilder.AppendLine(msaEmptyAttribute);
                return null;
            }

            // Enum.TryParse ignores case here and also accepts a numeric string as the underlying
            // enum value.
            if (!Enum.TryParse(wallPlacement.ToUpper(), ignoreCase: true, out WallPlacementEnum importedWallPlacement))
            {
                // "Il dato sulla paratia del tirante non è corretto. "
                var msaWrongWallPlacement = string.Format(InputDataTableTiebackPropertyRes.MessageBox_WallPlacement, tiebackName);
                errorBuilder.AppendLine(msaWrongWallPlacement);
                return null;
            }

            var wallCollection = ServiceLocator.MainModelService.GetAllWallsByStage(ServiceLocator.ApplicationService.CurrentStage);

            if (!wallCollection.Any(x => x.WallPlacement == importedWallPlacement))
            {
                var msgWallPlacementMissing = string.Format(InputDataTableTiebackPropertyRes.MessageBox_WallWithPlacementNotExist, tiebackName);
                errorBuilder.AppendLine(msgWallPlacementMissing);
                return null;
            }

            var wall = wallCollection.FirstOrDefault(x => x.WallPlacement == importedWallPlacement);
            if (!ServiceLocator.TieBackService.CanAddTiebackByWallAndStage(wall, ServiceLocator.ApplicationService.CurrentStage, false))
            {
                var msgWrongWallPlacement = string.Format(InputDataTableTiebackPropertyRes.MessageBox_TiebackWallElementNotExisting, tiebackName); 
                errorBuilder.AppendLine(msgWrongWallPlacement);
                return null;
            }

            return wall;
        }
        /// <summary>
        /// Returns Z as a PhysicalLength, or null after appending a message when the text is empty
        /// or not numeric. double.Parse uses the current culture.
        /// </summary>
        private PhysicalLength GetZImportedTieback(string zValue, string tiebackName, ref StringBuilder errorBuilder)
        {
            //se il dato non esiste oppure non è numerico
            if (string.IsNullOrEmpty(zValue) || !UtilityHelper.CheckIsNumerical(zValue))
            {
                var msgWrongZValue = string.Format(InputDataTableTiebackPropertyRes.MessageBox_TiebackZempty, tiebackName); //"The import of the tieback Z coordinate is empty or wrong: "
                errorBuilder.AppendLine(msgWrongZValue);

                return null;
            }

            return new PhysicalLength(double.Parse(zValue));
        }

        /// <summary>
        /// True only for YES, SI or SÌ, ignoring case, so the "Si" and "No" written by the export
        /// read back as true and false. Any other text, including empty, is false. A null argument
        /// would throw, so callers pass an empty string for the optional last columns.
        /// </summary>
        private bool StringToBool(string textValue)
        {
            return textValue.Equals("YES", StringComparison.OrdinalIgnoreCase)
                || textValue.Equals("SI", StringComparison.OrdinalIgnoreCase)
                || textValue.Equals("SÌ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the file's name when present; otherwise it keeps the default and sets
        /// isDefaultAssigned. A name already used by a row is replaced through GenerateNewName over
        /// all row names, and the rename notice goes into errorBuilder only the first time. With no
        /// rows yet, the name is returned unchecked.
        /// </summary>
        private string GetImportedTiebackName(string importedName, string defaultName, ref StringBuilder errorBuilder, ref bool isDefaultAssigned)
        {
            if (!string.IsNullOrEmpty(importedName)) defaultName = importedName;
            else isDefaultAssigned = true;

            if (TiebackTOList.Count == 0) return defaultName;
            if (TiebackTOList.Any(x => x.Name.Equals(defaultName)))
            {
                defaultName = UtilityHelper.GenerateNewName(defaultName, TiebackTOList.Select(x => x.Name).ToArray());
                if (!errorBuilder.ToString().Contains(InputDataTableTiebackPropertyRes.MessageBox_TiebackNewName)) errorBuilder.AppendLine(InputDataTableTiebackPropertyRes.MessageBox_TiebackNewName);
            }

            return defaultName;
        }

        /// <summary>
        /// Accepts zero and positive numbers. Example: "" and "-1" give false, and "0" gives true,
        /// provided CheckIsNumerical and double.Parse agree on the text.
        /// </summary>
        private bool CheckIsNumericalAndNotNegative(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            if (!UtilityHelper.CheckIsNumerical(value)) return false;

            if (double.Parse(value) < 0) return false;
            return true;
        }

        /// <summary>
        /// Same as CheckIsNumericalAndNotNegative, except that zero is rejected too.
        /// </summary>
        private bool CheckIsNumericalAndPositive(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            if (!UtilityHelper.CheckIsNumerical(value)) return false;

            if (double.Parse(value) <= 0) return false;
            return true;
        }

        /// <summary>
        /// Keeps the low 16 bits of the exception's HRESULT, which for Win32-based HRESULTs is the
        /// Win32 error code, and matches 32 (sharing violation) or 33 (lock violation). Example:
        /// 0x80070020 &amp; 0xFFFF = 0x20 = 32, so the result is true.
        /// </summary>
        public static bool IsFileLocked(IOException ex)
        {
            var errorCode = Marshal.GetHRForException(ex) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }

        /// <summary>
        /// Chooses the reader by the ending of the file name: .xls and .xlsx go to ClosedXML, .csv
        /// to CsvHelper. Any other name yields an empty table, so the import loop has no rows.
        /// </summary>
        private DataTable GetFileAsDataTable(string filePath)
        {
            var dataTable = new DataTable();
            if (filePath.EndsWith(".xls") || filePath.EndsWith(".xlsx")) dataTable = ImportExcelToDataTable(filePath);
            else if (filePath.EndsWith(".csv")) dataTable = ImportCsvToDataTable(filePath);
            return dataTable;
        }

        /// <summary>
        /// Reads the first worksheet with ClosedXML. The first used row gives the column names, and
        /// every later used row becomes a data row with one value per column, read by one-based
        /// cell index. Text that parses as a decimal in the current culture is stored as that
        /// decimal, and anything else as the raw cell value.
        /// </summary>
        private DataTable ImportExcelToDataTable(string filePath)
        {
            var dataTable = new DataTable();

            using (var wb = new XLWorkbook(filePath))
            {
                var ws = wb.Worksheet(1);
                foreach (var cell in ws.FirstRowUsed().Cells())
                {
                    dataTable.Columns.Add(cell.GetString());
                }

                foreach (var row in ws.RowsUsed().Skip(1))
                {
                    var dataRow = dataTable.NewRow();
                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        var cellValue = row.Cell(i + 1).Value;
                        if (decimal.TryParse(cellValue.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out decimal decimalValue))
                        {
                            dataRow[i] = decimalValue;
                        }
                        else
                        {
                            dataRow[i] = cellValue;
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }

            return dataTable;
        }
        /// <summary>
        /// Reads a CSV with CsvHelper, using ';' as the delimiter when the current UI culture's
        /// decimal separator is ',' and ',' otherwise. Example: under a culture that writes 2,5 the
        /// delimiter is ';'. The header record names the columns, and each later record fills one
        /// row, field by header name.
        /// </summary>
        public DataTable ImportCsvToDataTable(string filePath)
        {
            var dataTable = new DataTable();
            var config = new CsvConfiguration(CultureInfo.CurrentUICulture)
            {
                Delimiter = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator == "," ? ";" : ",",
                HasHeaderRecord = true
            };

            using (var reader = new StreamReader(filePath))
            using (var csv = new CsvReader(reader, config))
            {
                csv.Read();
                csv.ReadHeader();
                foreach (var header in csv.HeaderRecord)
                    dataTable.Columns.Add(header);
                while (csv.Read())
                {
                    var dataRow = dataTable.NewRow();
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        if (column.DataType == typeof(decimal)) //non funziona
                        {
                            dataRow[column.ColumnName] = csv.GetField<decimal>(column.ColumnName);
                        }
                        else
                            dataRow[column.ColumnName] = csv.GetField(column.ColumnName);
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }

            return dataTable;
        }

        private RelayCommand _exportExcelFile;

        public RelayCommand ExportExcelFile
        {
            get { return _exportExcelFile ?? (_exportExcelFile = new RelayCommand(ExecuteExportExcelFile)); }
        }

        /// <summary>
        /// Writes every row to a new workbook through Excel COM interop, so Excel must be
        /// installed. Headers go in row 1 and tiebacks start at row 2, then the workbook is saved
        /// to the chosen path and Excel quits. A cancelled save dialog ends the export without a
        /// message, and among exceptions only a locked-file IOException shows one.
        /// </summary>
        private void ExecuteExportExcelFile()
        {
            var filePath = GetReportFilePath();
            if (string.IsNullOrEmpty(filePath)) return;

            try
            {
                // A new Excel instance is started for each export.
                var xlApp  = new Microsoft.Office.Interop.Excel.Application();
                var xlWB   = xlApp.Workbooks.Add();

                // Interop collections are one-based, so Worksheets[1] is the first sheet of the
                // new workbook.
                var xlSPW = xlWB.Worksheets[1];

                AddColumnNames(ref xlSPW);
                AddTiebacksExcelFile(ref xlSPW);

                // Missing.Value leaves each optional SaveAs argument at its default, and
                // xlNoChange keeps the current access mode.
                xlWB.SaveAs(filePath, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value);
                xlWB.Close();
                xlApp.Quit();
            }
            catch (Exception ex)
            {
                if (ex is IOException ioException && IsFileLocked(ioException))
                {
                    MessageBox.Show(InputDataTableTiebackPropertyRes.MessageBox_FileIsOpen, GlobalRes.Error,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Row i of the list goes to sheet row i + 2, below the header row, and the list order is
        /// kept.
        /// </summary>
        private void AddTiebacksExcelFile(ref Worksheet ws)
        {
            var row = 2;
            for (int i = 0; i < TiebackTOList.Count; i++)
            {
                var tiebackTO = TiebackTOList[i];
                AddCurrentTiebackDataToExcelFile(ref ws, row + i, tiebackTO);
            }
        }

        /// <summary>
        /// Fills columns 1 to 25 of one row in the order both importers read. Null quantities
        /// become empty strings, booleans become "Si" or "No", and enums are written by name so
        /// Enum.TryParse can read them back. Waler name and section are written only when HasWaler
        /// is set, and then both the waler and its section must be present.
        /// </summary>
        private void AddCurrentTiebackDataToExcelFile(ref Worksheet ws, int row, TieBackTO currentTiebackTO)
        {
            var index = 1;
            ws.Cells[row, index].Value = currentTiebackTO.Name;
            ws.Cells[row, ++index].Value = currentTiebackTO.Wall.WallPlacement.ToString();
            ws.Cells[row, ++index].Value = currentTiebackTO.Z?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.Section?.Name ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.FreeLength?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.BondLength?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.LfixPercentage?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.DrillingDiameter?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.Angle?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.HorizontalSpacing?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.PreStress?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.CustomVerificationParameters ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.GroutingMethod.ToString();
            ws.Cells[row, ++index].Value = currentTiebackTO.AlfaCoefficient?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.Qskin?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.PermanentAnchor ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.ConsiderPlasticBehavior ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.UltimateLoad?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.IsConnectedToSlaveNode ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.HasWaler ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.HasWaler ? currentTiebackTO.Waler.Name : string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.HasWaler ? currentTiebackTO.Waler.Section.Name : string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.FoundationMovement ? "Si" : "No";
            ws.Cells[row, ++index].Value = currentTiebackTO.WallMovementFraction?.Value?.ToString() ?? string.Empty;
            ws.Cells[row, ++index].Value = currentTiebackTO.ElevationOnWall?.Value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Writes the 25 header cells of row 1 in the same order as
        /// AddCurrentTiebackDataToExcelFile, with text wrapping on for the whole sheet. Headers
        /// that carry units reuse the Intestazione properties built in Init, so the exported units
        /// follow the current unit system.
        /// </summary>
        private void AddColumnNames(ref Worksheet ws)
        {
            ws.Cells.Style.WrapText = true;

            var rowIndex = 1;
            var columnIndex = 1;

            ws.Cells[rowIndex, columnIndex].Value = InputDataTableTiebackPropertyRes.Name; // "Nome";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.Wall; // "Paratia";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneZ; // "Z [m]";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.Section; // "Sezione";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneLLibera; // "Lfree [m]";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneLBulbo; // "Lbulb [m]";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneLfixPercentage; // "Intervallo fisso [%Lb]";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneDrillingDiameter; // "Diametro di perforazione [m]";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneAngle; // "Inclinazione[°]";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneHorizontalSpacing; //Interasse orizzontale [m]
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazionePreLoad; // "Precarico [kN]";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes
                    .CustomVerificationParameters; //"Inserisci valori personalizzati";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.GroutingMethod; //"Tecnica di iniezione";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.Alpha; // "Alfa";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneQskin; // "Qskin [Kpa]";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.PermanentAnchor; //"Ancoraggio Permanente";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes
                    .ConsiderPlasticBehavior; //"Rottura dell'acciaio per snervamento";
            ws.Cells[rowIndex, ++columnIndex].Value = IntestazioneUltimateLoad; // "Rsk [kN]";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.SlaveNode; // "Tirante su nodo secondario";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.HasWaler; //"Associa correntino già esistente";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes
                    .SectionNameDistributionBeam; //"Correntino-Nome sezione (se già esistente)";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes
                    .SectionTypeDistributionBeam; //"Correntino-Tipo sezione (se già esistente)";
            ws.Cells[rowIndex, ++columnIndex].Value =
                InputDataTableTiebackPropertyRes.ConsiderFoundationMovement; //"Considera movimento in fondazione";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.WallMovement; //"Frazione movimento paratia";
            ws.Cells[rowIndex, ++columnIndex].Value = InputDataTableTiebackPropertyRes.ElevationOnFoundation; //"Elevazione del tirante su parete";
        }

        /// <summary>
        /// Save dialog for .xlsx files that opens on the desktop. It returns the chosen path, or an
        /// empty string when the user cancels.
        /// </summary>
        private string GetReportFilePath()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Excel Workbook (*.xlsx)|*.xlsx",
                Title = "Salva come Excel",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        #region  Refresh property grid

        private RelayCommand _refreshGrid;

        public RelayCommand RefreshGrid
        {
            get { return _refreshGrid ?? (_refreshGrid = new RelayCommand(WRefreshGrid)); }
        }

        /// <summary>
        /// Re-reads every item of the view's grid so changed TO values show. It needs View to be
        /// set.
        /// </summary>
        public void WRefreshGrid()
        {
            View.datag.Items.Refresh();
        }

        /// <summary>
        /// Adds a row built from the given model tieback. No model object is created here.
        /// </summary>
        public void CopyTieBack(TieBack tieback)
        {
            var to = TieBackTO.CreateTO(tieback);
            TiebackTOList.Add(to);
        }

        #endregion

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand)); }
        }

        /// <summary>
        /// Applies the list without closing the window.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        /// <summary>
        /// Closes the window without registering the list, so only changes already applied remain.
        /// _view is cleared after closing.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }


        /// <summary>
        /// True when TieBackService finds a tieback with the same Id.
        /// </summary>
        public bool verifyTieBackSaved(TieBack Tieback)
        {
            var res = false;
            if (ServiceLocator.TieBackService.GetTieBackById(Tieback.Id) != null)
                res = true;
            return res;
        }

        /// <summary>
        /// When CheckPreload passes, it sets ModificationReset and then commits the whole list as
        /// one ModifyTieBackTOListAction. Otherwise it shows the preload error and commits nothing.
        /// Both importers call it before AddWaler.
        /// </summary>
        public void ApplyModification()
        {
            if (CheckPreload())
            {
                logger.Debug("ExecuteApplyModification");
                ModificationReset = true; // obbliga la vista a chiamare l'evento di update delle property com.t.
                CommandManager.RegisterActionRequest(new ModifyTieBackTOListAction(TiebackTOList));
            }
            else
                MessageBox.Show(InputDataTableTiebackPropertyRes.MessagePreload, "Warning", MessageBoxButton.OK,
                    MessageBoxImage.Error);
        }


        private ObservableCollection<TieBackTO> SetDefaultAnalysisStratigraphyList(
            ObservableCollection<TieBackTO> analysisLayerList)
        {
            analysisLayerList = new ObservableCollection<TieBackTO>();
            return analysisLayerList;
        }
    }
}
