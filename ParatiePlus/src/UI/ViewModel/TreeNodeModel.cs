using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// A node of the object tree of the stage activation dialog (AlberoView): the root, a group
    /// of elements of one kind, or one element with one activation flag per stage.
    /// </summary>
    public class TreeNodeModel
    {
        public string Name { get; set; }
        public bool IsExpanded { get; set; }
        public ImageSource ImageSource { get; set; }
        public ObservableCollection<TreeNodeModel> Children { get; } = new ObservableCollection<TreeNodeModel>();

        /// <summary>
        /// The model element of an element row; null for the root and the groups.
        /// </summary>
        public object ModelObject { get; set; }

        /// <summary>
        /// One flag per stage of the design section, in StageList order; null when the element
        /// has no data for that stage.
        /// </summary>
        public List<bool?> Stage { get; set; } = new List<bool?>();
    }

    /// <summary>The root of the object tree.</summary>
    public class Albero : TreeNodeModel
    {
    }

    /// <summary>A group of elements of one kind (walls, tiebacks, struts...).</summary>
    public class ElementiAlbero : TreeNodeModel
    {
    }

    /// <summary>One element row.</summary>
    public class NodeModel : TreeNodeModel
    {
    }
}
