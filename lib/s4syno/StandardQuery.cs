using System;
using System.Collections.Generic;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// A query whose criteria are collected step by step and whose answer is computed from the
    /// matching items.
    /// </summary>
    internal class StandardQuery<T> : IFilterOutput<T>
    {
        private readonly List<KeyValuePair<string, string>> conditions = new List<KeyValuePair<string, string>>();

        private readonly Func<StandardQuery<T>, IList<IQueryResult>, T> answer;

        private readonly string serverKey;

        public StandardQuery(string serverKey, IEnumerable<string> searchProperties, Func<StandardQuery<T>, IList<IQueryResult>, T> answer)
        {
            this.serverKey = serverKey;
            SearchProperties = searchProperties;
            SearchText = string.Empty;
            this.answer = answer;
        }

        public IEnumerable<KeyValuePair<string, string>> Conditions => conditions;

        public string SearchText { get; private set; }

        public IEnumerable<string> SearchProperties { get; private set; }

        public int PageSize { get; set; }

        public int Page { get; set; }

        public void AddCondition(string property, string value) => conditions.Add(new KeyValuePair<string, string>(property, value));

        public void SetSearchText(string text) => SearchText = text ?? string.Empty;

        public void SetSearchProperties(IEnumerable<string> properties) => SearchProperties = properties;

        public T Answer(IList<IQueryResult> matches) => answer(this, matches);

        public T Run()
        {
            var service = LocalDatabaseService.DatabaseService.Find(serverKey);
            if (service == null)
                throw new LocalServerException("The database service " + serverKey + " is not running.", null);
            return LocalServer.Run(service, this);
        }
    }
}
