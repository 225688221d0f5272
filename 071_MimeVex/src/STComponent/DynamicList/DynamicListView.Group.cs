/*
 * Keeps one GroupLayout per DataContext entry at the same index in both groupLayouts and
 * ListLayout, so position i in either list always means DataContext[i]. A GroupLayout is a
 * vertical stack of an optional Divider, an optional Title and a DynamicTableView of the group's
 * items, with GroupGap applied as bottom padding. It follows its view model's PropertyChanged
 * events and adds, removes or retunes those children. Groups are torn down in a fixed order:
 * PreDestroyGroupLayout, removal from ListLayout, then Dispose.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Internal;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView
    {
        /// <summary>
        /// Expects DataContext to already hold the new entries. Inserting in ascending order keeps
        /// them in source order: index 2 with count 3 inserts at 2, 3, 4, each landing after the
        /// one before.
        /// </summary>
        private void AddGroups(int index, int count)
        {
            Extensions.ForEach(Enumerable.Range(index, count), i=>
            {
                GroupLayout groupLayout = CreateGroupLayout(DataContext[i]);
                groupLayouts.Insert(i, groupLayout);
                ListLayout.Insert(i, groupLayout);
            });
        }
        /// <summary>
        /// RemoveRange runs after the loop so groupLayouts[i] still addresses the same groups while
        /// they are destroyed.
        /// </summary>
        private void RemoveGroups(int index, int count)
        {
            Extensions.ForEach(Enumerable.Range(index, count), i=> {
                GroupLayout groupLayout = groupLayouts[i];
                PreDestroyGroupLayout(groupLayout);
                ListLayout.Remove(groupLayout);
                DestroyGroupLayout(groupLayout);
            });
            groupLayouts.RemoveRange(index, count);
        }
        private GroupLayout CreateGroupLayout(IDynamicGroupViewModel groupViewModel)
        {
            // Width is copied from ListLayout, and ItemGap is 0, so the space between groups comes
            // only from each group's bottom padding.
            var newLayout = new GroupLayout(DataTemplate)
            {
                DataContext = groupViewModel,
                UnitSizeWidth = ListLayout.UnitSizeWidth,
                LayoutParam =
                {
                    ItemGap = 0
                }
            };
            // Height changes and card events from the table are routed to the list view.
            newLayout.Table.UnitHeightChangeEvent += OnUnitHeightChangeEvent;
            newLayout.Table.CardEvent += OnCardEvent;
            return newLayout;
        }
        /// <summary>
        /// Detaches the height handler and hands the table an empty item list before the group
        /// leaves the tree.
        /// </summary>
        private void PreDestroyGroupLayout(GroupLayout groupLayout)
        {
            groupLayout.Table.UnitHeightChangeEvent -= OnUnitHeightChangeEvent;
            groupLayout.Table.DataContext = new List<IDynamicItemViewModel>();
        }
        private void DestroyGroupLayout(GroupLayout groupLayout)
        {
            groupLayout.Dispose();
        }
        /// <summary>
        /// Full rebuild: every group is torn down, one is created per DataContext entry, they are
        /// inserted in order, and load range and layout are then recomputed. Used for a new
        /// template, a new DataContext and a Reset notification.
        /// </summary>
        private void RebuildGroupLayouts()
        {
            Logger.Debug($"Clear GroupLayout: Count [{groupLayouts.Count}]");
            groupLayouts.ForEach(groupLayout =>
            {
                PreDestroyGroupLayout(groupLayout);
                ListLayout.Remove(groupLayout);
                DestroyGroupLayout(groupLayout);
            });
            groupLayouts.Clear();
            Logger.Debug($"Create GroupLayout: Count [{DataContext.Count}]");
            groupLayouts = Enumerable.Range(0, DataContext.Count)
                .Select(index => DataContext[index])
                .Select(CreateGroupLayout).ToList();
            for (var i = 0; i < groupLayouts.Count; ++i)
            {
                ListLayout.Insert(i, groupLayouts[i]);
            }
            UpdateLoadRange();
            UpdateLayout();
        }

        /// <summary>
        /// Placeholder model held by a GroupLayout before a real one is assigned: no divider, no
        /// title, one column, zero sizes. It never raises PropertyChanged.
        /// </summary>
        private class DefaultGroupViewModel : IDynamicGroupViewModel, INotifyPropertyChanged
        {
            public IList<IDynamicItemViewModel> Items { get; set; } = new List<IDynamicItemViewModel>();
            public bool Dimmed => false;
            public bool HasDivider => false;
            public bool HasTitle => false;
            public string Title => string.Empty;
            public int ItemHeight => 0;
            public int ItemGap => 0;
            public int ColumnCount => 1;
            public int GroupGap => 0;
            public Padding TablePadding => new Padding();
            public event PropertyChangedEventHandler PropertyChanged;
        }

        private class GroupLayout : Layout
        {
            /// <summary>
            /// Assigning a model rewires the PropertyChanged subscription and builds the children
            /// from it.
            /// </summary>
            public IDynamicGroupViewModel DataContext { 
                get => dataContext;
                set => BindDataContext(value);
            }
            public Divider Divider { get; private set; }
            public TextBox Title { get; private set; }
            public DynamicTableView Table { get; private set; }
            /// <summary>
            /// Height in units used for load-range clipping: bottom padding plus divider, title and
            /// table. Top padding is not counted. For example, 20 + 1 + 60 + 400 gives 481.
            /// </summary>
            public int CalculatedHeight
            {
                get
                {
                    return
                        LayoutParam.Padding.Bottom +
                        (null == Divider ? 0 : Divider.UnitSizeHeight) +
                        (null == Title ? 0 : Title.UnitSizeHeight) +
                        Table.UnitSizeHeight;
                }
            }

            /// <summary>
            /// Starts non-null so the first BindDataContext has a model to unsubscribe from.
            /// </summary>
            private IDynamicGroupViewModel dataContext = new DefaultGroupViewModel();
            private DynamicComponentFactory dataTemplate;
            public GroupLayout(DynamicComponentFactory dataTemplate) : base(LayoutTypes.LinearVertical)
            {
                this.dataTemplate = dataTemplate;
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchChildren;
                LayoutParam.Rearrange = RearrangeRules.ByPolicies;
            }
            /// <summary>
            /// begin and end are unit offsets from the group's top. A range entirely above the
            /// group (end &lt; 0) or below it (begin past CalculatedHeight) unloads every card.
            /// Otherwise the table loads just that slice.
            /// </summary>
            public void SetLoadRange(int begin, int end)
            {
                if (end < 0 || CalculatedHeight < begin)
                {
                    Table.UnloadAll();
                    return;
                }
                Table.SetLoadRange(begin, end);
            }
            private void BindDataContext(IDynamicGroupViewModel newContext)
            {
                if (null != dataContext)
                {
                    dataContext.PropertyChanged -= DataContextPropertyChanged;
                }
                dataContext = newContext;
                if (null != dataContext)
                {
                    dataContext.PropertyChanged += DataContextPropertyChanged;
                }
                // Called on every assignment, including null, which returns before creating any
                // children.
                SyncDataContext();
            }
            private void DataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    // Dimmed changes are accepted but ignored.
                    case nameof(DataContext.Dimmed):
                        break;
                    case nameof(DataContext.HasDivider):
                        if (DataContext.HasDivider)
                        {
                            if (null == Divider)
                            {
                                Divider = CreateDivider();
                                // Index 0 keeps the divider above the title and the table.
                                Insert(0, Divider);
                            }
                        }
                        else
                        {
                            if (null != Divider)
                            {
                                Remove(Divider);
                                Divider.Dispose();
                                Divider = null;
                            }
                        }
                        break;
                    case nameof(DataContext.HasTitle):
                        if (DataContext.HasTitle)
                        {
                            if (null == Title)
                            {
                                Title = dataTemplate.CreateTitle(DataContext.Title);
                                // Goes right after the divider if there is one, keeping the order
                                // divider, title, table.
                                Insert(null == Divider ? 0 : 1, Title);
                            }
                        }
                        else
                        {
                            if (null != Title)
                            {
                                Remove(Title);
                                Title.Dispose();
                                Title = null;
                            }
                        }
                        break;
                    case nameof(DataContext.Title):
                        {
                            if(null !=Title)
                            {
                                Title.Text = DataContext.Title;
                            }
                        }
                        break;
                    case nameof(DataContext.ItemHeight):
                        Table.CardHeight = DataContext.ItemHeight;
                        break;
                    case nameof(DataContext.ItemGap):
                        Table.CardGap = DataContext.ItemGap;
                        break;
                    case nameof(DataContext.ColumnCount):
                        Table.ColumnCount = DataContext.ColumnCount;
                        break;
                    case nameof(DataContext.GroupGap):
                        // GroupGap becomes this group's bottom padding, which also feeds
                        // CalculatedHeight.
                        LayoutParam.Padding.Bottom = DataContext.GroupGap;
                        break;
                    case nameof(DataContext.TablePadding):
                        Table.TablePadding = DataContext.TablePadding;
                        // Only a padding change forces an immediate relayout here.
                        UpdateLayout();
                        break;
                }
            }
            /// <summary>
            /// Adds children in the order divider, title, table. Table is created only here, so it
            /// stays null while the model is null.
            /// </summary>
            private void SyncDataContext()
            {
                if (null == DataContext)
                {
                    return;
                }
                if (DataContext.HasDivider)
                {
                    Divider = CreateDivider();
                    Add(Divider);
                }
                if (DataContext.HasTitle)
                {
                    Title = dataTemplate.CreateTitle(DataContext.Title);
                    Add(Title);
                }
                // The table receives the model's Items list itself, not a copy.
                Table = new DynamicTableView()
                {
                    ColumnCount = DataContext.ColumnCount,
                    CardGap = DataContext.ItemGap,
                    CardHeight = DataContext.ItemHeight,
                    DataTemplate = dataTemplate,
                    DataContext = DataContext.Items
                };
                Table.TablePadding = DataContext.TablePadding;
                Add(Table);
                LayoutParam.Padding.Bottom = DataContext.GroupGap;
            }
            private Divider CreateDivider()
            {
                // A one-unit-high rule that fills the group's width.
                return new Divider("I_DividerH_Center")
                {
                    Name = "Divider",
                    UnitSizeHeight = 1,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                        HeightResizePolicy = ResizePolicyTypes.SameAsOthers
                    }
                };
            }
            /// <summary>
            /// On explicit disposal, clearing DataContext unsubscribes from the model before the
            /// children are disposed.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (DisposeTypes.Explicit == type)
                {
                    DataContext = null;
                    Table?.Dispose();
                    Title?.Dispose();
                    Divider?.Dispose();
                }
                base.Dispose(type);
            }
        }
    }
}
