namespace Licensing
{
	/// <summary>
	/// One entry of a module list as ItemComparer orders it: by module name, then module, then
	/// whether it is a filter input or output, then the module's path.
	/// </summary>
	class SortItem
	{
		public SortItem(string name, ICanvasItem module, bool filterInOut, string filterPath)
		{
			this.Name = name;
			this.Module = module;
			this.Filter_InOut = filterInOut;
			this.Filter_PfadModuleMd = filterPath;
		}

		public string Name { get; }

		public ICanvasItem Module { get; }

		public bool Filter_InOut { get; }

		public string Filter_PfadModuleMd { get; }
	}
}
