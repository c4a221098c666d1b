/*
 * Lists the chart types a Board chart can draw; values are numbered 0 to 19 in declaration order,
 * so inserting a member shifts every later number.
 */
namespace BoardUtilities
{
    /// <summary>
    /// The chart types of the Board chart
    /// </summary>
    public enum BoardChartTypeEnum
    {
        Column,
        Cylinder,
        StackedColumn,
        StackedCylinder,
        Stacked100Column,
        Stacked100Cylinder,
        Line,
        Pie,
        Bar,
        CylinderBar,
        StackedBar,
        StackedCylinderBar,
        Stacked100Bar,
        Stacked100CylinderBar,
        Area,
        StackedArea,
        Stacked100Area,
        Point,
        Spline,
        Doughnut
    }
}
