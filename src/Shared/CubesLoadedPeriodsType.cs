using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    [XmlRoot(Namespace = BoardDataContractNamespace.CS)]
    [Serializable]
    public class CubesLoadedPeriodsType
    {
        public CubesLoadedPeriodsType(short serverSideBiggestDDv, short biggestCubeVersion, int timeEntityIdx, int first, int last)
        {
            ServerSideBiggestDDv = serverSideBiggestDDv;
            BiggestCubeVersion = biggestCubeVersion;
            TimeEntityIdx = timeEntityIdx;
            FirstLoadedPeriod = first;
            LastLoadedPeriod = last;
        }

        public short ServerSideBiggestDDv { get; set; } // ServerSideBiggest
        

        public short BiggestCubeVersion { get; set; }
        
        public int TimeEntityIdx { get; set; }

        public int FirstLoadedPeriod { get; set; }

        public int LastLoadedPeriod { get; set; }


    }
}
