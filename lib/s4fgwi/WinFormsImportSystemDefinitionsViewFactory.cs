using System.Collections.Generic;

namespace s4fgwi
{
    /// <summary>Makes the Windows Forms views that list the system definitions a project brings for import.</summary>
    public class WinFormsImportSystemDefinitionsViewFactory : s4fgi.IImportSystemDefinitionsViewFactory
    {
        public s4fgi.IImportSystemDefinitionsView CreateView(IEnumerable<s4fgi.SystemDefinitionRow> items)
        {
            return new ImportSystemDefinitionsView(items);
        }
    }
}
