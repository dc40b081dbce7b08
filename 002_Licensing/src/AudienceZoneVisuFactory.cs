/*
 * Builds one audience zone visual per group node. The constructor receives a shared selection
 * holder and six helper objects once and stores them. CreateVisu then passes all of them, together
 * with the given zone, into a new AudienceZoneVisuals. The factory keeps no per-zone state, so the
 * visuals it produces differ only by their zone and share the same selection and helpers.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;

	class AudienceZoneVisuFactory : IResolver2<IGroupNode2>
	{
		private readonly IValueHolder3 selection;

		private readonly IAltItemSelector brokenCrossingRulesFactory;

		private readonly IFirstItemSelector selectedProfileFactory;

		private readonly IPrimaryItemSelector unselectedProfileFactory;

		private readonly IItemSearch unselectedAreaFactory;

		private readonly IItemPairFinder selectedAreaFactory;

		private readonly IItemFinder2 itemFinder;

		public AudienceZoneVisuFactory(
			IValueHolder3 selection,
			IFirstItemSelector selectedProfileFactory,
			IPrimaryItemSelector unselectedProfileFactory,
			IAltItemSelector brokenCrossingRulesFactory,
			IItemSearch unselectedAreaFactory,
			IItemPairFinder selectedAreaFactory,
			IItemFinder2 itemFinder)
		{
			// Each guard throws with its message when its argument is null, so a failing argument
			// stops construction before any field is assigned.
			Validation.ArgumentGuard.ThrowIfNullNamed((object)selection, "cannot create with null selected obejct.");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)selectedProfileFactory, "cannot create with null audience zone profile of selected zone visu factory.");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)unselectedProfileFactory, "cannot create with null audience zone profile of unselected zone visu factory.");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)brokenCrossingRulesFactory, "cannot create with null broken cossing rules visu factory.");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)unselectedAreaFactory, "cannot create with null AudienceAreaInUnselectedZoneVisuFactory.");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)selectedAreaFactory, "cannot create with null IAudienceAreaInSelectedZoneVisuFactory.");
			// The stored references are handed on unchanged to every visual built later, so all
			// zone visuals observe the same selection holder.
			this.selection = selection;
			this.selectedProfileFactory = selectedProfileFactory;
			this.unselectedProfileFactory = unselectedProfileFactory;
			this.brokenCrossingRulesFactory = brokenCrossingRulesFactory;
			this.unselectedAreaFactory = unselectedAreaFactory;
			this.selectedAreaFactory = selectedAreaFactory;
			this.itemFinder = itemFinder;
		}

		/// <summary>
		/// Throws for a null zone. Otherwise it returns a new visual on every call with no caching,
		/// so asking twice for the same zone yields two independent instances.
		/// </summary>
		public IBackground CreateVisu(IGroupNode2 zone)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed((object)zone, "cannot create for null reference.");
			return new AudienceZoneVisuals(
				zone,
				this.selection,
				this.selectedProfileFactory,
				this.unselectedProfileFactory,
				this.brokenCrossingRulesFactory,
				this.unselectedAreaFactory,
				this.selectedAreaFactory,
				this.itemFinder);
		}
	}
}
