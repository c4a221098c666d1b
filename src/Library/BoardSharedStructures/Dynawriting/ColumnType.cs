using System.ComponentModel;

namespace BoardSharedStructures
{
    ///<summary>
    /// Tipo logico della colonna
    ///</summary>

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public enum ColumnTypeEnum
    {
        ///<summary>
        /// di tipo Text
        ///</summary>
        Text = 0,
        ///<summary>
        /// di tipo numerico
        ///</summary>
        Number = 1,
        ///<summary>
        /// di tipo data o con formattazione e controllo tipo data
        ///</summary>
        Date = 2,
        /// <summary>
        /// di tipo immagine
        /// </summary>
        Picture = 3,
        /// <summary>
        /// di tipo MXC
        /// </summary>
        MXC = 4,
        /// <summary>
        /// di tipo Binary
        /// </summary>
        Binary = 5
    }
}
