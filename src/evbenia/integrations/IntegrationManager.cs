/*
 * Runs a set of integrations, created by type in Init, from one shared manager. Init may run more
 * than once and adds to the same list. The engine listeners for focus and quit are attached only
 * while that list is still empty. Every integration in the list gets focus and quit, while Event
 * passes each integration only the event types it declares. Each call is wrapped, so an error is
 * logged with the innermost exception's type and message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evbenia.integrations
{
    /// <summary>
    /// Creates the integrations, passes events to them and the application focus and quit.
    /// A failing integration is logged and does not stop the others.
    /// </summary>
    public sealed class IntegrationManager
    {
        private static IntegrationManager _instance;
        private List<IIntegration> _integrations = new List<IIntegration>();

        public static IntegrationManager Get
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IntegrationManager();
                }
                return _instance;
            }
        }

        private IntegrationManager()
        {
        }

        public void Init(List<Type> integrationTypes, IIntegrationCallback callback)
        {
            // Attaching only while nothing is in the list keeps a later Init, after an integration
            // was added, from subscribing OnFocusChanged and OnQuit a second time.
            if (_integrations.Count == 0)
            {
                EventManager.Get.AddListener(EngineEvent.APP_CHANGED_FOCUS, OnFocusChanged);
                EventManager.Get.AddListener(EngineEvent.APP_QUIT_INITIATE, OnQuit);
            }

            for (int i = 0; i < integrationTypes.Count; ++i)
            {
                IIntegration integration = null;
                try
                {
                    // The type needs a public parameterless constructor and must implement
                    // IIntegration. Otherwise the exception is logged and nothing is added.
                    integration = (IIntegration)Activator.CreateInstance(integrationTypes[i]);
                    // The callback is set before Init, so Init can already use it.
                    integration.callback = callback;
                    // The integration is added before Init runs, so one whose Init returns false
                    // or throws still stays in the list and receives events, focus and quit.
                    _integrations.Add(integration);
                    if (!integration.Init())
                    {
                        Debug.Log(string.Format("Integration {0} not started", integrationTypes[i].Name));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(string.Format("Integration {0} init error: {1}", integrationTypes[i].Name, UnwrapMessage(e)));
                }
            }
        }

        public void Event(IntegrationEvent evnt)
        {
            for (int i = 0; i < _integrations.Count; ++i)
            {
                IIntegration integration = _integrations[i];
                try
                {
                    HashSet<IntegrationEventType> types = integration.ProcessingEvents();
                    // A null set from ProcessingEvents means the integration takes every event
                    // type; the set is asked for again on each event.
                    if (types == null || types.Contains(evnt.typeEvent))
                    {
                        integration.OnEvent(evnt);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(string.Format("Integration {0} event {1} error: {2}", integration.GetType().Name, evnt.typeEvent, UnwrapMessage(e)));
                }
            }
        }

        private void OnFocusChanged(EngineEvent eventType, EventData data)
        {
            // Focus counts as gained only when the event data holds a bool true; missing data or
            // any other value is taken as lost focus.
            bool focusStatus = data != null && data.Data is bool && (bool)data.Data;
            for (int i = 0; i < _integrations.Count; ++i)
            {
                try
                {
                    _integrations[i].OnApplicationFocus(focusStatus);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(string.Format("Integration {0} focus error: {1}", _integrations[i].GetType().Name, UnwrapMessage(e)));
                }
            }
        }

        private void OnQuit(EngineEvent eventType, EventData data)
        {
            for (int i = 0; i < _integrations.Count; ++i)
            {
                try
                {
                    _integrations[i].OnApplicationQuit();
                }
                catch (Exception e)
                {
                    Debug.LogWarning(string.Format("Integration {0} quit error: {1}", _integrations[i].GetType().Name, UnwrapMessage(e)));
                }
            }
        }

        private static string UnwrapMessage(Exception e)
        {
            // Activator.CreateInstance wraps a constructor's exception in
            // TargetInvocationException, so walking to the innermost one logs, for example,
            // "NullReferenceException: ..." rather than the wrapper.
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e.GetType().Name + ": " + e.Message;
        }
    }
}
