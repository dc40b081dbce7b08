using System;

namespace s4fgi
{
    public interface IManageSystemDefinitionsViewFactory
    {
        IManageSystemDefinitionsView CreateView();
    }
}
