/*
 * Wraps a single boolean, initially false, and raises ValueChanged only when an assignment
 * actually flips it.
 */
using System;

namespace Licensing
{
    internal class ChangeNotifyingFlag
    {

        #region PUBLIC PROPERTIES

        public bool Value
        {
            get
            {
                return flag;
            }
            set
            {
                if (value != flag)
                {
                    flag = value;
                    RaiseValueChanged();
                }
            }
        }

        #endregion

        #region PRIVATE METHODS

        void RaiseValueChanged()
        {
            Action valueChangedCopy;
            // Copying the delegate before the null check keeps a concurrent unsubscription from
            // turning the call into a null invocation.
            valueChangedCopy = this.ValueChanged;
            if (valueChangedCopy != null)
            {
                valueChangedCopy();
            }
        }

        #endregion

        #region PRIVATE FIELDS

        private bool flag;

        #endregion

        #region events

        public event Action ValueChanged;

        #endregion

    }
}
