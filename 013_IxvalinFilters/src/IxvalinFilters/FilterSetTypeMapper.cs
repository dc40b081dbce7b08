/*
 * Maps the filter set type between the model enum and the GUI enum, member by member for Rdnet and
 * Local. Any other value, such as an undefined integer cast to the enum, throws a plain Exception.
 */
using System;

namespace IxvalinFilters
{
    internal static class FilterSetTypeMapper
    {
        public static IXVALIN.Filters.Gui.Interfaces.FilterSetTypes ToGuiFilterSetType(IXVALIN.Filters.Model.FilterSetTypes type)
        {
            switch (type)
            {
                case IXVALIN.Filters.Model.FilterSetTypes.Rdnet:
                {
                    return IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Rdnet;
                }
                case IXVALIN.Filters.Model.FilterSetTypes.Local:
                {
                    return IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Local;
                }
                default:
                {
                    throw new Exception("Unknown filter set type!");
                }
            }
        }
        
        public static IXVALIN.Filters.Model.FilterSetTypes ToModelFilterSetType(IXVALIN.Filters.Gui.Interfaces.FilterSetTypes type)
        {
            switch (type)
            {
                case IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Rdnet:
                {
                    return IXVALIN.Filters.Model.FilterSetTypes.Rdnet;
                }
                case IXVALIN.Filters.Gui.Interfaces.FilterSetTypes.Local:
                {
                    return IXVALIN.Filters.Model.FilterSetTypes.Local;
                }
                default:
                {
                    throw new Exception("Unknown filter set type!");
                }
            }
        }
    }
}
