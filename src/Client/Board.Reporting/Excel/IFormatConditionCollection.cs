namespace Board.Reporting.Excel
{
    using System.Drawing;

    /// <summary>
    /// The conditional formats of a range
    /// </summary>
    public interface IFormatConditionCollection
    {
        void Delete();

        /// <summary>
        /// Formats the cells whose value compares to formula1 (and formula2 for between operators) by the operator
        /// </summary>
        ICellValueCondition AddCellValue(FormatConditionOperator conditionOperator, object formula1, object formula2 = null);

        IColorScaleCondition AddColorScale();

        IDatabarFormatCondition AddDatabar();

        IIconSetCondition AddIconSet();
    }

    public interface ICellValueCondition
    {
        IFont Font { get; }

        IInterior Interior { get; }

        void SetFirstPriority();
    }

    public interface IColorScaleCondition
    {
        /// <summary>
        /// The criteria, by (1-based) position
        /// </summary>
        IColorScaleCriteria ColorScaleCriteria { get; }
    }

    public interface IColorScaleCriteria
    {
        IColorScaleCriterion this[int index] { get; }
    }

    public interface IColorScaleCriterion
    {
        ConditionValueType Type { get; set; }

        object Value { get; set; }

        Color Color { get; set; }
    }

    public interface IDatabarFormatCondition
    {
        Color Color { get; set; }
    }

    public interface IIconSetCondition
    {
        IconSet IconSet { get; set; }

        /// <summary>
        /// The criteria, by (1-based) position
        /// </summary>
        IIconCriteria IconCriteria { get; }

        bool ShowIconOnly { get; set; }
    }

    public interface IIconCriteria
    {
        IIconCriterion this[int index] { get; }
    }

    public interface IIconCriterion
    {
        ConditionValueType Type { get; set; }

        object Value { get; set; }

        FormatConditionOperator Operator { get; set; }
    }
}
