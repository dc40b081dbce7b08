/*
 * Orders flag updates so that each one comes after the updates it depends on, and enumerates them
 * in that order. The constructor does all the work. Updates with no dependencies beyond the
 * ignored names go first. The rest are then added in passes, each update joining once every
 * dependency names an update already added. The constructor throws ArgumentException if no
 * independent update exists or if a pass adds nothing.
 */
namespace Licensing
{
    using global::Geometry;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    [Export]
	internal class OrderedFlagUpdates : RuleSet, IEnumerable<IAttributeSource>, IEnumerable
	{
		/// <summary>
		/// Dependencies on these names are dropped before any check, so they never hold an update
		/// back.
		/// </summary>
		private static readonly string[] IgnoredDependencies=new string[]
		{
			"filename",
			"soundSourceType"
		};

		private readonly List<IAttributeSource> updates=new List<IAttributeSource>();

		public OrderedFlagUpdates(IEnumerable<IAttributeSource> input){
			ArgumentGuard.ThrowIfNullNamed(input, "input");
			IAttributeSource[] inputUpdates=input.ToArray<IAttributeSource>();
			bool isEmpty=!inputUpdates.Any<IAttributeSource>();
			// Empty input gives an empty ordering and throws no exception.
			if(!isEmpty){
				this.AddIndependentUpdates(inputUpdates);
				this.AddDependentUpdates(inputUpdates);
			}
		}

		public IEnumerator<IAttributeSource> GetEnumerator(){
			return this.updates.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator(){
			return this.GetEnumerator();
		}

		private void AddIndependentUpdates(IEnumerable<IAttributeSource> input){
			IAttributeSource[] independent=input.Where(update => !update.Dependencies.Except(OrderedFlagUpdates.IgnoredDependencies).Any<string>()).ToArray<IAttributeSource>();
			bool isEmpty=!independent.Any<IAttributeSource>();
			if(isEmpty){
				throw new ArgumentException("Dependencies missing or circular dependency in update operations.");
			}
			this.updates.AddRange(independent);
		}

		private void AddDependentUpdates(IEnumerable<IAttributeSource> input){
			List<IAttributeSource> remaining=input.Except(this.updates).ToList<IAttributeSource>();
			bool stalled=false;
			while(remaining.Any<IAttributeSource>() && !stalled){
				int count=remaining.Count;
				// The filter runs lazily over a snapshot, so items can be removed from remaining
				// inside the loop. An update added early in a pass can already satisfy a later one
				// in the same pass.
				foreach(IAttributeSource item in from update in remaining.ToArray<IAttributeSource>()where this.HasResolvedDependencies(update)select update){
					this.updates.Add(item);
					remaining.Remove(item);
				}
				// A pass that adds nothing means the rest depend on missing or circular names, for
				// example A needing B while B needs A.
				stalled=(count==remaining.Count);
			}
			bool completed=!stalled;
			if(!completed){
				throw new ArgumentException(remaining.Select(update => update.Name).Aggregate("The following flag update operations are missing dependencies:\r\n", (text, name) => text+"\r\n"+name));
			}
		}

		private bool HasResolvedDependencies(IAttributeSource update){
			return !update.Dependencies.Except(OrderedFlagUpdates.IgnoredDependencies).Except(this.updates.Select(added => added.Name)).Any();
		}
	}
}
