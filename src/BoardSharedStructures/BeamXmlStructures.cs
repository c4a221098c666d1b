/*
 * Defines plain serializable models for two kinds of jobs, a scenario model and a clustering
 * model, along with the output and block descriptors they reference. Each model saves itself to a
 * file and loads back through BoardUtilities.BinarySerializeDecorator. LoadBeams reads every file
 * in a folder that matches the model's extension: .beam for scenarios, .clst for clustering.
 * Create builds a new instance with default settings and a random name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using BoardUtilities;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using BoardSharedStructures;
using Board;
using System.Windows.Resources;

namespace BoardSharedStructures {
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    public class BeamOutput {
        public BeamOutputType OutputType { get; set; }
        public int OutputCubeIdx { get; set; }

        public BeamOutput() { }

    }
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    public class BeamBlock {
        public Guid BlockId { get; set; }
        public int MaxLag { get; set; }
        public bool IsForced { get; set; }
        public BeamBlockType BlockType { get; set; }
        public bool Ranking { get; set; }

        public BeamBlock() { }
    }
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    public class BeamScenarioModel {
        private string _DisplayName;
        /// <summary>
        /// Unlike the clustering model's DisplayName, there is no fallback here: an unset
        /// DisplayName stays null.
        /// </summary>
        public string DisplayName {
            get { return _DisplayName; }
            set {
                _DisplayName = value;
            }
        }
        public string Name { get; set; }
        public Int32 TargetCubeIdx { get; set; }
        public Int32 Horizon { get; set; }
        /// <summary>
        /// Create sets this to 95.
        /// </summary>
        public Int32 Confidence { get; set; } // in Percentile
        public Int16 ReconciliationCubeVersion { get; set; }

        public bool PositiveValues { get; set; }
        public BeamGlobalMethod GlobalMethod { get; set; }
        public BeamOutput[] Outputs { get; set; }
        public BeamBlock[] Blocks { get; set; }


        public ClientFilters ClientFilters { get; set; }

        public CoreLayout CoreLayout { get; set; }

        public bool MergeObservedValues { get; set; }
        /// <summary>
        /// Create sets alpha 0.05, beta 0.2 and gamma 0.8; a model built with new instead starts
        /// with all three at 0.
        /// </summary>
        public float HoltWintersSmothingAlpha { get; set; }
        public float HoltWintersSmothingBeta { get; set; }
        public float HoltWintersSmothingGamma { get; set; }
        public bool MultiThreading { get; set; }
        public bool IgnoreLastPeriod { get; set; }

        // Optional
        public bool AutoComplete { get; set; } // resolve all blocks including related auxiliary and method (prediction only)
        public bool ClearCurrentRange { get; set; } // clear selected period before running (prediction only)
        public int FirstLoadedPeriodIdx { get; set; } // this is used to load from a specific period forward and is an optimisation parameter (required by prediction only)
        public int LastLoadedPeriodIdx { get; set; } // this is used to load until a specific period forward and is an optimisation parameter(required by prediction only)
        public int TemporalEntityIdx { get; set; } // this is used to constraint the RTI to specific entity or column dimension(prediction only)

        public void SaveToFile(string path) {
            BoardUtilities.BinarySerializeDecorator.SaveToPath(path, this);
        }
        public static BeamScenarioModel LoadFromFile(string path) {
            return BoardUtilities.BinarySerializeDecorator.LoadFromPath<BeamScenarioModel>(path);
        }
        /// <summary>
        /// Loads the matching files in the order the list returns them and adds each result.
        /// Nothing is caught here, so an exception from LoadFromPath ends the whole call. A folder
        /// with no matches gives an empty list.
        /// </summary>
        public static List<BeamScenarioModel> LoadBeams(string basePath) {
            var rslts = new List<BeamScenarioModel>();

            var files = BoardUtilities.BinarySerializeDecorator.LoadFileList(basePath, "*.beam") ;

            foreach (var file in files) {
                BeamScenarioModel model = LoadFromFile(file);
                rslts.Add(model);
            }
            return rslts;
        }
        /// <summary>
        /// Name comes from Path.GetRandomFileName with its dot removed; for example "abcdefgh.xyz"
        /// becomes "abcdefghxyz", an 11-character name.
        /// </summary>
        public static BeamScenarioModel Create() {
            return new BeamScenarioModel() {
                Confidence = 95,
                HoltWintersSmothingAlpha = 0.05f,
                HoltWintersSmothingBeta = 0.2f,
                HoltWintersSmothingGamma = 0.8f,
                Name = Path.GetRandomFileName().Replace(".", string.Empty),
            };
        }
    }
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    public class BeamClusteringModel {
        private string _DisplayName;
        /// <summary>
        /// Falls back to Name when empty and stores that copy in the backing field, so changing
        /// Name afterwards no longer changes DisplayName.
        /// </summary>
        public string DisplayName {
            get {
                if (string.IsNullOrEmpty(_DisplayName))
                    _DisplayName = Name;
                return _DisplayName;
            }
            set { _DisplayName = value; }
        }
        public string Name { get; set; }
        public Int32 TargetEntityIdx { get; set; }
        public Int32 SourceEntityIdx { get; set; }
        public Int32 PagingEntityIdx { get; set; }
        public bool PagingDistinctGroups { get; set; }
        public bool ResetTargetEntity { get; set; } // Only in case of new Community identification (clustering operation)
        public bool Randomize { get; set; }
        public BeamBlock[] Blocks { get; set; }
        public ClientFilters ClientFilters { get; set; }
        public CoreLayout CoreLayout { get; set; }
        public string GroupName { get; set; }
        public Int32 NumberOfClusters { get; set; }

        public void SaveToFile(string path) {
            BoardUtilities.BinarySerializeDecorator.SaveToPath(path, this);
        }
        public static BeamClusteringModel LoadFromFile(string path) {
            return BoardUtilities.BinarySerializeDecorator.LoadFromPath<BeamClusteringModel>(path);
        }
        /// <summary>
        /// Private helper, called only from LoadBeams below.
        /// </summary>
        private static List<string> LoadFileList(string basePath) {
            return BoardUtilities.BinarySerializeDecorator.LoadFileList(basePath, "*.clst");
        }
        /// <summary>
        /// Same pattern as the scenario loader but with the .clst pattern; an empty folder gives an
        /// empty list.
        /// </summary>
        public static List<BeamClusteringModel> LoadBeams(string basePath) {
            var rslts = new List<BeamClusteringModel>();

            var files = LoadFileList(basePath);

            foreach (var file in files) {
                BeamClusteringModel model = LoadFromFile(file);
                rslts.Add(model);
            }
            return rslts;
        }
        /// <summary>
        /// Starts with GroupName "#", ResetTargetEntity and PagingDistinctGroups set,
        /// NumberOfClusters at 0, and a random 11-character Name built the same way as in the
        /// scenario model.
        /// </summary>
        public static BeamClusteringModel Create() {
            return new BeamClusteringModel() {
                GroupName = "#", 
                ResetTargetEntity = true, 
                NumberOfClusters = 0, 
                PagingDistinctGroups = true, 
                Name = Path.GetRandomFileName().Replace(".", string.Empty),
            };
        }
    }
}
