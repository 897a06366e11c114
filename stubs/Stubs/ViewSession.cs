// Stand-in for Awesome.Iiko.ViewSession, the library that shows a plug-in's views over iikoFront, which no registry serves.
namespace Awesome.Iiko.ViewSession
{
	public static class ViewSession
	{
		public static bool IsOpen { get; private set; }

		public static void Initialize()
		{
			IsOpen = true;
		}

		public static void Shutdown()
		{
			IsOpen = false;
		}
	}
}
