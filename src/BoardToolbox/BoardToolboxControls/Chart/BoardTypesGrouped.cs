/*
 * Builds a catalogue of chart types made of two lists. The first holds seven localized groups,
 * each with a display name and an image Uri. The second holds twenty localized chart types, each
 * tied to a BoardChartTypeEnum value and to one group. Both lists are rebuilt on every call, and
 * each lookup scans a list and compares the localized Name with ordinal string equality, so
 * callers must pass names in the current localization. BoardChartTypeGrouped instances compare
 * equal by name alone. Two one-way WPF converters turn a group into its name and a group name into
 * that group's image Uri.
 */
using BoardUtilities.Globalization;
using System;
using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// Class for Groups.
    /// </summary>
    public class BoardChartTypeGroup
    {
        #region Properties
        /// <summary>Group's name, i.e. 2D Column</summary>
        private string _name;
        /// <summary>The Group name.</summary>
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>Groups's image.</summary>
        private Uri _image;
        /// <summary>The Group image.</summary>
        public Uri Image { get { return _image; } set { _image = value; } }
        #endregion

        #region Methods
        /// <summary>
        /// Stores both values through the properties without checks, so a null name or image is
        /// kept as given.
        /// </summary>
        public BoardChartTypeGroup(string name, Uri image)
        {   
            Name = name;
            Image = image;
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // The localized Name serves as display text, so anything that renders the object
            // through ToString shows the group name.
            return this.Name;
        }

        #endregion
    }

    /// <summary>
    /// Static class that will get the BoardChartTypeGroup.
    /// </summary>
    public static class BoardTypesGrouped
    {
        #region Methods

        /// <summary>
        /// Return the groups of board chart
        /// </summary>
        /// <returns>List of BoardChartTypeGroup</returns>
        public static List<BoardChartTypeGroup> GetAvaiblesChartTypeGroups()
        {
            // Returns a new list with new instances on each call, so a caller may modify it
            // without affecting later calls. Instances from two calls are distinct objects, and
            // since BoardChartTypeGroup does not override Equals, they are not equal to each
            // other. All seven entries point at the same image resource.
            return new List<BoardChartTypeGroup>()
            {
                new BoardChartTypeGroup( Localize.Me("Column"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Line"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Pie"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Bar"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Area"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Scatter"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png")),
                new BoardChartTypeGroup( Localize.Me("Doughnut"), new Uri("pack://application:,,,/BoardToolbox;component/BoardToolboxControls/Chart/images/2dcolumn.png"))
            };
        }

        /// <summary>
        /// Get the BoardChartTypeGroup for the group name.
        /// </summary>
        /// <param name="name">Group name</param>
        /// <returns>BoardChartTypeGroup object if there is a group with the name, <c>null</c> otherwise</returns>
        public static BoardChartTypeGroup GetBoardChartTypeGroup(string name)
        {
            // Each call rebuilds the whole group list and returns the first group whose Name
            // matches exactly (ordinal, case-sensitive). For example, the localized "Bar" returns
            // the fourth entry, while the untranslated key matches nothing unless Localize.Me
            // returns it unchanged.
            foreach (BoardChartTypeGroup boardChartTypeGroup in GetAvaiblesChartTypeGroups())
            {
                if (boardChartTypeGroup.Name == name)
                    return boardChartTypeGroup;
            }

            // No match, for example an empty or differently cased name, yields null.
            return null;
        }

        #region Methods

        /// <summary>
        /// Return the list of avaibles chart types.
        /// </summary>
        /// <returns>A list of BoardChartTypeGrouped</returns>
        public static List<BoardChartTypeGrouped> GetAvaiblesChartTypes()
        {
            // Each entry resolves its group by calling GetBoardChartTypeGroup with the same
            // localized group name used in GetAvaiblesChartTypeGroups, so one call builds twenty
            // types and twenty separate group lists. An entry's Group is null only if that name
            // lookup finds nothing. Declaration order is kept: six Column, one Line, one Pie, six
            // Bar, three Area, two Scatter and one Doughnut type.
            return new List<BoardChartTypeGrouped>()
            {
                // Column types
                new BoardChartTypeGrouped( Localize.Me("Column"), BoardChartTypeEnum.Column, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),
                new BoardChartTypeGrouped( Localize.Me("Cylinder"), BoardChartTypeEnum.Cylinder, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked Column"), BoardChartTypeEnum.StackedColumn, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked Cylinder"), BoardChartTypeEnum.StackedCylinder, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked 100 Column"), BoardChartTypeEnum.Stacked100Column, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked 100 Cylinder"), BoardChartTypeEnum.Stacked100Cylinder, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Column"))),

                // Line types
                new BoardChartTypeGrouped( Localize.Me("Line"), BoardChartTypeEnum.Line, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Line"))),

                // Pie types
                new BoardChartTypeGrouped( Localize.Me("Pie"), BoardChartTypeEnum.Pie, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Pie"))),

                // Bar types
                new BoardChartTypeGrouped( Localize.Me("Bar"), BoardChartTypeEnum.Bar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),
                new BoardChartTypeGrouped( Localize.Me("Cylinder Bar"), BoardChartTypeEnum.CylinderBar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked Bar"), BoardChartTypeEnum.StackedBar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked CylinderBar"), BoardChartTypeEnum.StackedCylinderBar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked 100 Bar"), BoardChartTypeEnum.Stacked100Bar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked 100 CylinderBar"), BoardChartTypeEnum.Stacked100CylinderBar, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Bar"))),

                // Area types
                new BoardChartTypeGrouped( Localize.Me("Area"), BoardChartTypeEnum.Area, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Area"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked Area"), BoardChartTypeEnum.StackedArea, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Area"))),
                new BoardChartTypeGrouped( Localize.Me("Stacked 100 Area"), BoardChartTypeEnum.Stacked100Area, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Area"))),

                // Scatter types
                new BoardChartTypeGrouped( Localize.Me("Point"), BoardChartTypeEnum.Point, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Scatter"))),
                new BoardChartTypeGrouped( Localize.Me("Spline"), BoardChartTypeEnum.Spline, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Scatter"))),

                // Doughnut types
                new BoardChartTypeGrouped( Localize.Me("Doughnut"), BoardChartTypeEnum.Doughnut, BoardTypesGrouped.GetBoardChartTypeGroup( Localize.Me("Doughnut"))),
            };
        }

        /// <summary>
        /// Get the BoardChartTypeGrouped for the name.
        /// </summary>
        /// <param name="name">Type name</param>
        /// <returns>BoardChartTypeGrouped object if there's a type with the name, <c>null</c> otherwise.</returns>
        public static BoardChartTypeGrouped GetBoardChartType(string name)
        {
            // Scans a freshly built list and returns the first type whose localized Name equals
            // the argument. The result is a new instance, yet it compares equal to earlier results
            // through the name-based Equals.
            foreach (BoardChartTypeGrouped boardChartTypeGrouped in GetAvaiblesChartTypes())
            {
                if (boardChartTypeGrouped.Name == name)
                    return boardChartTypeGrouped;
            }
            // Reached when no type has that name, such as a name kept from another UI language.
            return null;
        }

        /// <summary>
        /// Matches by BoardChartType instead of by Name, so an instance whose Name is stale or in
        /// another language still yields the current localized name of its enum value. For example,
        /// an instance holding BoardChartTypeEnum.Spline returns Localize.Me("Spline"). A null
        /// argument throws NullReferenceException when its BoardChartType is read, and an enum
        /// value absent from the list returns null.
        /// </summary>
        public static string GetBoardChartTypeName(BoardChartTypeGrouped boardChartTypeGrouped)
        {
            foreach (BoardChartTypeGrouped boardChartTypeGroup in GetAvaiblesChartTypes())
            {
                if (boardChartTypeGroup.BoardChartType == boardChartTypeGrouped.BoardChartType)
                    return boardChartTypeGroup.Name;
            }
            return null;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Class for the grouped chart type.
    /// </summary>
    public class BoardChartTypeGrouped
    {
        #region Properties

        /// <summary>BoardChartTypeGrouped's name.</summary>
        private string _name;
        /// <summary>BoardChartTypeGrouped's name.</summary>
        public string Name { get {return _name;} set{_name = value;} } 

        /// <summary>BoardChartTypeGrouped's type.</summary>
        private BoardChartTypeEnum _boardChartType;
        /// <summary>BoardChartTypeGrouped's type.</summary>
        public BoardChartTypeEnum BoardChartType { get { return _boardChartType; } set { _boardChartType = value; } }

        /// <summary>BoardChartTypeGrouped's group.</summary>
        private BoardChartTypeGroup _group;
        /// <summary>BoardChartTypeGrouped's group.</summary>
        public BoardChartTypeGroup Group { get { return _group; } set { _group = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Empty constructor
        /// </summary>
        public BoardChartTypeGrouped()
        {

        }
        /// <summary>
        /// Stores all three values through the properties without checks. The parameterless
        /// constructor leaves Name and Group null and BoardChartType at the enum's default value.
        /// </summary>
        public BoardChartTypeGrouped(string name, BoardChartTypeEnum chartType, BoardChartTypeGroup group)
        {
            Name = name;
            BoardChartType = chartType;
            Group = group;
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // Returns null for an instance built with the parameterless constructor.
            return Name;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // With a name, the hash comes from the name only, in line with Equals, which also
            // ignores BoardChartType and Group. Without a name, the identity-based hash of object
            // is used.
            if (_name == null)
            {
                return base.GetHashCode();
            }

            return _name.GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or any other type, which skips the name
            // test and goes on to reference equality.
            BoardChartTypeGrouped item = obj as BoardChartTypeGrouped;
            if (item != null)
            {
                // Ordinal string comparison, so two instances with the same Name are equal even
                // when their BoardChartType or Group differ. Two instances whose names are both
                // null are also equal.
                if (item._name == _name)
                {
                    return true;
                }
            }

            // Only reference equality remains, so a different instance with another name is
            // unequal.
            return base.Equals(obj);
        }

        #endregion

    }

    /// <summary>
    /// Converter class that converts a BoardChartTypeGroup object into a string object.
    /// </summary>
    public class GroupByChartTypeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The cast throws InvalidCastException for a value of any other type. A null value passes
        /// the cast and then throws NullReferenceException when Name is read.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((BoardChartTypeGroup)value).Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A two-way binding using this converter fails here, so the converter only suits
            // OneWay bindings.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converter class that converts a string object into a BitmapImage object
    /// </summary>
    public class GroupByChartTypeConverterImage : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value.ToString() accepts either a group name string or a BoardChartTypeGroup, whose
            // ToString returns its Name. The name must match a group exactly; otherwise the lookup
            // returns null and reading Image throws NullReferenceException. The result is the
            // stored Uri, not a decoded image.
            return BoardTypesGrouped.GetBoardChartTypeGroup(value.ToString()).Image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

}
