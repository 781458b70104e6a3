using System;

namespace ralvario
{
    /// <summary>
    /// Base of the explorer, inspector and item wrappers: an id, and the Closed event
    /// that lets the owning collection drop the wrapper.
    /// </summary>
    public abstract class WrapperClass
    {
        public event WrapperClosedDelegate Closed;

        public Guid Id { get; private set; }

        protected WrapperClass()
        {
            Id = Guid.NewGuid();
        }

        protected virtual void OnClosed()
        {
            if (Closed != null)
            {
                Closed(Id);
            }
        }
    }
}
