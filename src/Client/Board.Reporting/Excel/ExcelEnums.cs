/*
 * Enums that mirror the Excel names the reporting code uses for alignment, borders, conditional
 * format operators, value types and icon sets.
 */
namespace Board.Reporting.Excel
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum BorderStyle
    {
        Continuous
    }

    public enum BorderIndex
    {
        xlEdgeLeft,
        xlEdgeTop,
        xlEdgeBottom,
        xlEdgeRight
    }

    /// <summary>
    /// Numbers are declaration positions starting at 0, so xlGreater is 1.
    /// </summary>
    public enum FormatConditionOperator
    {
        xlNotEqual,
        xlGreater,
        xlLess,
        xlGreaterEqual,
        xlLessEqual
    }

    public enum ConditionValueType
    {
        xlConditionValueNumber
    }

    /// <summary>
    /// xl3Arrows is 0, and the count goes up to xl5Boxes at 11.
    /// </summary>
    public enum IconSet
    {
        xl3Arrows,
        xl3ArrowsGray,
        xl3Flags,
        xl3TrafficLights1,
        xl3TrafficLights2,
        xl3Signs,
        xl3Symbols,
        xl3Symbols2,
        xl5Arrows,
        xl5ArrowsGray,
        xl5Rating,
        xl5Boxes
    }
}
