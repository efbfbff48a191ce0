namespace Assets.FreeRun.Scripts.Utils
{
	// Helpers of the state processors' folder; the states need none of them yet.
}
