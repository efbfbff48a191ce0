/// <summary>
/// Status of the server's answer to a payment report.
/// </summary>
public enum RESPONSE_CODE
{
	OK = 0
}
