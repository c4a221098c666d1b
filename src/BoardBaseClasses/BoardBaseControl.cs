/*
 * Base WPF content control for board items. On initialization it calls the CreateBaseBinding hook.
 * On its first load it removes unnamed routed command bindings, optionally starts the hover
 * transparency effect, and moves a legacy layout rotation angle into
 * ConfigurationProperties.Rotation. The configuration container, formatting list and ribbon/window
 * configuration collections are created lazily, and subclasses fill the collections by overriding
 * the Add…ConfigurationControls hooks. It also limits which dependency properties are serialized
 * and resolves its owner screen and filters through BoardContext.Current. PropertyChanged is
 * silenced once Dispose has started.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.XPath;
using BoardUtilities;
using BoardSharedStructures;
using BoardUtilities.Interfaces;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace BoardBaseClasses
{
    /// <summary>
    /// BoardBaseControl.
    /// </summary>
    public class BoardBaseControl : ContentControl, IDisposable, IBoardFormattingControl, INotifyPropertyChanged, IBoardConfigurableControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BoardBaseControl() : base()
        {
            // Empties the command binding collection before the lifecycle handlers are attached,
            // so the control starts with no bindings of its own.
            this.CommandBindings.Clear();
            Loaded += new RoutedEventHandler(BoardBaseControl_Loaded);
            Initialized += new EventHandler(BoardBaseControl_Initialized);
        }

        /// <summary>
        /// Initialized fires once, after the control's properties are set, so CreateBaseBinding
        /// overrides run before the first Loaded.
        /// </summary>
        void BoardBaseControl_Initialized(object sender, EventArgs e)
        {
            CreateBaseBinding();
        }



        /// <summary>
        /// Empty hook; overrides are called from the Initialized handler.
        /// </summary>
        public virtual void CreateBaseBinding()
        {
        }

        // Ad transparency fx at control level.
        void BoardBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree; detaching
            // here makes the cleanup and rotation upgrade run only on the first load.
            Loaded-=new RoutedEventHandler(BoardBaseControl_Loaded);

            // Clean CommandBindings.
            List<CommandBinding> removeList = new List<CommandBinding>();
            // Matches are collected first and removed in a second loop, because removing from
            // CommandBindings while enumerating it would break the enumeration.
            foreach (CommandBinding c in CommandBindings)
            {
                // Only RoutedCommand bindings whose Name is null or empty are removed; named
                // routed commands and other ICommand types are kept.
                if (c.Command is RoutedCommand && string.IsNullOrEmpty(((RoutedCommand)c.Command).Name))
                {
                   removeList.Add(c);
                }
            }

            foreach (CommandBinding c in removeList)
            {
                CommandBindings.Remove(c);
            }

            // The base ConfigurationProperties getter creates the container on demand, so this
            // check does not hit null unless an override returns null.
            if (ConfigurationProperties.IsTransparent)
            {
                ActivateTransparencyFX();
            }
            UpgradeControlToLastestVersion();
        }


        public virtual void AdjustInternalRatio(double wratio, double hratio)
        {

        }


        /// <summary>
        /// Reads the rotation from LayoutTransform and copies it into
        /// ConfigurationProperties.Rotation. For example, an unbound RotateTransform of 45 leaves
        /// Rotation = 45 and LayoutTransform cleared. An angle of 0 leaves Rotation untouched.
        /// </summary>
        public void UpgradeControlToLastestVersion()
        {
            double angle = GetRotateTransformAngle();
            if (angle != 0)
            {
                // This if for old controls that wasn't supporting the new feature.
                ConfigurationProperties.Rotation = angle;
            }
        }

        public void ActivateDropShadow()
        {
            Effect = new DropShadowEffect();
        }

        public void DeactivateDropShadow()
        {
            // Only a drop shadow is removed; any other Effect stays in place.
            if (Effect is DropShadowEffect)
            {
                Effect = null;
            }
        }

        public void ActivateRotation(double angle)
        {
            ConfigurationProperties.Rotation = angle;
        }

        public double GetActiveRotation()
        {
            return ConfigurationProperties.Rotation;
        }

        /// <summary>
        /// Checks LayoutTransform as a single RotateTransform, or takes the first RotateTransform
        /// among a TransformGroup's direct children; nested groups are not searched. Returns 0 when
        /// none is found.
        /// </summary>
        private double GetRotateTransformAngle()
        {
            if (LayoutTransform is RotateTransform)
            {
                double angle = ((RotateTransform)LayoutTransform).Angle;
                // An unbound angle is cleared from the control, since the caller stores it in
                // Rotation; a data-bound angle leaves the transform in place.
                if (BindingOperations.GetBinding(LayoutTransform, RotateTransform.AngleProperty) == null)
                {
                    this.ClearValue(LayoutTransformProperty);
                }
                return angle;
            }
            if (LayoutTransform is TransformGroup)
            {
                foreach (Transform c in ((TransformGroup)LayoutTransform).Children)
                {
                    if (c is RotateTransform)
                    {
                        double angle = ((RotateTransform)c).Angle;
                        if (BindingOperations.GetBinding(c, RotateTransform.AngleProperty) == null)
                        {
                            // ClearValue removes the whole LayoutTransform, including any other
                            // transforms in the group, not just this child.
                            this.ClearValue(LayoutTransformProperty);
                        }
                        return angle;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// TransparencyAlpha is treated as a percentage and converted to an opacity, e.g. 30
        /// becomes 0.3. The 0.3 fallback applies only if ConfigurationProperties returns null.
        /// </summary>
        double Transparency
        {
            get
            {
                if (ConfigurationProperties == null) return 0.3;
                return ConfigurationProperties.TransparencyAlpha / 100d;
            }
        }
        protected Binding EditModeMenuItemBinding
        {
            get { return Utils.EditModeMenuItemBinding; }
        }

        Binding _userModeMenuItemBinding = null;
        /// <summary>
        /// The binding is built once per instance and cached. Its source is whichever
        /// BoardContext.Current exists at first access.
        /// </summary>
        protected Binding UserModeMenuItemBinding
        {
            get
            {
                if (_userModeMenuItemBinding == null)
                {
                    _userModeMenuItemBinding = new Binding("IsDesignMode");
                    _userModeMenuItemBinding.Source = BoardContext.Current;
                    _userModeMenuItemBinding.Converter = new BoolVisibilityCollapsedInverseConverter();
                }
                return _userModeMenuItemBinding;
            }
        }
        bool m_Activated = false;
        /// <summary>
        /// The m_Activated flag makes repeat calls no-ops. A zero-length animation snaps Opacity
        /// from 1.0 to Transparency, and the animation keeps holding that value over any local
        /// Opacity. Opacity is also excluded from serialization below.
        /// </summary>
        public void ActivateTransparencyFX()
        {
            if (m_Activated) return;
            m_Activated = true;

            DoubleAnimation animation = new DoubleAnimation(1.0, Transparency, new Duration(TimeSpan.FromMilliseconds(0)));
            BeginAnimation(OpacityProperty, animation);

            MouseEnter += new MouseEventHandler(BoardBaseControl_MouseEnter);
            MouseLeave += new MouseEventHandler(BoardBaseControl_MouseLeave);
        }
        /// <summary>
        /// Reverses ActivateTransparencyFX: it snaps Opacity back to 1.0 and holds it there through
        /// the animation, then detaches the hover handlers.
        /// </summary>
        public void DeactivateTransparencyFX()
        {
            if (!m_Activated) return;
            m_Activated = false;

            DoubleAnimation animation = new DoubleAnimation(Transparency, 1.0, new Duration(TimeSpan.FromMilliseconds(0)));
            BeginAnimation(OpacityProperty, animation);
            MouseEnter -= BoardBaseControl_MouseEnter;
            MouseLeave -= BoardBaseControl_MouseLeave;
        }

        /// <summary>
        /// Fades from fully opaque to Transparency over 500 ms. Because the animation always starts
        /// at 1.0, leaving during a fade-in jumps to opaque first.
        /// </summary>
        void BoardBaseControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!m_Activated) return;

            DoubleAnimation animation = new DoubleAnimation(1.0, Transparency, new Duration(TimeSpan.FromMilliseconds(500)));
            BeginAnimation(OpacityProperty, animation);
        }

        /// <summary>
        /// Fades to fully opaque over 200 ms, always starting from Transparency.
        /// </summary>
        void BoardBaseControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!m_Activated) return;

            DoubleAnimation animation = new DoubleAnimation(Transparency, 1.0, new Duration(TimeSpan.FromMilliseconds(200)));
            BeginAnimation(OpacityProperty, animation);
        }

        protected bool m_IsDisposing = false;
        /// <summary>
        /// m_IsDisposing is set first so that NotifyPropertyChanged is silent from here on.
        /// </summary>
        public virtual void Dispose()
        {
            m_IsDisposing = true;
            if (_ribbonConfigurationControls != null)
            {
                // Drains the ribbon collection from the front, disposing each entry that
                // implements IDisposable. Setting the field to null afterwards means a later
                // RibbonConfigurationControls read would build a new collection.
                while (_ribbonConfigurationControls.Count != 0)
                {
                    IDisposable d = _ribbonConfigurationControls[0] as IDisposable;
                    if (d != null) d.Dispose();
                    _ribbonConfigurationControls.RemoveAt(0);
                }
            }

            _ribbonConfigurationControls = null;

            // Removing a handler that was never attached is a no-op, so this is correct whether or
            // not transparency was active.
            MouseEnter -= BoardBaseControl_MouseEnter;
            MouseLeave -= BoardBaseControl_MouseLeave;
        }

        private Guid m_ID;
        private Guid m_ownerScreen;

        protected virtual void AddDefaultConfigurationControls(BoardConfigurationControlCollection list)
        {
        }

        protected virtual void AddDefaultWindowsConfigurationControls(BoardConfigurationControlCollection list)
        {
        }

        private List<FormattingObject> _formattingObject = null;

        /// <summary>
        /// Override virtual property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual List<FormattingObject> FormattingObject
        {
            // A null assigned through the setter is replaced by a new empty list on the next read.
            get
            {
                if (_formattingObject == null)
                {
                    _formattingObject = new List<FormattingObject>();
                }
                return _formattingObject;
            }
            set { _formattingObject = value; }
        }

        private BoardUtilities.BoardConfigurationControlCollection _ribbonConfigurationControls = null;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BoardUtilities.BoardConfigurationControlCollection RibbonConfigurationControls
        {
            // Built on first access and filled only by AddDefaultConfigurationControls.
            get
            {
                if (_ribbonConfigurationControls == null)
                {
                    _ribbonConfigurationControls = new BoardUtilities.BoardConfigurationControlCollection();
                    AddDefaultConfigurationControls(_ribbonConfigurationControls);
                }
                return _ribbonConfigurationControls;
            }
        }

        private BoardUtilities.BoardConfigurationControlCollection _windowConfigurationControls = null;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BoardUtilities.BoardConfigurationControlCollection WindowConfigurationControls
        {
            // A separate collection from the ribbon one. It gets the default controls plus the
            // window-specific ones, so AddDefaultConfigurationControls runs once for each
            // collection.
            get
            {
                if (_windowConfigurationControls == null)
                {
                    _windowConfigurationControls = new BoardUtilities.BoardConfigurationControlCollection();
                    AddDefaultConfigurationControls(_windowConfigurationControls);
                    AddDefaultWindowsConfigurationControls(_windowConfigurationControls);
                }
                return _windowConfigurationControls;
            }
        }

        /// <summary>
        /// Use a new container to hold formatting properties.
        /// </summary>
        private ControlConfigurationProperties _configurationProperties = null;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual ControlConfigurationProperties ConfigurationProperties
        {
            // Created on first read. Assigning null makes the next read produce a fresh default
            // container.
            get 
            {
                if (_configurationProperties == null)
                {
                    _configurationProperties = new ControlConfigurationProperties();
                }
                return _configurationProperties; 
            }
            set 
            {
                _configurationProperties = value;
                NotifyPropertyChanged("ConfigurationProperties");
            }
        }


        /// <summary>
        /// Id.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Guid ID
        {
            // A Guid is generated on first read. Assigning Guid.Empty causes a new Guid on the
            // next read, so ID never reads as empty.
            get
            {
                if (m_ID == Guid.Empty)
                    m_ID = Guid.NewGuid();
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        /// <summary>
        /// OwnerScreen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual Guid OwnerScreen
        {
            get { return m_ownerScreen; }
            // OwnerScreenObj is computed from m_ownerScreen and has no setter of its own, so its
            // change is raised here too.
            set
            {
                m_ownerScreen = value;
                NotifyPropertyChanged("OwnerScreen");
                NotifyPropertyChanged("OwnerScreenObj");
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BoardSharedStructures.ClientFilters CurrentScreenFilters
        {
            // Returns null when there is no owner screen. For a BlackBoard screen, a control
            // implementing IBoardToolboxControlWithLayout gets new filters holding only its own
            // layout selections, keyed by database name. In every other case the screen's own
            // Filters object is returned. Each use of OwnerScreenObj is a fresh lookup.
            get
            {
                BoardUtilities.IBoardToolboxControlWithLayout ctrl = this as BoardUtilities.IBoardToolboxControlWithLayout;
                BoardSharedStructures.ClientFilters filters = new ClientFilters(new GenericSerializableHashtable<string, List<UserSelection>>(), new GenericSerializableHashtable<string, List<UserSelection>>());
                if (OwnerScreenObj != null)
                {
                    if (ctrl != null && OwnerScreenObj.ScreenType == BoardUtilities.ScreenType.BlackBoard)
                    {
                        filters.Selections.Add(ctrl.Layout.CoreLayout.DatabaseName, ctrl.Layout.CoreLayout.Selections);
                    }
                    else
                    {
                        filters = OwnerScreenObj.Filters;
                    }
                }
                if (OwnerScreenObj == null) return null;
                return filters;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BoardSharedStructures.Screen OwnerScreenObj
        {
            get
            {
                // Looked up through BoardContext.Current on every access; nothing is cached.
                return BoardContext.Current.GetScreen(m_ownerScreen);
            }
        }

        /// <summary>
        /// Serialize control properties or not.
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        protected override bool ShouldSerializeProperty(DependencyProperty dp)
        {
            // These properties are never serialized; all others go to the base decision. The list
            // includes Opacity, which the transparency effect animates, and LayoutTransform, whose
            // rotation is kept in ConfigurationProperties.Rotation.
            if (dp == ContentControl.ContentProperty) return false;
            if (dp == FrameworkElement.StyleProperty) return false;
            if (dp == FrameworkElement.ContextMenuProperty) return false;
            if (dp == ContentControl.ContentTemplateProperty) return false;
            if (dp == Control.TemplateProperty) return false;
            if (dp == SnapsToDevicePixelsProperty) return false;
            if (dp == AllowDropProperty) return false;
            if (dp == VerticalAlignmentProperty) return false;
            if (dp == HorizontalAlignmentProperty) return false;
            if (dp == WidthProperty) return false;
            if (dp == HeightProperty) return false;
            if (dp == VisibilityProperty) return false;
            if (dp == FocusVisualStyleProperty) return false;
            if (dp == CursorProperty) return false;
            if (dp == InkCanvas.LeftProperty) return false;
            if (dp == InkCanvas.TopProperty) return false;
            if (dp == MinWidthProperty) return false;
            if (dp == FocusVisualStyleProperty) return false;
            if (dp == MinHeightProperty) return false;
            if (dp == NameProperty) return false;
            if (dp == ToolTipProperty) return false;
            if (dp == BackgroundProperty) return false;
            if (dp == IsEnabledProperty) return false;
            if (dp == OpacityProperty) return false;
            if (dp == LayoutTransformProperty) return false;
            return base.ShouldSerializeProperty(dp);
        }

        /// <summary>
        /// Content is never serialized, whatever it holds.
        /// </summary>
        public override bool ShouldSerializeContent()
        {
            return false;
        }


        /// <summary>
        /// When a ContextMenu is set, it is opened directly and the event is marked handled, so
        /// base processing is skipped. Without a ContextMenu the default handling runs.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (ContextMenu != null)
            {
                ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            else
            {
                base.OnMouseRightButtonUp(e);
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Does nothing once Dispose has started or when there are no subscribers.
        /// </summary>
        public void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null && !m_IsDisposing)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

    }
}
