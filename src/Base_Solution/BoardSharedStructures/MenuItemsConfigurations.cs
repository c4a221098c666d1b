/*
 * Keeps the per-level style settings of a menu. Items holds one MenuItemConfigurations per nesting
 * level, created on demand by getContainerConfiguration, and ChildItem holds the style for leaf
 * entries. The shared IActionExecuter and the default background are pushed down from here into
 * the item objects, so the items report their changes through the same executer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using BoardBaseClasses;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = BoardConstants.SchemaNamespace)]
    [DataContractAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class MenuItemsConfigurations : BoardBindableClass
    {
        private ObservableCollection<MenuItemConfigurations> items;
        private MenuItemConfigurations childItem;
        [NonSerialized]
        private IActionExecuter mActionExecuter;
        [NonSerialized]
        private Brush mDefaultBackground;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IActionExecuter ActionExecuter
        {
            get { return this.mActionExecuter; }
            set
            {
                this.mActionExecuter = value;
                this.NotifyPropertyChanged("ActionExecuter");
                // Pushes the executer to every existing item and to ChildItem, which its getter
                // creates if missing; items added later get it from getContainerConfiguration.
                foreach (var item in Items)
                {
                    item.ActionExecuter = this.mActionExecuter;
                }
                ChildItem.ActionExecuter = this.mActionExecuter;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush DefaultBackground
        {
            get { return this.mDefaultBackground; }
            set
            {
             this.mDefaultBackground = value;
             // Only the level-0 item takes the default background; deeper levels keep their own.
             if(Items!=null && Items.Count >0)
             {
                Items[0].DefaultBackground = value;
             }
             this.NotifyPropertyChanged("DefaultBackground");
            } 
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MenuItemConfigurations ChildItem
        {
            get
            {
                // Created lazily with fixed defaults: black text, Segoe UI, size 12, normal style
                // and weight. ActionExecuter is set first in the initializer, so the setters that
                // follow already call notifyChangesToParent on the new item.
                return childItem ??
                       (childItem = new MenuItemConfigurations
                       {
                           ActionExecuter = ActionExecuter,
                           Foreground = Brushes.Black,
                           FontFamily = FontFamilyComboBox.GetFontFamily("Segoe UI"),
                           FontSize = 12,
                           FontStyle = FontStyles.Normal,
                           FontWeight = FontWeights.Normal
                       });
            }
            set
            {
                childItem = value;
                NotifyPropertyChanged("ChildItem");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<MenuItemConfigurations> Items
        {
            get { return items ?? ( items = new ObservableCollection<MenuItemConfigurations>()); }
            set
            {
                items = value;
                NotifyPropertyChanged("Items");
            }
        }

        /// <summary>
        /// Returns the style for a nesting level and appends a default when the list is exactly
        /// level items long. Only one item is appended per call, so levels must be requested in
        /// order. With Items.Count 2, level 2 adds index 2 and returns it, while level 4 adds index
        /// 2 and then Items[4] throws ArgumentOutOfRangeException.
        /// </summary>
        public MenuItemConfigurations getContainerConfiguration(int level)
        {
            if (Items.Count > level)
            {
                return Items[level];
            }
            if(level == 0)
            {
                // Level 0 gets bold 13-point black text and the current DefaultBackground.
                Items.Add(new MenuItemConfigurations
                {
                    ActionExecuter = ActionExecuter,
                    Foreground = Brushes.Black,
                    FontFamily = FontFamilyComboBox.GetFontFamily("Segoe UI"),
                    FontSize = 13,
                    FontStyle = FontStyles.Normal,
                    FontWeight = FontWeights.Bold,
                    DefaultBackground = DefaultBackground
                });
                return Items[level];
            }
            // Deeper levels get bold 12-point text in a fixed hex color and no default background.
            Items.Add(new MenuItemConfigurations
            {
                ActionExecuter = ActionExecuter,
                Foreground = (Brush)new BrushConverter().ConvertFromString("#ff003c99"),
                FontFamily = FontFamilyComboBox.GetFontFamily("Segoe UI"),
                FontSize = 12,
                FontStyle = FontStyles.Normal,
                FontWeight = FontWeights.Bold
            });
            return Items[level];
        }

        public MenuItemConfigurations getChildConfiguration()
        {
            return ChildItem;
        }
    }
}
