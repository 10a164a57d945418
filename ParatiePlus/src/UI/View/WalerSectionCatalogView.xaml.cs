/*
 * Code-behind for a waler section catalog window whose DataContext is a
 * WalerSectionCatalogViewModel. Once the window is loaded, it hands itself to the view model. A
 * section type change and the window's load both refresh the selected profile list. Edits to the
 * rebar or stirrup combo or text box recompute the matching area.
 */
using ParatiePlusModel.Model;
using ParatiePlus.UI.ViewModel;
    using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// WalerSectionCatalogView.xaml에 대한 상호 작용 논리.
    /// </summary>
    public partial class WalerSectionCatalogView : Window
    {
        public WalerSectionCatalogView()
        {
            InitializeComponent();
            // SetView runs on Loaded only when DataContext is a WalerSectionCatalogViewModel.
            // CheckRadio is called both here and right after InitializeComponent, so it runs once
            // during construction and again after the view is registered.
            this.Loaded += (_, __) =>
            {
                if (this.DataContext is WalerSectionCatalogViewModel viewModel)
                {
                    viewModel.SetView(this);
                }
                CheckRadio();
            };
            CheckRadio();
        }
        

        //**********************************************
        // 0. 초기 설정 실행
        //**********************************************
        public void CheckRadio()
        {
            // With no WalerSectionTO there is no section type to inspect, so the method returns
            // early.
            if ((this.DataContext as WalerSectionCatalogViewModel).WalerSectionTO == null) 
            { 
                return;
            }

            switch ((this.DataContext as WalerSectionCatalogViewModel).WalerSectionTO.WalerSectionType)
            {
                case WalerSectionTypeEnum.RECTANGULAR:
                    break;
                case WalerSectionTypeEnum.H:
                    break;
            }
        }

        //**********************************************
        // 1. 사용자 인터페이스 이벤트 함수
        //**********************************************

        public void Radio_Checked(Object sender, RoutedEventArgs e)
        {
            var viewModel = (WalerSectionCatalogViewModel)this.DataContext;
            var sectionCatalogItem = viewModel.WalerSectionTO;
        }

        private void WalerSectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the XAML,
            // before the named group boxes are assigned. The update therefore waits until
            // DataContext, both group boxes and WalerSectionTO all exist.
            if(this.DataContext != null && ConcreteMaterialGroupBox !=null && SteelMaterialGroupBox != null && (this.DataContext as WalerSectionCatalogViewModel).WalerSectionTO != null)
            {
                switch ((this.DataContext as WalerSectionCatalogViewModel).WalerSectionTO.WalerSectionType)
                {
                    case WalerSectionTypeEnum.RECTANGULAR:
                        break;
                    case WalerSectionTypeEnum.H:
                        break;
                }
                (this.DataContext as WalerSectionCatalogViewModel).UpdateProfileListSelected();
            }
        }

        private void listBoxWallSections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// On load the profile list selection is refreshed once, independent of any type change.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as WalerSectionCatalogViewModel).UpdateProfileListSelected();
        }

        /// <summary>
        /// Choosing a different rebar in the combo recomputes the rebar area; the call is skipped
        /// while DataContext is null.
        /// </summary>
        private void ComboBox_SelectionRebarChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as WalerSectionCatalogViewModel).UpdateRebarsArea();
            }
        }

        private void ComboBox_SelectionStirrupsChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as WalerSectionCatalogViewModel).UpdateStirrupsArea();
            }
        }

        /// <summary>
        /// Text edits in the rebar box recompute the same area as the rebar combo, so either input
        /// keeps it current.
        /// </summary>
        private void BrilavioTextBox_RebarsTextChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as WalerSectionCatalogViewModel).UpdateRebarsArea();
            }
        }

        /// <summary>
        /// Stirrup text edits mirror the stirrup combo and also call UpdateStirrupsArea.
        /// </summary>
        private void BrilavioTextBox_StirrupsTextChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as WalerSectionCatalogViewModel).UpdateStirrupsArea();
            }
        }
    }
}
