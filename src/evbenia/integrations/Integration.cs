/*
 * Declares the base types for integration events. A callback receives an event from an integration
 * and returns true once it has handled it. A social-network integration always reports itself as
 * social. An event carries its type, a settable result and an abstract success flag.
 */
namespace evbenia.integrations
{
    /// <summary>
    /// Base callback for integration events
    /// </summary>
    public abstract class IIntegrationCallback
    {
        /// <summary>
        /// Integration event callback, need realisation in childs
        /// </summary>
        /// <param name="integration">sender Integration class</param>
        /// <param name="evnt">event data class</param>
        /// <returns>true - if event was executed (event processing is over)</returns>
        abstract public bool OnIntegrationEvent(IIntegration integration, IntegrationEvent evnt);

        /// <summary>
        /// Checks whether the callback is active for the integration
        /// </summary>
        /// <returns>is callback active</returns>
        virtual public bool IsIntegrationActive(IIntegration integration) { return true; }
    }

    /// <summary>
    /// Base social network integration
    /// </summary>
    public abstract class ISocialNetwork : IIntegration
    {
        abstract public bool IsConnected();

        /// <summary>
        /// This is fixed to true here, so subclasses count as social without overriding it.
        /// </summary>
        override public bool IsSocial() { return true; }

        abstract public bool Connected();
    }

    public abstract class IntegrationEvent
    {
        public IntegrationEvent(IntegrationEventType type) { _type = type; }

        public IntegrationEventType typeEvent { get { return _type; } }

        public bool resultEvent { get; set; }

        public abstract bool isOk { get; set; }

        /// <summary>
        /// The constructor always overwrites UNKNOWN, and it is the only place the type is set.
        /// </summary>
        private IntegrationEventType _type = IntegrationEventType.UNKNOWN;
    }
}
