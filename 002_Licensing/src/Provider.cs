/*
 * Provider adds no members beyond what its base type supplies.
 */
using System;

namespace Licensing
{
    class Provider: EditorViewModel, IProvider, EditorBase, IPanelModel, ITaggable, IKeyHolder, IDisposable
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public Provider(ISoundSourceItem soundSource, IListProvider listProvider) : base(soundSource, listProvider)
        {

        }

    }
}
