/*
 * Exposes a linear subarray's document model and its array configuration through the details-view
 * interface. Most properties read straight through to the model, while the layout and per-element
 * lists come from the configuration's current selection. Both arguments are null-checked, and the
 * configuration is then fetched once from the factory in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing   {

internal class SubArrayView : IDetailsView   {

private readonly IDocumentModel subArray;  //the linear subarray definition from subarrays section
private readonly ISelectionTracker configuration;  //the interpretation of the subarray/array structure

public SubArrayView(IDocumentModel linearSubArray, IConfigProvider configurationsFactory)   {
Validation.ArgumentGuard.ThrowIfNullNamed(configurationsFactory, "subArrayInputConfigurationsFactory") ;
Validation.ArgumentGuard.ThrowIfNullNamed(linearSubArray, "linearSubArray") ;
subArray = linearSubArray ;
configuration = configurationsFactory.GetConfig(subArray) ;  } //Sub New


public string Id {
get   {
return subArray.Title ;  }  }


public string Label {
get   {
return subArray.OwnerId ;  }  }


public EventRunner.Point3D Origin {
get   {
return subArray.Value2 ;  }  }


public double Spacing {
get   {
return subArray.Weight ;  }  }


public System.Collections.Generic.List<EventRunner.Point3D> Elements {
get   {
return subArray.Positions ;  }  }


public double Offset {
get   {
return subArray.Angle ;  }  }


public string Name {
get   {
return subArray.Name ;  }  }


public string Kind {
get   {
return subArray.DisplayName ;  }  }


public string Layout {
get   {
return configuration.Selected.Path ;  }  }


public System.Collections.Generic.IEnumerable<string> ElementNames {
get   {
// Names are copied into an array when read, while ElementLabels and ElementCounts are projected
// lazily each time they are enumerated.
return configuration.Selected.Nodes.Select(group => group.Name).ToArray() ;  }  }


public System.Collections.Generic.IEnumerable<string> ElementLabels {
get   {
// Nodes without a parent give an empty label.
return configuration.Selected.Nodes.Select(group => (group.Parent == null)?("") : (group.Parent.Label));  }  }  //array channel names

public System.Collections.Generic.IEnumerable<int> ElementCounts {
get   {
return configuration.Selected.Nodes.Select(group => group.Children.Count());  }  }


public ISelectionTracker Configuration {
get   {
return configuration ;  }  }

} //class

} //ns
