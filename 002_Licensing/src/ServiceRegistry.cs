/*
 * Creates one GUI factory, one secondary service and one dialog factory when the class is first
 * used. Each getter always returns that same instance.
 */
namespace Licensing
{
	internal static class ServiceLocator
	{
		private static readonly s4fgi.GuiFactory firstService =
			new s4fgwi.WinFormsGuiFactory();
		private static readonly s4gvg.ISecondaryService secondService =
			new s4gvwi.SecondaryService();
		private static readonly s4gi.DialogFactoryBase thirdService =
			new s4gwi.DialogFactory();

		public static s4fgi.GuiFactory GetContainer()
		{
			return firstService;
		}

		public static s4gvg.ISecondaryService GetUnitSettings()
		{
			return secondService;
		}

		public static s4gi.DialogFactoryBase GetCurrent()
		{
			return thirdService;
		}
	}
}
