namespace BoardSharedStructures
{
    using BoardSharedStructures.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using global::BoardBaseClasses;
    using BoardSharedStructures.BoardBaseClasses;
    using BoardUtilities;

    /// <summary>
    /// Layout with a sparkline component <see cref="BoardSharedStructures.Sparkline"/>
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    [DataContract(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    public class SparklineLayout : ValueControlLayout
    {
        // Temporal Entity for the Skip Chasm algorithm.
        private Entity _rowEntity;

        // DataDictionary (not serializable as all information within it are properties)
        [NonSerialized]
        private DataDictionary _dataDictionary = null;

        // Used to create an entity elements list for a temporal entity.
        [NonSerialized]
        private IEntityElementsListFactory _entityElementListFactory;

        public SparklineLayout()
        {
        }

        public SparklineLayout(string dbName) : base(dbName)
        {
        }

        public override void CheckLayoutOnOK()
        {
            // The base runs first, so the defaults below override whatever it set.
            base.CheckLayoutOnOK();
            this.SetDefaultSettings();
        }

        /// <summary>
        /// When true, the temporal row check is skipped, RowShowCodeDesc is not forced, and
        /// GetLayoutToExecute returns CoreLayout as is.
        /// </summary>
        [SkipChangeTracking]
        public bool SkipRowIsTemporalCheck { get; set; }

        public override bool IsDynamicOptionLayout => false;

        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            // This override does not call the base checks. The column, value cube and binary cube
            // checks of ValueControlLayout are not run for this layout. Exactly one row is
            // required.
            if (this.CoreLayout.ByRowIdx.Count > 1)
            {
                yield return new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("This layout cannot have more than one row."));
                yield break;
            }

            if (this.CoreLayout.ByRowIdx.Count == 0)
            {
                yield return new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("This layout must have one row."));
                yield break;
            }

            if (this.CoreLayout.ByRowIdx.Count > 0 && !this.SkipRowIsTemporalCheck)
            {
                // Linear search by Idx for the row entity among the active temporal entities.
                var temporalEntities = dataDictionary.Entities_TemporalActive;
                int rowEntityIdx = this.CoreLayout.ByRowIdx[0];
                bool isRowEntityTemporal = false;
                for (int i = 0; i < temporalEntities.Count; i++)
                {
                    if (temporalEntities[i].Idx == rowEntityIdx)
                    {
                        isRowEntityTemporal = true;
                        break;
                    }
                }

                if (!isRowEntityTemporal)
                {
                    yield return new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("The row entity must be of type temporal."));
                    yield break;
                }
            }

            yield return new LayoutContainer(LayoutStatus.Erase);
        }

        /// <summary>
        /// The current row of the layout. 
        /// </summary>
        /// <remarks>
        /// This is used only for Sparkline with SkipChoice, where we need to execute the
        /// core layout with one of the possible time entity elements.
        /// </remarks>
        public Entity RowEntity
        {
            get => this._rowEntity;

            set
            {
                _rowEntity = value;
                NotifyPropertyChanged(nameof(RowEntity));
            }
        }

        private void SetDefaultSettings()
        {
            //Set this to defaults that are correct for this dynamic option component.
            this.CoreLayout.ClearColEntities();
            this.CoreLayout.DownTotal = false;
            this.CoreLayout.RowShowAll = true;
            this.CoreLayout.RowShowAll = true;

            if (!this.SkipRowIsTemporalCheck)
            {
                this.CoreLayout.RowShowCodeDesc = CodeDesc.Code;
            }

            this.CoreLayout.TotalsAlign = HorizontalAlign.Right;
            this.CoreLayout.Align = AlignDirection.Horizontally;
        }


        #region -- SkipChasm Methods

        /// <summary>
        /// Sets the <see cref="DataDictionary"/> , and <see cref="BoardSharedStructures.Layout.WebServices.IEntityElementsListFactory"/>.
        /// </summary>
        /// <param name="dataDictionary"><see cref="DataDictionary"/></param>
        /// <param name="entityElementListFactory"><see cref="BoardSharedStructures.Layout.WebServices.IEntityElementsListFactory"/></param>
        public void SetDDandElementListFactory(DataDictionary dataDictionary, IEntityElementsListFactory entityElementListFactory)
        {
            // These fields are not serialized, so after deserialization they are null until this
            // is called again. While the dictionary is null, GetLayoutToExecute returns CoreLayout
            // unchanged. When GetEntity(6) is enabled, the factory must not be null.
            this._dataDictionary = dataDictionary;
            this._entityElementListFactory = entityElementListFactory;
        }


        public override CoreLayout GetLayoutToExecute()
        {
            // You must have enabled the temporal entity.
            // If the sparkline does not use skip choice must execute it normally
            if (this._dataDictionary == null || !this._dataDictionary.GetEntity(6).Enabled || this.SkipRowIsTemporalCheck)
            {
                return this.CoreLayout;
            }

            Entity myEntity = this._dataDictionary.GetEntity(6);
            BaseEntityElementsList entityElements = this._entityElementListFactory.Create(myEntity, this.CoreLayout.DatabaseName, null, this._dataDictionary);
            // Selection in To mode that contains every element of that entity.
            UserSelection sel = new UserSelection(myEntity, UserSelectionMode.To);
            sel.ElementsList.AddRange(entityElements.Elements.Select(x => new UserSelectionElement(x.Idx)));

            // The reference is added to a clone, so repeated executions never accumulate
            // references on this layout.
            SparklineLayout clone = Cloner.Clone(this);
            clone.CoreLayout.References.Add(sel);
            return clone.CoreLayout;
        }

        #endregion
    }
}
