/*
 * Holds the NumberedPoint it was built with; because the setter is private, the owner cannot be
 * replaced after construction.
 */
namespace Licensing
{
    #region CLASS

    internal class ItemHolder
    {
        private NumberedPoint owner;

        public ItemHolder(NumberedPoint owner)
        {
            this.Owner = owner;
        }

        public NumberedPoint Owner
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }
    }

    #endregion
}
