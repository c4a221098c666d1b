/*
 * Serializable holder for a position (X, Y) and a size (Width, Height) as doubles, with no
 * validation or behaviour.
 */
namespace BoardUtilities
{
    using System;
    
    
    

    /// <summary>
    /// BoardPointSize.
    /// </summary>
    /// <remarks></remarks>
    [Serializable]
    public class BoardPointSize
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        
    }
}
