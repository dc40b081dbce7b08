/*
 * Holds the bin-by-bin reciprocal of each route from another route source, keeping the routes in
 * their original order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Signals;
using Geometry;

namespace Licensing
{
    internal class InverseFilterSet : IRouteSource
    {
        private IList<TransferFunction> routes;

        public InverseFilterSet(IRouteSource inputFilters)
        {
            ArgumentGuard.ThrowIfNullNamed(inputFilters, nameof(inputFilters));

            this.Routes = inputFilters.Routes.Select(route => Invert(route)).ToList();
        }

        public IList<TransferFunction> Routes
        {
            get
            {
                return this.routes;
            }

            private set
            {
                this.routes = value;
            }
        }

        private static TransferFunction Invert(TransferFunction filter)
        {
            // The result shares the source's Context and is filled for each of the source's Length
            // bins.
            TransferFunction inverted = new TransferFunction(filter.Context);

            for (int i = 0; i < filter.Length; i++)
            {
                inverted[i] = Invert(filter[i]);
            }

            return inverted;
        }

        private static Complex Invert(Complex value)
        {
            // This is the complex reciprocal: 2 becomes 0.5 and i becomes -i. Multiplying a route
            // by its inverse therefore gives 1 in every bin where the route is non-zero.
            return Complex.One / value;
        }
    }
}
