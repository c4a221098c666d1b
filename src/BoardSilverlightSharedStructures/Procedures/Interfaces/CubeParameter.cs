/*
 * Copies a cube's name and extended text into a serializable object. For variance cubes it also
 * copies the variance mode. ToString shows the extended text.
 */
using BoardSharedStructures;

namespace Procedures.Interfaces
{
    using System;

    [Serializable]
    public class CubeParameter
    {
        private string _cubeName;
        private string _cubeExtended;
        VarianceModeEnum _varianceMode;

        public string CubeName
        {
            get { return _cubeName; }
            set { _cubeName = value; }
        }

        public string CubeExtended
        {
            get { return _cubeExtended; }
            set { _cubeExtended = value; }
        }

        [System.ComponentModel.DefaultValue(VarianceModeEnum.None)]
        public VarianceModeEnum VarianceMode
        {
            get { return _varianceMode; }
            set { _varianceMode = value; }
        }

        public CubeParameter()
        {
        }

        public CubeParameter(Cube cube)
        {
            // The cube must not be null, since its members are read straight away.
            CubeName = cube.Name;
            CubeExtended = cube.Extended;
            // Only a CubeVariance sets the mode. Any other cube leaves the field at the enum's
            // default value.
            if (cube is CubeVariance)
                VarianceMode = ( cube as CubeVariance ).VarianceMode;
        }

        public override string ToString()
        {
            // Returns null when the object was built with the empty constructor and CubeExtended
            // was never set.
            return CubeExtended;
        }
    }
}
