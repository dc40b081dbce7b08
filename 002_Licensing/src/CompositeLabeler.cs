/*
 * Picks, for any object, the labeler that builds its IKeyedBinding, out of a fixed set of labelers
 * that are each keyed by the type they label. The constructor indexes the labelers by that type.
 * Label then asks FindLabeler, which walks the object's interfaces and class chain: it looks first
 * for an exact type match, then for an assignable one, and otherwise falls back to an
 * ObjectLabeler. Each resolved runtime type is written into the same dictionary, so later objects
 * of that type skip the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Licensing {

internal class CompositeLabeler : IBinderFactory {

    private readonly IBindingProvider[]              labelers;
    private readonly IDictionary<Type, IBindingProvider>  labelerCache;
    private readonly IBindingProvider                defaultLabeler;


    // <param name="labelers"> An enumeration of labelers. </param>
    //
    // <exception cref="System.ArgumentException"> If any two labelers produce labels for the same type, or if any of the given labelers are null. </exception>
    public CompositeLabeler(System.Collections.Generic.IEnumerable<IBindingProvider> labelers) {
        if (labelers == null) {
            throw new System.ArgumentNullException("labelers");
        }

        // The input is copied into an array, so the sequence is enumerated once and later changes
        // to it have no effect here.
        this.labelers  = labelers.ToArray();
        labelerCache = new Dictionary<Type, IBindingProvider>();
        defaultLabeler  = new ObjectLabeler();

        // Nulls are rejected before the indexing loop, which reads LabeledType from each labeler.
        if (((System.Collections.Generic.IEnumerable<IBindingProvider>)(this.labelers)).Any(p => p == null)) {
            throw new System.ArgumentException("One of the given labelers was null.", "labelers");
        }

        foreach (IBindingProvider labeler in this.labelers) {
            // Two labelers for one type would make the choice ambiguous, so the second one is
            // rejected. The message names both labeler classes and the shared type.
            if (labelerCache.ContainsKey(labeler.LabeledType)) {
                throw new System.ArgumentException(string.Format("Labelers {0} and {1} label the same type: {2}.", labeler.GetType().FullName, labelerCache[labeler.LabeledType].GetType().FullName, labeler.LabeledType.FullName));
            }

            labelerCache.Add(labeler.LabeledType, labeler);
        }
    }


    public IKeyedBinding Label(object instance) {
        return FindLabeler(instance.GetType())
            .Label(instance);
    }


    private IBindingProvider FindLabeler(Type instanceType) {
        // Order matters here: all interfaces of the type come first, then the type itself and each
        // base class up to object. For a class C whose only interface is IPanelModel, the list is
        // [IPanelModel, C, object].
        var types = GetTypeHierarchy(instanceType).ToArray();

        // This lookup finds both registered types and runtime types that were resolved earlier.
        if (labelerCache.ContainsKey(instanceType)) {
            return labelerCache[instanceType];
        }

        // First pass: the outer loop runs over the hierarchy in order and the inner loop over all
        // labelers, so the earliest hierarchy type that some labeler names exactly wins. In the
        // example, the IPanelModel labeler is chosen and cached under C.
        foreach (var f in
            from l in from type in types
                from labeler in ExactMatchCandidates(type)

                select new { Type = type, Labeler = labeler }

                                        
            where l.Labeler.LabeledType == l.Type


            select l.Labeler) {

            labelerCache.Add(instanceType, f);
            return labelerCache[instanceType];
        }


        // Second pass, reached only when there is no exact match: it takes the first labeler whose
        // type is assignable from some hierarchy type, again in hierarchy order.
        foreach (var f in
            from l in from type in types
                      from labeler in AssignableMatchCandidates(type)

                      select new { Type = type, Labeler = labeler }


                                        
            where ((l.Labeler.LabeledType).IsAssignableFrom(l.Type))


            select l.Labeler) {

            labelerCache.Add(instanceType, f);
            return labelerCache[instanceType];
        }

        // No registered labeler applies, so the shared ObjectLabeler is cached for this runtime
        // type.
        labelerCache.Add(instanceType, defaultLabeler);
        return labelerCache[instanceType];
    }



    private static IEnumerable<Type> GetTypeHierarchy(Type startType) {
        foreach (var t in startType.GetInterfaces()) {
            yield return t;
        }

        var concreteType = startType;

        while (concreteType != null) {
            yield return concreteType;

            concreteType = concreteType.BaseType;
        }
    }


    /// <summary>
    /// Both candidate methods ignore their argument and return every labeler. The where clauses in
    /// FindLabeler do the filtering.
    /// </summary>
    private IEnumerable<IBindingProvider> ExactMatchCandidates(Type type) {
        return labelers;
    }

    private IEnumerable<IBindingProvider> AssignableMatchCandidates(Type type) {
        return labelers;
    }



}


}
