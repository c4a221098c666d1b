/*
 * Holds a data-flow layout: an Expression to be compiled plus the letter of a target infocube
 * block. Both properties raise change notifications when set. IsExecutable and the consistency
 * check scan the blocks of the inherited CoreLayout, and the check finds the target block through
 * GetBlockBasedOnLetter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;

namespace BoardSharedStructures
{
    #region DataFlowLayout

    /// <summary>
    /// Represents a Data Reader Layout used with an infocube block as data read method.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    public class DataFlowLayout : Layout
    {
        private string m_Letter;
        private string m_Expression;

        public override bool IsDynamicOptionLayout { get { return false; } }

        /// <summary>
        /// Writes the name into the inherited CoreLayout rather than into a field of this class;
        /// the parameterless constructor leaves it untouched for serializers.
        /// </summary>
        public DataFlowLayout(string dbName)
        {
            CoreLayout.DatabaseName = dbName;
        }

        public DataFlowLayout()
        {
            // default constructor for serialization
        }

        /// <summary>
        /// Returns false as soon as any infocube block has both an empty CubeName and a RuleIdx of
        /// zero. A cube name or a nonzero RuleIdx is enough to pass, and other block kinds are
        /// ignored. So a layout with no infocube blocks counts as executable.
        /// </summary>
        public bool IsExecutable()
        {
            foreach (Block f in CoreLayout.Blocks.Values)
            {
                if (f is InfocubeBlock)
                {
                    var b = (InfocubeBlock)f;
                    if (b.CubeName.Length == 0 && b.RuleIdx == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expression field to be compiled
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Expression
        {
            get
            {
                return m_Expression;
            }
            set
            {
                m_Expression = value;
                NotifyPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// The letter corresponding to the targetcube
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string TargetLetter
        {
            get
            {
                return m_Letter;
            }
            set
            {
                m_Letter = value;
                NotifyPropertyChanged("TargetLetter");
            }
        }

        /// <summary>
        /// Returns the first infocube block, in Blocks.Values order, whose Letter equals the
        /// argument by ordinal, case-sensitive comparison. Non-infocube blocks with that letter are
        /// skipped, and null comes back when nothing matches.
        /// </summary>
        public InfocubeBlock GetBlockBasedOnLetter(string letter)
        {
            foreach (var v in CoreLayout.Blocks.Values)
                if (v is InfocubeBlock && v.Letter == letter)
                    return (InfocubeBlock)v;

            return null;
        }

        /// <summary>
        /// An iterator, so the checks run only as the caller enumerates. The final OK entry is
        /// yielded whether or not errors came first; for example, a target with PreviousYear set
        /// plus one binary origin gives Error, Error, OK.
        /// </summary>
        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            var destCube = GetBlockBasedOnLetter(TargetLetter);

            // An unknown or unset TargetLetter yields no target, which skips this check rather
            // than failing it.
            if (destCube != null && (destCube.PreviousYear || destCube.Function != KPIFunctionBlock.KPIFunctions.None))
            {
                yield return new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("Cannot apply function to the target cube."));
            }

            // The target block is part of this scan too, so a binary target cube is reported here.
            foreach (var origin in CoreLayout.Blocks.Values)
            {
                var originCube = origin as InfocubeBlock;
                if (originCube != null && originCube.Cube != null && originCube.Cube.IsBinary())
                {
                    yield return new LayoutContainer(LayoutStatus.Error, String.Format(localizer.BoardLocalize("Block '{0}' can't use a binary cube."), origin.Letter));
                }
            }
            yield return new LayoutContainer(LayoutStatus.OK);
        }
    }
    #endregion


}
