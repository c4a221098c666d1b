/*
 * Serializable data carrier grouping two version numbers, a time entity index and a first and last
 * loaded period, exchanged through data contracts. The parameterless constructor serves
 * serializers, while the five-argument one assigns each argument to its matching property in
 * order.
 */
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
        public CubesLoadedPeriodsType()
        {
        }

        public CubesLoadedPeriodsType(short serverSideBiggestDDv, short biggestCubeVersion, int timeEntityIdx, int first, int last)
        {
            ServerSideBiggestDDv = serverSideBiggestDDv;
            BiggestCubeVersion = biggestCubeVersion;
            TimeEntityIdx = timeEntityIdx;
            FirstLoadedPeriod = first;
            LastLoadedPeriod = last;
        }

        [DataMember]
        public short ServerSideBiggestDDv { get; set; } // ServerSideBiggest
        

        [DataMember]
        public short BiggestCubeVersion { get; set; }
        
        [DataMember]
        public int TimeEntityIdx { get; set; }

        [DataMember]
        public int FirstLoadedPeriod { get; set; }

        [DataMember]
        public int LastLoadedPeriod { get; set; }


    }
}
