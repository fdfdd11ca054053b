using System;
using System.Collections.Generic;

namespace Aether
{
    /// <summary>
    /// Ad mediation ("mediation"): preload, start and stop a placement; availability, clicks and
    /// rewards come back as events.
    /// </summary>
    public interface MediationService
    {
        event EventHandler<NetErrorEventArgs> DidFailToInit;
        event EventHandler<MediationEventArgs> DidPreload;
        event EventHandler<MediationErrorEventArgs> DidFailToPreload;
        event EventHandler<MediationEventArgs> DidChangeAvailability;
        event EventHandler<MediationEventArgs> DidStart;
        event EventHandler<MediationErrorEventArgs> DidFailToStart;
        event EventHandler<MediationEventArgs> DidClick;
        event EventHandler<MediationEventArgs> DidStop;
        event EventHandler<MediationEventArgs> DidConfirmReward;
        event EventHandler<MediationErrorEventArgs> DidFailReward;

        void PreloadEvent(string PlacementId, Dictionary<string, object> optData);
        void StartEvent(string PlacementId, Dictionary<string, object> optData);
        void SuppressEvents(bool active);
        void StopEvent(string PlacementId);
    }
}
