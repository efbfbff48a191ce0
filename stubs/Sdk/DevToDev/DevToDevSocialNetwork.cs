// Stand-in for the devtodev SDK's DevToDevSocialNetwork: the named social networks.
public sealed class DevToDevSocialNetwork
{
	public static readonly DevToDevSocialNetwork Facebook = new DevToDevSocialNetwork("fb");
	public static readonly DevToDevSocialNetwork Twitter = new DevToDevSocialNetwork("tw");
	public static readonly DevToDevSocialNetwork GooglePlus = new DevToDevSocialNetwork("gp");
	public static readonly DevToDevSocialNetwork Vk = new DevToDevSocialNetwork("vk");

	private string _name;

	private DevToDevSocialNetwork(string name)
	{
		_name = name;
	}

	public override string ToString()
	{
		return _name;
	}
}
