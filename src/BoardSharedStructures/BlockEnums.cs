using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// How the alert of a block is shown. None and Off both mean no alert.
    /// </summary>
    public enum AlertTypeEnum
    {
        None = 0,
        /// <summary>
        /// Off aliases None, so both names share the value 0 and a test against either matches;
        /// which of the two names ToString returns for 0 is not fixed.
        /// </summary>
        Off = None,
        Figures,
        Blocks,
        BlocksOnly,
        Gradient,
        Bar,
        Gauge,
        DWCircles
    }

    /// <summary>
    /// Statistical function applied to the values of a block
    /// </summary>
    public enum BlockFunction
    {
        [Description("Value")]
        Value,
        [Description("Yearly cumulated value")]
        YearlyCumulatedValue,
        [Description("Trend")]
        Trend,
        [Description("Forecast")]
        Forecast
    }

    /// <summary>
    /// Point and click behaviour of a block
    /// </summary>
    public enum PointAndClickMode
    {
        None,
        TextCubeRule,
        DeepestEntityRule,
        SingleRule
    }

    /// <summary>
    /// The type codes returned by Block.BlockType
    /// </summary>
    public enum BlockTypeEnum
    {
        /// <summary>
        /// The codes are explicit because BlockEnum turns them into int switch labels, so changing
        /// a value here changes those labels too.
        /// </summary>
        PlaceholderBlock = 0,
        EntityBlock = 1,
        InfocubeBlock = 2,
        AlgorithmBlock = 3,
        RankingBlock = 4,
        ExpressionBlock = 5,
        RuleBlock = 6
    }

    /// <summary>
    /// The type codes of Block.BlockType as int constants, for switch labels
    /// </summary>
    public static class BlockEnum
    {
        public const int InfocubeBlock = (int)BlockTypeEnum.InfocubeBlock;
        /// <summary>
        /// ElementBlock is the name used for EntityBlock, code 1.
        /// </summary>
        public const int ElementBlock = (int)BlockTypeEnum.EntityBlock;
        public const int AlgorithmBlock = (int)BlockTypeEnum.AlgorithmBlock;
    }

    /// <summary>
    /// Kind of an algorithm block
    /// </summary>
    public enum AlgoTypeEnum
    {
        AlgorithmMode = 0,
        Text = 1
    }

    /// <summary>
    /// Display mode of an entity block
    /// </summary>
    public enum EntitiesRelationshipsModeEnum
    {
        Actual = 0
    }

    /// <summary>
    /// KPI functions of a block
    /// </summary>
    public static class KPIFunctionBlock
    {
        /// <summary>
        /// None aliases BlockFunction.Value, so a block with no KPI function cannot be told apart
        /// from one set to Value.
        /// </summary>
        public static class KPIFunctions
        {
            /// <summary>
            /// No function: the block shows its values
            /// </summary>
            public const BlockFunction None = BlockFunction.Value;
        }
    }
}
