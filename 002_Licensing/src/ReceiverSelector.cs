/*
 * Mirrors a layer's receivers as view models kept in label order, and keeps the selection in
 * settings.ActiveIndex as a receiver's ElementCount rather than as a list position.
 * UpdateReceivers runs on construction and on each ListChanged from the layer. It reuses the view
 * models of receivers it already has, drops receivers that have gone, re-sorts, repairs a stale
 * selection and raises the removed and added events. DetachFromSource unsubscribes from the layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Licensing
{
   internal class ReceiverSelector : s4siso.IReceiverSelector
   {
      private readonly IPageLayer layer;
      private readonly OptimizerSettings settings;
      private readonly Dictionary<NumberedPoint, ArrayPropertiesViewModel> receiverMap = new Dictionary<NumberedPoint, ArrayPropertiesViewModel>();
      private readonly List<ArrayPropertiesViewModel> sortedReceivers = new List<ArrayPropertiesViewModel>();

      public ReceiverSelector(IPageLayer layer, OptimizerSettings settings)
      {
         this.settings = settings;
         this.layer = layer;
         this.layer.ListChanged += OnListChanged;
         UpdateReceivers();
      }

      public event Action<IList<s4siso.ISelectableReceiver>> ReceiversAdded;

      public event Action Changed;

      public event Action<IList<s4siso.ISelectableReceiver>> ReceiversRemoved;

      public event Action SelectionChanged;

      public IList<s4siso.ISelectableReceiver> Receivers
      {
         get
         {
            return sortedReceivers.Cast<s4siso.ISelectableReceiver>().ToList();
         }
      }

      public int SelectedIndex
      {
         get
         {
            if (settings.ActiveIndex < 0)
               return -1;

            // Turns the stored ElementCount back into a position in the sorted list, and gives -1
            // when no receiver carries it.
            return sortedReceivers.FindIndex(receiver => receiver.ElementCount == settings.ActiveIndex);
         }
         set
         {
            // An index above the last position throws with a message giving the receiver count.
            if (value > sortedReceivers.Count - 1)
               throw new Exception("Only " + receiverMap.Count + " receivers present. Tried to set index: " + value);

            int receiverIndex = sortedReceivers[value].ElementCount;
            if (settings.ActiveIndex != receiverIndex)
            {
               // SelectionChanged is raised only when the stored ElementCount actually changes.
               settings.ActiveIndex = receiverIndex;
               OnSelectionChanged();
            }
         }
      }

      public void DetachFromSource()
      {
         layer.ListChanged -= OnListChanged;
      }

      private void OnListChanged(object sender, ChangeStatus status)
      {
         UpdateReceivers();
      }

      private void UpdateReceivers()
      {
         // Added is worked out before the map is changed, and receivers already in the map keep
         // their existing view model instances.
         IList<KeyValuePair<NumberedPoint, ArrayPropertiesViewModel>> added = layer.Receivers
            .Where(receiver => !receiverMap.ContainsKey(receiver))
            .Select(receiver => new KeyValuePair<NumberedPoint, ArrayPropertiesViewModel>(receiver, new ArrayPropertiesViewModel(receiver)))
            .ToList();
         IList<KeyValuePair<NumberedPoint, ArrayPropertiesViewModel>> removed = receiverMap
            .Where(pair => !layer.Receivers.Contains(pair.Key))
            .ToList();

         foreach (KeyValuePair<NumberedPoint, ArrayPropertiesViewModel> pair in removed)
         {
            receiverMap.Remove(pair.Key);
         }

         foreach (KeyValuePair<NumberedPoint, ArrayPropertiesViewModel> pair in added)
         {
            receiverMap[pair.Key] = pair.Value;
         }

         sortedReceivers.Clear();
         sortedReceivers.AddRange(receiverMap.Values);
         // Sorts by Label with string CompareTo, so SelectedIndex positions follow this label
         // order.
         sortedReceivers.Sort((first, second) => first.Label.CompareTo(second.Label));

         // A selection that matches no receiver moves to the first receiver in label order, or to
         // -1 when there are none. For example, with "A" (ElementCount 7) and "B" (ElementCount 3)
         // and ActiveIndex 5, ActiveIndex becomes 7. SelectionChanged is not raised for this.
         if (sortedReceivers.Count(receiver => receiver.ElementCount == settings.ActiveIndex) == 0)
         {
            if (sortedReceivers.Count == 0)
               settings.ActiveIndex = -1;
            else
               settings.ActiveIndex = sortedReceivers[0].ElementCount;
         }

         // Removals are reported before additions; empty lists are not reported.
         OnReceiversRemoved(removed.Select(pair => (s4siso.ISelectableReceiver)pair.Value).ToList());
         OnReceiversAdded(added.Select(pair => (s4siso.ISelectableReceiver)pair.Value).ToList());
      }

      private void OnReceiversAdded(IList<s4siso.ISelectableReceiver> receivers)
      {
         if (receivers.Count == 0)
            return;

         // Copying the delegate to a local keeps an unsubscribe between the null check and the
         // call from making the call on null.
         Action<IList<s4siso.ISelectableReceiver>> handler = ReceiversAdded;
         if (handler != null)
            handler(receivers);
      }

      private void OnReceiversRemoved(IList<s4siso.ISelectableReceiver> receivers)
      {
         if (receivers.Count == 0)
            return;

         Action<IList<s4siso.ISelectableReceiver>> handler = ReceiversRemoved;
         if (handler != null)
            handler(receivers);
      }

      private void OnSelectionChanged()
      {
         Action handler = SelectionChanged;
         if (handler != null)
            handler();
      }
   }
}
