/*
 * Models a tree of cart items as data contracts, where container items group entries under a
 * database name. getNewItem files a new item under the first direct child whose Name matches that
 * database name, creates the container when none exists, and returns the new item's id.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Linq;

namespace BoardSharedStructures
{
    [DataContract(Namespace = Constants.BoardDataContractNamespace)]
    public class CartItemModel
    {
        #region Constructors
        public CartItemModel()
        { }
        #endregion
        #region Properties
        Collection<CartItemModel> mChildren;
        [DataMember]
        public Collection<CartItemModel> Children { get { return mChildren ?? (mChildren = new Collection<CartItemModel>()); } set { mChildren = value; } }
        [DataMember]
        public Guid ID { get; set; }
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public bool IsContainer { get; set; }

        [DataMember]
        public bool IsRoom { get; set; }
        #endregion // Properties

        #region Methods
        static public Guid getNewItem(Collection<CartItemModel> pChildren, string pDBName, string pItemName)
        {
            // Matches on Name alone among the direct children, whether or not IsContainer is set;
            // the first match wins, and a null pChildren throws.
            var lContainer = pChildren.Where(p => p.Name == pDBName).FirstOrDefault();
            Guid lItemID = Guid.NewGuid();
            var lItem = new CartItemModel() { ID = lItemID, Name = pItemName };
            if (lContainer != null)
            {
                lContainer.Children.Add(lItem);
            }
            else
            {
                lContainer = new CartItemModel() { IsContainer = true, Name = pDBName };
                lContainer.Children.Add(lItem);
                // The new container goes before the current last child: with three children it is
                // inserted at index 2, so the old last child stays last; an empty collection gets
                // it at index 0. Its ID stays Guid.Empty.
                pChildren.Insert(pChildren.Count>0?pChildren.Count-1:0, lContainer);
            }
            return lItemID;
        }
        #endregion // Methods
    }
}
