using System;
using System.Collections.Generic;
using System.Linq;
using LocalDatabaseService;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// The connection to the local database service: it starts the service that the configuration
    /// names, sends it the criteria of each query and hands the items it answers with to the query.
    /// </summary>
    internal class LocalServer : ILocalServer
    {
        private readonly DatabaseService service;

        private readonly string error = string.Empty;

        private readonly string location;

        public LocalServer(LocalServerConfig config)
        {
            location = string.Format("Service program: {0}{1}Data folder: {2}", config.ProgramPath, Environment.NewLine, config.AppDataPath);
            try
            {
                service = DatabaseService.Start(config.ProgramPath, config.AppDataPath);
                service.Changed += OnServiceChanged;
            }
            catch (Exception ex)
            {
                // The service stays unreachable; IsAvailable tells the caller, Error and Location say why.
                error = ex.Message;
            }
        }

        public event Action ContentChanged;

        public string ServiceKey => service == null ? string.Empty : service.DataFolder;

        public string Error => error;

        public string Location => location;

        public bool IsAvailable() => service != null;

        public T Execute<T>(IQueryCallback<T> query)
        {
            if (service == null)
                throw new LocalServerException(error, null);
            return Run(service, query);
        }

        /// <summary>
        /// Hands the items of the service that match the query's criteria to the query.
        /// </summary>
        internal static T Run<T>(DatabaseService service, IQueryCallback<T> query)
        {
            List<IQueryResult> matches;
            try
            {
                matches = service.Select(query.Conditions, query.SearchText, query.SearchProperties)
                    .Select(record => (IQueryResult)new QueryResult(record, () => service.ReadData(record["Id"]))).ToList();
            }
            catch (Exception ex)
            {
                throw new LocalServerException("The database service could not answer the query.", ex);
            }

            return query.Answer(matches);
        }

        /// <summary>
        /// Stores the item or removes it by its hash.
        /// </summary>
        public void Execute(ICommandObject command, IQueryResult item)
        {
            if (service == null)
                throw new LocalServerException(error, null);
            try
            {
                if (command.Removes)
                {
                    service.Remove(item.Id);
                    return;
                }
                var stored = (QueryResult)item;
                service.Store(stored.Record, stored.Pack());
            }
            catch (Exception ex)
            {
                throw new LocalServerException("The database service could not change the library.", ex);
            }
        }

        public void Dispose()
        {
            if (service == null) return;
            service.Changed -= OnServiceChanged;
            service.Dispose();
        }

        private void OnServiceChanged() => s4gwe.UiDispatcher.RunOnUi(() => S4.Core.EventRaiser.Raise(ContentChanged));
    }
}
