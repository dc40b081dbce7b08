/*
 * Walks stored items that the "FocusCompatibilityV3_1_13" query returns, one at a time, and
 * migrates each one. Migration runs the rule set against the item, records the outcome in that
 * same flag, and writes the item back to the local server. RunAll queries again after each
 * migration, so the update written by Migrate decides which item, if any, comes next.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using s4sy;

namespace Licensing
{
    [Export]
    internal class CompatibilityRunner : IStoppable
    {
        private readonly ILocalServer localServer;
        private readonly IStandardQueryFactory queryFactory;
        private readonly ICommandObjectFactory commandFactory;
        private readonly RuleSet rules;

        public CompatibilityRunner(ILocalServer localServer,
            IStandardQueryFactory queryFactory, ICommandObjectFactory commandFactory,
            RuleSet rules)
        {
            this.localServer = localServer;
            this.queryFactory = queryFactory;
            this.commandFactory = commandFactory;
            this.rules = rules;
        }

        public void RunAll()
        {
            // The query is repeated after every migration rather than run once. The loop ends only
            // when a query yields no item.
            for (EventRunner.Optional<IQueryResult> keko = NextPending(); keko.HasValue; keko = NextPending())
            {
                Migrate(keko.Value);
            }
        }

        private EventRunner.Optional<IQueryResult> NextPending()
        {
            var hasSystemsToMigrate = localServer.Execute<IEnumerable<IQueryResult>>(
                queryFactory.In("FocusCompatibilityV3_1_13", new[] { "" }));
            // FirstOrDefault gives null on an empty result, and that null becomes an Optional
            // without a value.
            return new EventRunner.Optional<IQueryResult>(hasSystemsToMigrate.FirstOrDefault());
        }

        private void Migrate(IQueryResult prmSys)
        {
            // The flag is set to success before any rule runs. Only a failing rule turns it to
            // "false".
            prmSys.Flags["FocusCompatibilityV3_1_13"] = "true";
            foreach (IAttributeSource fil in rules)
            {
                // A rule is skipped when the item already has a flag under that rule's name. The
                // first rule whose Apply returns false stops the rest, and their flags stay unset.
                if (!prmSys.Flags.ContainsKey(fil.Name) && !fil.Apply(prmSys))
                {
                    prmSys.Flags["FocusCompatibilityV3_1_13"] = "false";
                    break;
                }
            }

            // The update is written whether the rules passed or failed.
            localServer.Execute(commandFactory.CreateUpdate(), prmSys);
        }
    }
}
