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
    }
}
