/*
 * Builds the Windows Forms implementation for a requested dialog abstraction. It chooses by exact
 * type match against three supported types and throws for any other.
 */
using System;

using FileDialogs;

namespace s4gwi
{
    public class DialogFactory : DialogFactoryBase
    {
        public T Create<T>() where
            T : class
        {
            return (T) CreateInstance(typeof(T));
        }

        private object CreateInstance(Type type)
        {
            // The comparison is by exact Type, so a subtype or a different interface falls through
            // to the exception even if one of these objects could serve it.
            if (type == typeof(MessageBoxDialogBase))
                return new MessageBoxDialog();
            if (type == typeof(ISaveFileDialog))
                return new SaveFileDialogAdapter();
            if (type == typeof(IOpenFileDialog))
                return new OpenFileDialogAdapter();
            throw new NotImplementedException($"Type {type.Name} not supported");
        }
    }
}
