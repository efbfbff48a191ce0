// Stand-in for the Tapjoy SDK's TapjoyEventRequest: an action asked for by event content (named by the game's callbacks only).
public class TapjoyEventRequest
{
}
