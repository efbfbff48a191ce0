using System.Collections.Generic;

namespace evbenia.integrations
{
    /// <summary>
    /// Base of every integration (an outside service). IntegrationManager creates it, calls Init once,
    /// hands it the events of the types ProcessingEvents names, and relays what it sends back.
    /// </summary>
    public abstract class IIntegration
    {
        private IIntegrationCallback _callback;

        internal IIntegrationCallback callback
        {
            get { return _callback; }
            set { _callback = value; }
        }

        /// <returns>true if the service started</returns>
        abstract public bool Init();

        /// <summary>
        /// Event types this integration handles in OnEvent
        /// </summary>
        virtual public HashSet<IntegrationEventType> ProcessingEvents() { return new HashSet<IntegrationEventType>(); }

        virtual public void OnEvent(IntegrationEvent evnt) { }

        virtual public void OnApplicationFocus(bool focusStatus) { }

        virtual public void OnApplicationQuit() { }

        virtual public bool IsSocial() { return false; }

        /// <summary>
        /// Reports an event result to the callback, if the callback takes this integration
        /// </summary>
        protected void SendCallback(IntegrationEvent evnt)
        {
            if (_callback != null && _callback.IsIntegrationActive(this))
            {
                _callback.OnIntegrationEvent(this, evnt);
            }
        }
    }
}
