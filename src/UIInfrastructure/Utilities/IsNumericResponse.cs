/*
 * Pairs a flag saying whether a value parsed as a number with the parsed double.
 */
namespace BoardUtilities
{
    public class IsNumericResponse
    {
        public bool isNumeric;
        public double result;

        public IsNumericResponse(bool isNum, double value)
        {
            isNumeric = isNum;
            result = value;
        }
    }
}
