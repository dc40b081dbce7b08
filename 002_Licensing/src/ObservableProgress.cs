#if NETFRAMEWORK

namespace Licensing
{
	using System;

	using S4.Core;

	/// <summary>
	/// A panel time estimate indicators.
	/// </summary>
	/// <seealso cref="IDelayHandler" />
	internal class ObservableProgress : IDelayHandler
    {
        private bool isEnabled;
        private double amount;
        private Action<double> amountChanged;
        private Action isEnabledChanged;
        
        /// <summary>
        /// Gets or sets the remaining time in seconds.
        /// </summary>
        /// <value>
        /// The remaining time in seconds.
        /// </value>
        public double Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                if(value < 0)
                {
                    value = 0;
                }

                this.amount = value;
                EventRaiser.Raise(this.amountChanged, this.amount);
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether these indicators are running.
        /// True if running, false if not.
        /// </summary>
        /// <value>
        /// True if running, false if not.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                if(this.isEnabled == value)
                {
                    return;
                }

                this.isEnabled = value;
                EventRaiser.Raise(this.isEnabledChanged);
            }
        }
        
        /// <summary>
        /// Gets indicators.
        /// </summary>
        public event Action<double> AmountChanged
        {
            add
            {
                Action<double> current = this.amountChanged;
                Action<double> previous;

                do
                {
                    previous = current;
                    Action<double> updated = (Action<double>)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.amountChanged, updated, previous);
                }
                while(current != previous);
            }
            remove
            {
                Action<double> current = this.amountChanged;
                Action<double> previous;

                do
                {
                    previous = current;
                    Action<double> updated = (Action<double>)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.amountChanged, updated, previous);
                }
                while(current != previous);
            }
        }

        /// <summary>
        /// Gets running state.
        /// </summary>
        public event Action Reset
        {
            add
            {
                Action current = this.isEnabledChanged;
                Action previous;

                do
                {
                    previous = current;
                    Action updated = (Action)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isEnabledChanged, updated, previous);
                }
                while(current != previous);
            }
            remove
            {
                Action current = this.isEnabledChanged;
                Action previous;

                do
                {
                    previous = current;
                    Action updated = (Action)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isEnabledChanged, updated, previous);
                }
                while(current != previous);
            }
        }
    }
}


#endif
