// Stand-in for the Tapjoy SDK's TapjoyEvent: an event request (named by the game's callbacks only).
public class TapjoyEvent
{
}
