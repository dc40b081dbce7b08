/*
 * Wraps another builder and ties each built item to the signed plugin metadata of its source.
 * Registrations are read first, then the inner builder creates the item. Every module handler
 * applies each registration to the item, and each registration is entered in the plugin registry
 * under the item's Store key. If any registration exists, the item gets a scheduled callback that
 * removes that key from the registry again.
 */
using System.Linq;

using BRASATRA.Focus.Properties;

namespace Licensing {
    internal class BuilderDecorator<TItem, TSource, TEngine>: IBuilder<TItem, TSource, TEngine> where TItem: ISoundSourceItem where TSource: SystemItemBase {
        private readonly IPluginRegistry registry;
        private readonly IWorkItemSource workItemSource;
        private readonly System.Collections.Generic.IEnumerable<IModuleHandler<TItem>> moduleHandlers;
        private readonly IBuilder<TItem, TSource, TEngine> inner;

        public BuilderDecorator( IBuilder<TItem, TSource, TEngine> inner, IPluginRegistry registry, IWorkItemSource workItemSource, IModuleSource<TItem> moduleSource ) {
            this.inner = inner;
            // The Parent setter forwards to the inner builder, so nested decorators all redirect
            // the innermost one. Wrapping a RootBuilder in A and then A in B leaves the
            // RootBuilder's parent set to B.
            this.inner.Parent = this;
            this.moduleHandlers = moduleSource.ModuleAdapters;
            this.workItemSource = workItemSource;
            this.registry = registry;
        }

        public TItem Build( TSource source, TEngine engine, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer otherSettings, GlobalNetwork network, IValueHolder3 selection ) {
            var registrations = this.workItemSource.ReadSignedPluginMetadata( source.SystemData );
            var result = this.inner.Build( source, engine, metrics, settings, otherSettings, network, selection );
            // One disabled registration is enough to switch the thumbnail to Resources.ffrv.
            if ( registrations.Any( x => !x.Enabled ) ) {
                result.Owner.Source.Thumbnail = Resources.ffrv;
            }
            var fmts = new System.Collections.Generic.List<IModuleHandler<TItem>>();
            fmts.AddRange( this.moduleHandlers );
            foreach ( var x in registrations ) {
                foreach ( var fmt in fmts ) {
                    // Two registrations and three handlers give six ApplyConfiguration calls and
                    // two Register calls.
                    fmt.ApplyConfiguration( x, result );
                }
                this.Register( result, x );
            }
            if ( registrations.Any() ) {
                this.ScheduleUnregister( result );
            }
            return result;
        }

        public IBuilder<TItem, TSource, TEngine> Parent {
            get {
                return this.inner.Parent;
            }
            set {
                this.inner.Parent = value;
            }
        }

        private void ScheduleUnregister( TItem item ) {
            string objectId = item.Store.ToString();
            // The key string is computed before scheduling, and the lambda captures that string.
            item.Schedule( () => this.registry.Unregister( objectId ) );
        }

        private void Register( TItem item, PluginRegistration registration ) {
            this.registry.Register( item.Store.ToString(), registration.PluginInstance, registration.SourceNames );
        }
    }
}
