using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("host: starting");
			return 0;
		}
	}
}
