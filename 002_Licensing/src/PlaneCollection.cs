using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using Base = Persistence2;

namespace Licensing
{
    /// <summary>
    /// Collection of planes.
    /// </summary>
    internal class PlaneCollection : ILayerModel, Persistence2.IPersistable
    {
        #region Fields

        private readonly List<LineElement> planes;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaneCollection"/> class.
        /// </summary>
        public PlaneCollection()
        {
            planes = new List<LineElement>();

            // The list is new and empty here, so this call removes nothing and raises no event.
            this.Clear();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of planes in this collection.
        /// </summary>
        public int Count
        {
            get { return planes.Count; }
        }

        /// <summary>
        /// List of planes in this collection.
        /// </summary>
        public List<LineElement> Planes
        {
            get { return planes; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Signals that a plane has changed.
        /// </summary>
        private ItemChangedHandler planeChanged;

        /// <summary>
        /// Signals that a property of a plane has changed.
        /// </summary>
        private System.Action<object, ProjectStageChangeArgs> itemPropertyChanged;

        /// <summary>
        /// Signals that planes have been added or removed.
        /// </summary>
        private Action<object, ChangeState> listChanged;

        /// <summary>
        /// Signals that a plane has changed.
        /// </summary>
        public event ItemChangedHandler PlaneChanged
        {
            add
            {
                ItemChangedHandler initial, placed;
                initial = planeChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref planeChanged, placed + value, placed);
                } while ((object)initial != placed);

            }

            remove
            {
                ItemChangedHandler initial, placed;
                initial = planeChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref planeChanged, placed - value, placed);
                } while ((object)initial != placed);
            }
        }

        /// <summary>
        /// Signals that a property of a plane has changed.
        /// </summary>
        public event System.Action<object, ProjectStageChangeArgs> ItemPropertyChanged
        {
            add
            {
                System.Action<object, ProjectStageChangeArgs> initial, placed;
                initial = itemPropertyChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref itemPropertyChanged, placed + value, placed);
                } while ((object)initial != placed);

            }

            remove
            {
                System.Action<object, ProjectStageChangeArgs> initial, placed;
                initial = itemPropertyChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref itemPropertyChanged, placed - value, placed);
                } while ((object)initial != placed);
            }
        }

        /// <summary>
        /// Signals that planes have been added or removed.
        /// </summary>
        public event Action<object, ChangeState> ListChanged
        {
            add
            {
                Action<object, ChangeState> initial, placed;
                initial = listChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref listChanged, placed + value, placed);
                } while ((object)initial != placed);

            }

            remove
            {
                Action<object, ChangeState> initial, placed;
                initial = listChanged;
                do
                {
                    placed = initial;
                    initial = System.Threading.Interlocked.CompareExchange(ref listChanged, placed - value, placed);
                } while ((object)initial != placed);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sorts the planes by label.
        /// </summary>
        public void Sort()
        {
            planes.Sort(LineElement.CompareByLabel);
        }

        /// <summary>
        /// Removes all planes from this collection.
        /// </summary>
        public void Clear()
        {
            // Iterates over a copy because Remove changes the list during the loop. Going through
            // Remove detaches handlers and raises one ListChanged per plane.
            foreach (var item in new List<LineElement>(planes))
            {
                this.Remove(item);
            }
        }

        /// <summary>
        /// Gets a rectangle that encloses all internal coordinates of the planes.
        /// </summary>
        /// <returns>Bounding rectangle of the planes.</returns>
        public RectangleF GetBounds()
        {
            GraphicsPath path = null;

            // The paths of all planes are merged into one path and measured together. The result
            // is the union of the plane outlines as BuildPath draws them.
            foreach (var item in planes)
            {
                if (path == null)
                {
                    path = item.BuildPath();
                }
                else
                {
                    // Passing false keeps each added plane as a separate figure, so it is not
                    // joined to the previous one by a connecting line.
                    using (var added = item.BuildPath())
                        path.AddPath(added, false);
                }
            }

            if (path != null)
            {
                using (path)
                    return path.GetBounds();
            }

            // With no planes, Empty is returned rather than a box at the origin.
            return RectangleF.Empty;
        }

        #endregion

        #region Load/Save functions

        /// <summary>
        /// Loads this object from the provided store.
        /// </summary>
        /// <param name="store">Store to copy values from.</param>
        /// <param name="prefix">Prefix to be used for the keys in the store.</param>
        public void Load(Base.IValueStore store, string prefix)
        {
            // A store without the count key leaves the current planes untouched, so loading an
            // older or partial store does not wipe the collection.
            if (!store.Exists(prefix + ".Count"))
                return;

            int count = store.GetValue(prefix + ".Count", 1);
            // The list is cleared through Clear, which detaches handlers and signals each removal.
            // The Add calls below then notify listeners of the loaded planes.
            this.Clear();
            for (int i = 0; i < count; i++)
            {
                // The key format Prefix.Plane[i] must match Save exactly. Items are read by index
                // 0..count-1, so gaps or reordering in the store would misalign them.
                this.Add(new LineElement(store, prefix + ".Plane[" + i.ToString() + "]"));
            }
        }

        /// <summary>
        /// Saves this object to the provided store.
        /// </summary>
        /// <param name="store">Store to save to.</param>
        /// <param name="prefix">Prefix to be used for the keys in the store.</param>
        public void Save(Base.IValueStore store, string prefix)
        {
            // Unlike receivers, every plane is saved, in its current list order.
            store.SetValue(prefix + ".Count", planes.Count);
            for (int i = 0; i < Count; i++)
            {
                planes[i].WriteState(store, prefix + ".Plane[" + i.ToString() + "]");
            }
        }

        #endregion

        #region Add/Remove functions

        /// <summary>
        /// Remove a plane from the collection.
        /// </summary>
        /// <param name="plane">Plane to be removed.</param>
        public void Remove(LineElement plane)
        {
            // Removing a plane that is not in the collection does nothing and raises no event.
            if (!planes.Remove(plane))
                return;
            plane.Changed -= this.OnPlaneChanged;
            plane.Changed2 -= this.OnPlanePropertyChanged;

            // Notify listeners that the planes changed
            this.OnListChanged(false, plane);
        }

        /// <summary>
        /// Add a new plane to the collection.
        /// </summary>
        /// <param name="plane">Plane to be added.</param>
        public void Add(LineElement plane)
        {
            // A duplicate identifier is reset to Guid.Empty on the incoming plane, and the plane
            // is still added.
            if (FindById(plane.Identifier) != null)
                plane.Identifier = Guid.Empty;

            // Planes keep insertion order. Call Sort to order them by label.
            planes.Add(plane);
            plane.Changed += this.OnPlaneChanged;
            plane.Changed2 += this.OnPlanePropertyChanged;

            // Notify listeners that the planes changed
            this.OnListChanged(true, plane);
        }

        #endregion

        #region Private functions/Event handlers

        /// <summary>
        /// Get a plane by its id.
        /// </summary>
        private LineElement FindById(Guid id)
        {
            return Planes.FirstOrDefault(x => x.Identifier.Equals(id));
        }

        /// <summary>
        /// Event handler passing on property changes of a plane.
        /// </summary>
        private void OnPlanePropertyChanged(object sender, ProjectStageChangeArgs e)
        {
            itemPropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Planes have been added or removed. Notify listeners about it.
        /// </summary>
        private void OnListChanged(bool added, LineElement plane)
        {
            // Unlike ReceiverCollection, the sender here is the collection and the plane is
            // carried inside ChangeState.
            listChanged?.Invoke(this, new ChangeState(added, plane));
        }
        private void OnPlaneChanged(object sender, ProjectChangedEventArgs e)
        {
            // Plane changes are forwarded with the plane as the sender.
            planeChanged?.Invoke(sender, e);
        }
        #endregion
    }
}
