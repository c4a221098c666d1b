namespace BoardUtilities
{
    using System.ComponentModel;
    using System.Windows.Media;
    using Procedures;

    /// <summary>
    /// Interface IDataViewConfigurationProperties
    /// </summary>
    public interface IDataViewConfigurationProperties
    {
        /// <summary>
        /// Gets or sets a value indicating whether [disable in cell data entry based on].
        /// </summary>
        /// <value>
        /// <c>true</c> if [disable in cell data entry based on]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool DisableInCellDataEntryBasedOn { get; set; }

        /// <summary>
        /// Gets or sets the cell background.
        /// </summary>
        /// <value>
        /// The cell background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]        
        Brush CellBackground { get; set; }

        /// <summary>
        /// Gets or sets the highlighted background.
        /// </summary>
        /// <value>
        /// The highlighted background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush HighlightedBackground { get; set; }

        /// <summary>
        /// Gets or sets the data entry grand total foreground.
        /// </summary>
        /// <value>
        /// The data entry grand total foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush DataEntryGrandTotalForeground { get; set; }

        /// <summary>
        /// Gets or sets the group by foreground.
        /// </summary>
        /// <value>
        /// The group by foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush GroupByForeground { get; set; }

        /// <summary>
        /// Gets or sets the group by background.
        /// </summary>
        /// <value>
        /// The group by background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush GroupByBackground { get; set; }

        /// <summary>
        /// Gets or sets the data entry total foreground.
        /// </summary>
        /// <value>
        /// The data entry total foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush DataEntryTotalForeground { get; set; }

        /// <summary>
        /// Gets or sets the foreground.
        /// </summary>
        /// <value>
        /// The foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush Foreground { get; set; }

        /// <summary>
        /// Gets or sets the border.
        /// </summary>
        /// <value>
        /// The border.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush Border { get; set; }

        /// <summary>
        /// Gets or sets the data entry cell foreground.
        /// </summary>
        /// <value>
        /// The data entry cell foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush DataEntryCellForeground { get; set; }

        /// <summary>
        /// Gets or sets the grid foreground.
        /// </summary>
        /// <value>
        /// The grid foreground.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Brush GridForeground { get; set; }

        /// <summary>
        /// Gets or sets the grid background.
        /// </summary>
        /// <value>
        /// The grid background.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Brush GridBackground { get; set; }

        /// <summary>
        /// Gets or sets the editing enabled background.
        /// </summary>
        /// <value>
        /// The editing enabled background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]        
        Brush EditingEnabledBackground { get; set; }

        /// <summary>
        /// Gets or sets the total background.
        /// </summary>
        /// <value>
        /// The total background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush TotalBackground { get; set; }

        /// <summary>
        /// Gets or sets the total foreground.
        /// </summary>
        /// <value>
        /// The total foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush TotalForeground { get; set; }

        /// <summary>
        /// Gets or sets the grand total foreground.
        /// </summary>
        /// <value>
        /// The grand total foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush GrandTotalForeground { get; set; }

        /// <summary>
        /// Gets or sets the header foreground.
        /// </summary>
        /// <value>
        /// The header foreground.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush HeaderForeground { get; set; }

        /// <summary>
        /// Gets or sets the header background.
        /// </summary>
        /// <value>
        /// The header background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush HeaderBackground { get; set; }

        /// <summary>
        /// Gets or sets the grand total background.
        /// </summary>
        /// <value>
        /// The grand total background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush GrandTotalBackground { get; set; }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        /// <value>
        /// The background.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Brush Background { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [alternate row highlighting disabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [alternate row highlighting disabled]; otherwise, <c>false</c>.
        /// </value>
        bool AlternateRowHighlightingDisabled { get; }

        /// <summary>
        /// Gets or sets the on open core procedure.
        /// </summary>
        /// <value>
        /// The on open core procedure.
        /// </value>
        OnOpenCoreProcedure OnOpenCoreProcedure { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [show horizontal lines].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show horizontal lines]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool ShowHorizontalLines { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [show vertical lines].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show vertical lines]; otherwise, <c>false</c>.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(true)]
        [IsFormattingSetting]
        bool ShowVerticalLines { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [disable group by alerts].
        /// </summary>
        /// <value>
        /// <c>true</c> if [disable group by alerts]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool DisableGroupByAlerts { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [show images on totals].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show images on totals]; otherwise, <c>false</c>.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [IsFormattingSetting]
        bool ShowImagesOnTotals { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable alerts desaturation].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable alerts desaturation]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool EnableAlertsDesaturation { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [wrap text columns].
        /// </summary>
        /// <value>
        /// <c>true</c> if [wrap text columns]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool WrapTextColumns { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [wrap headers].
        /// </summary>
        /// <value>
        /// <c>true</c> if [wrap headers]; otherwise, <c>false</c>.
        /// </value>
        [IsFormattingSetting]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool WrapHeaders { get; }
    }
}
