/*
 * Turns each block's currently selected option into one route, keeping the blocks' order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Signals;
using Geometry;

namespace Licensing
{
    internal class TransferFunctionChannels : IRouteSource
    {
        private IList<TransferFunction> routes;

        public TransferFunctionChannels(IBlockList channels)
        {
            ArgumentGuard.ThrowIfNullNamed(channels, nameof(channels));

            // Every option of every block, not just the selected ones, must hold exactly one
            // transfer function; otherwise construction throws ArgumentException.
            if (channels.Blocks.SelectMany(block => block.Options).Any(option => option.Values.Count != 1))
            {
                throw new ArgumentException("each available filter of each channel must have excatly one TransferFunction!");
            }

            // Each block's Index must point at an existing option, whose single value becomes that
            // block's route.
            this.Routes = channels.Blocks.Select(block => block.Options[block.Index].Values.Single()).ToList();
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
    }
}
