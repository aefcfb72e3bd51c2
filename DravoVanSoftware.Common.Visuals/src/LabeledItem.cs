namespace DravoVanSoftware.Common.Visuals
{
    public class LabeledItem<ItemType>
    {
        private ItemType item;
        private string label;

        public LabeledItem(ItemType item, string label)
        {
            this.item = item;
            this.label = label;
        }

        /// <summary>
        /// A null label falls back to the item's text; an empty label is shown as it is.
        /// </summary>
        public override string ToString()
        {
            if (Label == null)
                return Item.ToString();
            return Label;
        }

        /// <summary>
        /// Fixed at construction; only Label can change.
        /// </summary>
        public ItemType Item
        {
            get
            {
                return item;
            }
        }
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        /// <summary>
        /// The text shown for an item: that of the first labeled item holding an equal item, or
        /// the item's own text when no label holds it.
        /// </summary>
        public static string LabelForItem(ItemType item, System.Collections.Generic.IList<LabeledItem<ItemType>> labels)
        {
            if (labels != null)
            {
                foreach (LabeledItem<ItemType> labeledItem in labels)
                {
                    if (System.Collections.Generic.EqualityComparer<ItemType>.Default.Equals(labeledItem.Item, item))
                        return labeledItem.ToString();
                }
            }
            if (item == null)
                return "";
            return item.ToString();
        }
    }
}
