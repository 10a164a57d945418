using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// A user catalogue saved where it cannot be written tells the user, instead of letting the write's exception out of
    /// the save.
    /// </summary>
    public class CatalogSaveTests
    {
        [Fact]
        public void SheetPileCatalogSavedWhereItCannotBeWrittenTellsTheUser()
        {
            // Built without its constructor, which reads the last file's path from the registry.
            var viewModel = (SheetPileCatalogViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SheetPileCatalogViewModel));
            typeof(SheetPileCatalogViewModel).GetField("_userSheetPileProfileList", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(viewModel, new ObservableCollection<SheetPileSection> { new SheetPileSection() });
            typeof(SheetPileCatalogViewModel).GetField("_dBfile", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, "/no/such/folder/sheetpiles.xml");

            // The message is a message box, which cannot open here: that is what stops the save.
            var stop = Record.Exception(() => viewModel.UpdateDBUponConfirmation(true));
            Assert.Contains(stop.StackTrace.Split('\n'), line => line.Contains("MessageBox.Show"));
        }
    }
}
