namespace s4fgwi
{
    /// <summary>Makes the filter-set view of a sound source's optimization (s4fgi.IFilterSetsView), a new one on every call.</summary>
    public class WinFormsFilterSetsViewFactory : s4fgi.IFilterSetsViewFactory
    {
        public s4fgi.IFilterSetsView CreateView()
        {
            return new FilterSetsView();
        }
    }
}
