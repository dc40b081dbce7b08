/*
 * Presents a list of terms in a sub view and feeds the user's chosen terms into a property search
 * filter. The terms come from a creators query run against the local server, narrowed by one
 * condition per flag in the flag filter. They are reloaded whenever the flags change. A query
 * failure marks the shared server state as faulted, and after that no further queries run here.
 */
using s4sy;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
    public class FlagFilterPresenter : IFlagFilterPresenter
    {
        private readonly IFlagFilter flagFilter;
        private readonly ILocalServerState localServerState;
        private readonly IItemPropertySearch itemPropertyAnySearchFilter;
        private readonly IStandardQueryFactory queryObjectFactory;
        private readonly ILocalServer localServer;
        private readonly ISubView synchronizeView;

        public FlagFilterPresenter(ISubView view,
                    IStandardQueryFactory queryObjectFactory,
                    ILocalServer localServer,
                    IFlagFilter flagFilter,
                    ILocalServerState localServerState,
                    IItemPropertySearch itemPropertyAnySearchFilter)
        {
            ArgumentGuard.ThrowIfNullNamed(view, nameof(view));
            ArgumentGuard.ThrowIfNullNamed(queryObjectFactory, nameof(queryObjectFactory));
            ArgumentGuard.ThrowIfNullNamed(localServer, nameof(localServer));
            ArgumentGuard.ThrowIfNullNamed(flagFilter, nameof(flagFilter));
            ArgumentGuard.ThrowIfNullNamed(localServerState, nameof(localServerState));
            ArgumentGuard.ThrowIfNullNamed(itemPropertyAnySearchFilter, nameof(itemPropertyAnySearchFilter));

            this.queryObjectFactory = queryObjectFactory;
            this.localServer = localServer;
            this.flagFilter = flagFilter;
            this.itemPropertyAnySearchFilter = itemPropertyAnySearchFilter;
            this.localServerState = localServerState;
            this.synchronizeView = view;

            // The two handlers are overloads of one name: the view's event passes the chosen terms
            // to the search filter, and the filter's event passes nothing and triggers a reload.
            // The direct call fills the view at once.
            synchronizeView.TermsChosen += async_execute;
            this.flagFilter.FlagsChanged += async_execute;
            async_execute();
        }

        public object View => synchronizeView;

        private void async_execute() => synchronizeView.SetTerms(get_flags());
        private void async_execute(IEnumerable<string> flags) => itemPropertyAnySearchFilter.SearchTerms = flags;

        private IEnumerable<string> get_flags()
        {
            IQueryObject query = queryObjectFactory.CreateForCreators();

            // The factory's result is cast to both the filter-output and the callback interfaces;
            // a query object lacking either throws InvalidCastException.
            add_flags_to_query((IFilterOutput<IEnumerable<string>>)query);
            IEnumerable<string> items = new string[] { };

            // If the query is skipped or fails, items keeps the empty array, so the view is given
            // no terms.
            execute(() => items = localServer.Execute<IEnumerable<string>>((IQueryCallback<IEnumerable<string>>)query));

            return items.ToArray();
        }

        private void add_flags_to_query<T>(IFilterOutput<T> query)
        {
            // Each flag becomes one condition keyed under Flags; for example, a flag with Key
            // "Red" adds "Flags.Red" with that flag's Value.
            foreach (var flag in flagFilter.Flags)
                query.AddCondition(string.Format("Flags.{0}", flag.Key), flag.Value);
        }

        private void execute(System.Action action)
        {
            // Once faulted, every later query here is skipped until something else clears
            // IsFaulted; any exception from the action sets the flag rather than propagating.
            if (localServerState.IsFaulted)
                return;

            try
            {
                action();
            } catch (Exception)
            {
                localServerState.IsFaulted = true;
            }
        }
    }
}
