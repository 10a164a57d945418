/*
 * Builds the right-click menu for a node of the model explorer tree. A switch on the node's type
 * adds MenuItems whose headers come from ModelExplorerRes and whose commands are properties of
 * this view model. Nodes that add model objects first find their owning design section through the
 * node's parent chain and ServiceLocator.MainModelService. They then fill an Add submenu from
 * CreateSubContextMenuForAdd with the matching add command. That entry is disabled when the
 * section's walls or its Axisymm flag rule the object out. Project state such as the design
 * section count and feature enablement is read on every call, so each menu reflects the model at
 * the moment it is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using Tasks = System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows.Controls.Primitives;
using ParatiePlus.UI.ViewModel;
using System.Data.OleDb;
using log4net.Plugin;
using static System.Net.Mime.MediaTypeNames;
using ParatiePlusModelChecker;
using System.Xml.Serialization;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Builds the context menu for one node of the model explorer tree, choosing its entries
        /// from the node's Item.Type. Returns null when there is no node or the type has no case
        /// below, so callers must cope with a null menu.
        /// </summary>
        private ContextMenu CreateContextMenuForSelection(ModelExplorerItemViewModel itemViewModel)
        {
            // This check must come first, because the switch below reads itemViewModel.Item.
            if (itemViewModel == null)
            {
                return null;
            }
            // One new ContextMenu is built per call. Every case appends to it, and every path
            // except the null returns hands it back.
            ContextMenu returnMenu = new ContextMenu();//container che contine menu item
            // The node's type alone picks the menu layout. Node Ids are read only in the cases
            // that must look up a model object.
            switch (itemViewModel.Item.Type)
            {
                case ModelExplorerItemTypeEnum.PROJECT:
                    {
                        // Each case declares its own menuItem inside braces, so the same variable
                        // name can be reused in every case without clashing.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Command = ProjectPropertyCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                // Order here is property, separator, select, insert, clone. When the project has
                // more than one design section, a separator and delete follow.
                case ModelExplorerItemTypeEnum.DESIGN_SECTION:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Command = DesignSectionPropertyCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        // Reassigning menuItem does not remove the previous entry, because that
                        // instance is already held in returnMenu.Items.
                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectDesignSectionCommand;
                        returnMenu.Items.Add(menuItem);

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Insert;
                        menuItem.Command = InsertDesignSectionCommand;
                        returnMenu.Items.Add(menuItem);

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Clone;
                        menuItem.Command = CloneDesignSectionCommand;
                        returnMenu.Items.Add(menuItem);

                        // With one design section or fewer, the delete entry and its separator are
                        // left out by returning early, so the project always keeps at least one
                        // design section. The early return skips the break below and hands back
                        // the menu built so far.
                        if (Project.DesignSectionList.Count <= 1)
                        {
                            return returnMenu;
                        }

                        // funzione per cancellare la sezione di progetto in edit
                        returnMenu.Items.Add(new Separator());

                        // Reached only when DesignSectionList.Count is 2 or more. For example,
                        // with 3 sections the menu ends with a separator followed by the delete
                        // entry.
                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_DeleteDesignSection;
                        menuItem.Command = DeleteDesignSectionCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                // The stage root offers add and rename-all, with no separator between them.
                case ModelExplorerItemTypeEnum.STAGE_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        menuItem.Command = AddStageCommand;
                        returnMenu.Items.Add(menuItem);

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_RenameAll;
                        menuItem.Command = RenameAllStageCommand;
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                // Unlike the design section case, the stage delete entry is always added, whatever
                // the number of stages.
                case ModelExplorerItemTypeEnum.STAGE:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Command = SelectStageCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Command = InsertStageCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Insert;
                        returnMenu.Items.Add(menuItem);

                        menuItem = new MenuItem();
                        menuItem.Command = RenameStageCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Rename;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Command = DeleteStageCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        returnMenu.Items.Add(menuItem);
                        // The stage menu ends with a trailing separator after delete.
                        returnMenu.Items.Add(new Separator());

                        break;
                    }

                // Wall nodes get a property entry and a select entry, split by a separator, and
                // nothing else.
                case ModelExplorerItemTypeEnum.WALL:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Command = WallPropertyCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Command = SelectWallCommand;
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                case ModelExplorerItemTypeEnum.WALL_ELEMENT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        // The owning design section is looked up through the grandparent node, so
                        // this node must sit two levels under the design section node; Parent and
                        // Parent.Parent are dereferenced without a null check.
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // This wall-element call uses the two-argument form of
                        // CreateSubContextMenuForAdd, with AddWallElementCommand.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddWallElementCommand);

                        // Each generated entry is copied into the Add item's children. An empty
                        // collection leaves Add with no children, but it stays enabled.
                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // The Add entry itself has no command; only its children carry one, so
                        // clicking Add just opens the submenu.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        // Same grandparent lookup as for wall elements. The result is read for
                        // Axisymm below, so it must resolve to a section.
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddCombinedWallElementCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // Combined wall elements cannot go into an axisymmetric section. The
                        // submenu is still filled, but disabling the parent entry blocks all of
                        // its children.
                        if (currentDesignSection.Axisymm) // non possono essere inseriti in una sezione assial-simmetrica
                        {
                            menuItem.IsEnabled = false;
                        }

                        // The entry is added even when disabled, so it shows in the menu but
                        // cannot be opened.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.TIEBACK:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The tieback submenu is built unconditionally; no wall or axisymmetry
                        // test applies to tiebacks.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddTiebackCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        // This separator goes inside the add submenu after its generated entries,
                        // not in the root menu, so the table entry below is not set apart from the
                        // add entry.
                        menuItem.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Table;
                        // The table entry is a second top-level item after the add submenu.
                        menuItem.Command = Tabella;
                        // The table entry carries the Tabella command and stays enabled whatever
                        // the design section holds.
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                case ModelExplorerItemTypeEnum.STRUT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        // This lookup result is read right away in the wall test, so it must
                        // resolve to a section.
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Struts need both walls present and enabled. The null test must come
                        // before IsEnabled on each side, because the && short-circuits and would
                        // otherwise dereference a missing wall. With one wall missing or disabled
                        // the add entry appears but stays disabled and empty.
                        if (currentDesignSection.WallLeft != null && currentDesignSection.WallLeft.IsEnabled && currentDesignSection.WallRight != null && currentDesignSection.WallRight.IsEnabled)
                        {
                            // The third argument is true here, unlike most add submenus; the same
                            // flag is passed for slabs and surcharges.
                            var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddStrutCommand, true);

                            foreach (var subMenuItem in subMenuItemCollection)
                            {
                                menuItem.Items.Add(subMenuItem);
                            }
                        }
                        else
                        {
                            // For example, with WallLeft present and enabled but WallRight null,
                            // the test stops at WallRight != null. This branch then runs, and Add
                            // shows greyed out with no children.
                            menuItem.IsEnabled = false;
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.GEOGRID:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Geogrids have no wall or axisymmetry rule, so this Add entry is always
                        // enabled, whatever the section.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddGeogridCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.GEOPILE:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Geopiles follow the geogrid pattern: the submenu is built and nothing
                        // disables it.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddGeopileCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.RACKER:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The RACKER node type is bound to AddRakerCommand. No condition disables
                        // this Add entry.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddRakerCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.SLAB:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        // This lookup result is read right away in the wall test below, so it must
                        // resolve to a section.
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Slabs follow the same two-wall rule as struts: both walls must exist and
                        // be enabled, with the null test first, otherwise the add entry is
                        // disabled and left empty.
                        if (currentDesignSection.WallLeft != null && currentDesignSection.WallLeft.IsEnabled && currentDesignSection.WallRight != null && currentDesignSection.WallRight.IsEnabled)
                        {
                            var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddSlabCommand, true);

                            foreach (var subMenuItem in subMenuItemCollection)
                            {
                                menuItem.Items.Add(subMenuItem);
                            }
                        }
                        else
                        {
                            // Same outcome as for struts: a disabled, empty Add entry when either
                            // wall is missing or disabled.
                            menuItem.IsEnabled = false;
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.SPRING_SUPPORT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Spring supports have no section-based restriction, so the two-argument
                        // submenu is always enabled.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddSpringSupportCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.FIXED_SUPPORT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // Fixed supports are handled the same way as spring supports, with
                        // AddFixedSupportCommand.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddFixedSupportCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }
                case ModelExplorerItemTypeEnum.ANNULAR_RING_ELEMENT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        // The lookup result is read for Axisymm below, so the grandparent node
                        // must map to a design section.
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddAnnularRingCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // This is the reverse of the combined-wall rule: annular rings are allowed
                        // only in axisymmetric sections, so the entry is disabled whenever Axisymm
                        // is false.
                        if (!currentDesignSection.Axisymm) // solo su sezioni assial-simmetriche
                        {
                            menuItem.IsEnabled = false;
                        }

                        // In a non-axisymmetric section, the Add entry shows greyed out with its
                        // children still attached.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.CSLIP_ELEMENT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The lookup result is read for Axisymm below, so it must resolve to a
                        // section.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddCslipCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // Cslip elements follow the same rule as combined wall elements and are
                        // disabled in axisymmetric sections.
                        if (currentDesignSection.Axisymm) // non possono essere inseriti in una sezione assial-simmetrica
                        {
                            menuItem.IsEnabled = false;
                        }

                        // In an axisymmetric section, the disabled entry is still shown.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }
                    
                // Geo element nodes share this case, so they get the same property, select and
                // delete commands as structural elements. They also get the same test on their
                // parent for the reinforcement entry.
                case ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT:
                case ModelExplorerItemTypeEnum.GEO_ELEMENT:
                    {
                        // The layout is property, separator, select, an optional reinforcement
                        // entry, separator, delete.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = StructuralElementPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectStructuralElementCommand;
                        returnMenu.Items.Add(menuItem);

                        // Longitudinal reinforcement can be added under a plain wall element in
                        // every case. Under a combined wall element it is offered only when the
                        // application service enables that version feature. Other parents never
                        // get the entry.
                        if (itemViewModel.Parent.Item.Type == ModelExplorerItemTypeEnum.WALL_ELEMENT || (itemViewModel.Parent.Item.Type == ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT && ServiceLocator.ApplicationService.EnableForVersion(20)))
                        {
                            menuItem = new MenuItem();
                            menuItem.Header = ModelExplorerRes.Ctx_AddLongReinf;
                            menuItem.Command = AddLongReinfCommand;
                            returnMenu.Items.Add(menuItem);
                        }


                        // This separator is added whether or not the reinforcement entry was, so
                        // select or the reinforcement entry always sits directly above it.
                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        menuItem.Command = DeleteStructuralElementCommand;
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.LONG_REINF:
                    {
                        // This value is read but not used in the lookups below.
                        int longReinfId = itemViewModel.Parent.Item.Id;


                        // The cage is found from this node's own id, and from the cage the owning
                        // wall element. If no wall element is found, the case breaks and an empty
                        // menu is returned, not null.
                        var cage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(itemViewModel.Item.Id);

                        // The wall element is found from the cage, not from the tree, so this case
                        // does not depend on how deep the node sits.
                        BaseWallElement wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(cage);

                        if (wallElement == null)
                            break;

                        // If the element is neither of the two types checked below, type keeps its
                        // default value and only the entries that do not depend on the section
                        // type are added.
                        ConcreteSectionTypeEnum type = default(ConcreteSectionTypeEnum);

                        // The runtime type decides which Section property is read. Each subtype's
                        // Section is dereferenced without a check, so the element must have a
                        // section.
                        if (wallElement is WallElement)
                        {
                            type = ((WallElement)wallElement).Section.ConcreteSectionType;
                        }
                        else if (wallElement is CombinedWallElement)
                        {
                            // The cast to GeneralSection throws if a combined element's section is
                            // of another type.
                            type = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;

                        }

                        // Property and select come first for every section type, including the
                        // default one.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = LongReinfPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectLongReinfCommand;
                        returnMenu.Items.Add(menuItem);

                        // Rectangular, general and circular sections all get one rebar entry bound
                        // to AddLeftRebarsCommand. Only rectangular sections show it as left
                        // rebars; the other two show the circular rebars header.
                        if (type == ConcreteSectionTypeEnum.Solid || type == ConcreteSectionTypeEnum.Secant || type == ConcreteSectionTypeEnum.Tangent)
                        {
                            menuItem = new MenuItem();
                            // For example, with Secant the outer test passes and this test fails.
                            // The header becomes Ctx_AddCircRebars, while the command stays
                            // AddLeftRebarsCommand.
                            if (type == ConcreteSectionTypeEnum.Solid)
                            {
                                menuItem.Header = ModelExplorerRes.Ctx_AddLeftRebars;
                            }
                            else
                            {
                                menuItem.Header = ModelExplorerRes.Ctx_AddCircRebars;
                            }
                            menuItem.Command = AddLeftRebarsCommand;
                            returnMenu.Items.Add(menuItem);
                        }

                        // A right-side rebar entry is offered only for rectangular sections.
                        if (type == ConcreteSectionTypeEnum.Solid)
                        {
                            menuItem = new MenuItem();
                            menuItem.Header = ModelExplorerRes.Ctx_AddRightRebars;
                            menuItem.Command = AddRightRebarsCommand;
                            returnMenu.Items.Add(menuItem);
                        }

                        // The shears entry does not depend on the section type.
                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_AddShears;
                        menuItem.Command = AddShearsCommand;
                        returnMenu.Items.Add(menuItem);


                        returnMenu.Items.Add(new Separator());

                        // The delete entry sits between two separators, so the menu ends with a
                        // separator.
                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        menuItem.Command = DeleteLongReinfCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        break;
                    }

                case ModelExplorerItemTypeEnum.SURFACE_SURCHARGE_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The true flag is passed here, as for struts and slabs. Unlike those
                        // cases, nothing checks the walls before building the submenu.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddSurfaceSurchargeCommand, true);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // The Add entry is always enabled here, because no condition sets
                        // IsEnabled.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                // The layout is property, select and delete, with a separator after each.
                case ModelExplorerItemTypeEnum.SURFACE_SURCHARGE:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SurfaceSurchargePropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectSurfaceSurchargeCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        // Surface surcharges, wall surcharges and wall line loads all share one
                        // delete command, DeleteAnyLoadCommand.
                        menuItem.Command = DeleteAnyLoadCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        break;
                    }

                case ModelExplorerItemTypeEnum.SURCHARGE_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The design section is first looked for two levels up. If nothing is
                        // found there, the lookup retries three levels up, so this root can sit at
                        // either depth in the tree. If both lookups fail, null goes on to
                        // CreateSubContextMenuForAdd.
                        if (currentDesignSection == null)
                        {
                            // Reached only when the first lookup misses. Parent.Parent.Parent is
                            // dereferenced here, so the node must have a third ancestor in that
                            // case.
                            currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Parent.Item.Id);
                        }
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddSurchargeCommand, true);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        // Add is never disabled here, even when neither lookup found a section.
                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                // Plain surcharges get no delete entry, unlike the other load kinds.
                case ModelExplorerItemTypeEnum.SURCHARGE:
                    {
                        // The menu has property and select entries, each followed by a separator,
                        // so it ends with a separator.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SurchargePropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectSurchargeCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }

                case ModelExplorerItemTypeEnum.WALL_SURCHARGE_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The wall surcharge root uses the two-argument form, while the surface
                        // surcharge and surcharge roots pass true.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddWallSurchargeCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.WALL_SURCHARGE:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = WallSurchargePropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectWallSurchargeCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        // DeleteAnyLoadCommand is the same command as the surface surcharge
                        // delete, so both node types delete through it.
                        menuItem.Command = DeleteAnyLoadCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        break;
                    }

                case ModelExplorerItemTypeEnum.WALL_LINE_LOAD_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;

                        var currentDesignSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Parent.Parent.Item.Id);
                        // The wall line load root uses the two-argument form with
                        // AddWallLineLoadCommand, and no condition disables it.
                        var subMenuItemCollection = CreateSubContextMenuForAdd(currentDesignSection, AddWallLineLoadCommand);

                        foreach (var subMenuItem in subMenuItemCollection)
                        {
                            menuItem.Items.Add(subMenuItem);
                        }

                        returnMenu.Items.Add(menuItem);

                        break;
                    }

                case ModelExplorerItemTypeEnum.WALL_LINE_LOAD:
                    {
                        // The layout mirrors wall surcharges: property, select and delete, with a
                        // separator after each.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = WallLineLoadPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectWallLineLoadCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        menuItem.Command = DeleteAnyLoadCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        break;
                    }
                // The seism root, slope stability, seepage, analysis and design nodes each get a
                // single property entry and no separators.
                case ModelExplorerItemTypeEnum.SEISM_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SeismPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.SLOPE_STABILITY:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SlopeStabilityPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                //Popolazione menu contestuale ramo Seepage
                case ModelExplorerItemTypeEnum.SEEPAGE:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SeepagePropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                //Popolazione menu contestuale ramo Analysis
                case ModelExplorerItemTypeEnum.ANALYSIS_PROPERTIES:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = AnalysisPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                //Popolazione menu contestuale ramo Design
                case ModelExplorerItemTypeEnum.DESIGN_PROPERTIES:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = DesignPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.TOP_LINE_PART:
                    {
                        // Top line parts get property and select entries split by a separator,
                        // with no delete entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = TopLinePartPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectTopLinePartCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                case ModelExplorerItemTypeEnum.WATER_ROOT:
                    {
                        // The water root offers only its property entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = WaterPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }

                case ModelExplorerItemTypeEnum.WELLPOINT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = WellPointPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectWellPointCommand;
                        returnMenu.Items.Add(menuItem);
                        // Two separators are added in a row, so two separator lines show between
                        // select and delete.
                        returnMenu.Items.Add(new Separator());
                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Delete;
                        menuItem.Command = DeleteWellPointCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }

                case ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION_ROOT:
                    {
                        // The design assumption root offers only the list property entry, not an
                        // add entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = DesignAssumptionListPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION:
                    {
                        // A single assumption gets property and select entries, each followed by a
                        // separator, and no delete entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = DesignAssumptionPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Select;
                        menuItem.Command = SelectDesignAssumptionCommand;
                        returnMenu.Items.Add(menuItem);
                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.SOIL_ROOT:
                    {

                        // The soil root offers the list property entry, then a separator and the
                        // add-soil entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SoilListPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        menuItem.Command = AddSoilCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.SOIL:
                    {
                        // A soil node gets only property and a trailing separator, with no delete
                        // or select entry.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SoilPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.STRATIGRAPHY_ROOT:
                    {
                        // The stratigraphy root mirrors the soil root: list property, separator,
                        // add.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = StratigraphyListPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        menuItem.Command = AddStratigraphyCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.STRATIGRAPHY:
                    {
                        // A stratigraphy node gets only property and a trailing separator.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = StratigraphyPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.SOIL_LAYER:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SoilLayerPropertyCommand;
                        returnMenu.Items.Add(menuItem);
                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        // From a soil layer, new SDD entries are added with AddSDDCommand.
                        menuItem.Header = ModelExplorerRes.Ctx_AddSDD;
                        menuItem.Command = AddSDDCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.SDD_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        // The SDD root and each SDD node bind the same property command.
                        menuItem.Command = SDDPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        // Adding from the root uses AddSDDfromSDDCommand; a soil layer node uses
                        // AddSDDCommand instead.
                        menuItem.Command = AddSDDfromSDDCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.SDD:
                    {
                        // An SDD node has only the property entry, followed by a trailing
                        // separator.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SDDPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                // All three section roots share one property command and one add command.
                case ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT:
                case ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT:
                case ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = SectionsPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        menuItem.Command = AddSectionsCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                // All material roots share one property command and one add command.
                case ModelExplorerItemTypeEnum.STEEL_ROOT:
                case ModelExplorerItemTypeEnum.CONCRETE_ROOT:
                case ModelExplorerItemTypeEnum.WOOD_ROOT:
                case ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT:
                case ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT:
                    {

                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = MaterialsPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());

                        menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Add;
                        menuItem.Command = AddMaterialsCommand;
                        returnMenu.Items.Add(menuItem);
                        break;
                    }
                case ModelExplorerItemTypeEnum.MATERIAL:
                    {
                        // Material nodes get only MaterialPropertyCommand and a trailing
                        // separator.
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        menuItem.Command = MaterialPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.SECTION:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        // Plain section nodes get only the property entry and a trailing
                        // separator.
                        menuItem.Command = SectionPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }
                case ModelExplorerItemTypeEnum.COMBINED_SECTION:
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = ModelExplorerRes.Ctx_Property;
                        // Combined sections bind the same property command as plain sections.
                        menuItem.Command = SectionPropertyCommand;
                        returnMenu.Items.Add(menuItem);

                        returnMenu.Items.Add(new Separator());
                        break;
                    }

                // A wellpoint root gets an empty, non-null menu. This differs from the default
                // case, which returns null.
                case ModelExplorerItemTypeEnum.WELLPOINT_ROOT:
                    break;

                // Unlisted node types return null rather than an empty menu.
                default:
                    return null;
            }
            // Every case that ends with break reaches this return, including LONG_REINF when no
            // wall element was found and the empty WELLPOINT_ROOT case.
            return returnMenu;
        }
    }
}
