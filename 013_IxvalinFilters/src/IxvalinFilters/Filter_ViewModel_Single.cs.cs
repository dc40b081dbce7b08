/*
 * Keeps one replaceable provider for the whole process, and that provider creates a new
 * FilterViewModel on each GetView call. The static constructor installs the default instance, and
 * SetInstance replaces it for every later Instance read.
 */
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Gui.WPF;

namespace IxvalinFilters
{
    public class FilterViewFactory : IFilterViewProvider
    {
        private static IFilterViewProvider instance;

        static FilterViewFactory()
        {
            Instance = new FilterViewFactory();
        }

        public static IFilterViewProvider Instance
        {
            get
            {
                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        public IFilterView GetView()
        {
            return new FilterViewModel();
        }

        /// <summary>
        /// No null check is made, so passing null leaves Instance returning null.
        /// </summary>
        public static void SetInstance(IFilterViewProvider provider)
        {
            Instance = provider;
        }
    }
}
