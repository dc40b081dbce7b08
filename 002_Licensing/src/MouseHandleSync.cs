/*
 * Keeps a list of paired GUI items in step with the mouse handles reported by mouseHandles, one
 * pair per handle index. For each new handle it builds an IPoint from the handle's start point and
 * angle. It wraps that point in a SourceScene, connects the two through connector, and stores the
 * pair and the point in the parallel lists items and points. Changes flow both ways:
 * MouseHandlesChanged either refreshes one pair or resynchronizes them all, and each AngleBinding
 * writes its element's angle back to its handle when the element's state toggles. Subscribers
 * learn of added and removed pairs through ItemsAdded and ItemsRemoved.
 */
using S4.Core;
using BRASATRA.SoundSources.DllInterfaceTypes;
using System;
using System.Collections.Generic;

namespace Licensing
{
    class MouseHandleSync :

        ISourceList
    {
        private readonly IMouseHandles mouseHandles;
        private readonly IConnector connector;
        private readonly IPointFactory pointFactory;

        private Action<IEnumerable<PairedItem>> itemsAdded;
        private Action<IEnumerable<PairedItem>> itemsRemoved;

        /// <summary>
        /// items and points are parallel lists: position i in each belongs to mouse handle i, so
        /// every add or remove must touch both lists over the same range.
        /// </summary>
        private readonly List<PairedItem> items = new List<PairedItem>();
        private readonly List<IPoint> points = new List<IPoint>();

        public MouseHandleSync(
            IMouseHandles mouseHandles,
            IConnector connector,
            IPointFactory pointFactory)
        {
            this.mouseHandles = mouseHandles;
            this.connector = connector;
            this.pointFactory = pointFactory;

            // This runs before any handler could subscribe, so the pairs built here are not
            // announced through ItemsAdded and callers read them from Items. Subscribing
            // afterwards means OnMouseHandlesChanged is only reached once the lists hold the
            // existing handles.
            Synchronize();

            this.mouseHandles.MouseHandlesChanged +=
                new MouseHandlesChangedEvent(OnMouseHandlesChanged);
        }

        #region ISelectedElementSource

        public event Action<IEnumerable<PairedItem>> ItemsAdded
        {
            add
            {
                Action<IEnumerable<PairedItem>> previous;
                Action<IEnumerable<PairedItem>>
                    current = this.itemsAdded;
                // Lock-free subscribe: the new handler is combined with the delegate that was
                // read, and the result is swapped in only if the field still holds that delegate.
                // If another thread changed the field meanwhile, CompareExchange returns the newer
                // value and the loop retries with it.
                do
                {
                    previous = current;
                    Action<IEnumerable<PairedItem>> action = (Action<IEnumerable<PairedItem>>)
                        Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.
                        CompareExchange<Action<IEnumerable<PairedItem>>>(
                        ref itemsAdded, action, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action<IEnumerable<PairedItem>> previous;
                Action<IEnumerable<PairedItem>>
                    current = this.itemsAdded;
                // Same retry loop as add; removing a handler that was never added leaves the
                // delegate unchanged.
                do
                {
                    previous = current;
                    Action<IEnumerable<PairedItem>> action = (Action<IEnumerable<PairedItem>>)
                        Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.
                        CompareExchange<Action<IEnumerable<PairedItem>>>(
                        ref itemsAdded, action, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap accessors as ItemsAdded, applied to the itemsRemoved
        /// field.
        /// </summary>
        public event Action<IEnumerable<PairedItem>> ItemsRemoved
        {
            add
            {
                Action<IEnumerable<PairedItem>> previous;
                Action<IEnumerable<PairedItem>>
                    current = this.itemsRemoved;
                do
                {
                    previous = current;
                    Action<IEnumerable<PairedItem>> action = (Action<IEnumerable<PairedItem>>)
                        Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.
                        CompareExchange<Action<IEnumerable<PairedItem>>>(
                        ref itemsRemoved, action, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action<IEnumerable<PairedItem>> previous;
                Action<IEnumerable<PairedItem>>
                    current = this.itemsRemoved;
                do
                {
                    previous = current;
                    Action<IEnumerable<PairedItem>> action = (Action<IEnumerable<PairedItem>>)
                        Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.
                        CompareExchange<Action<IEnumerable<PairedItem>>>(
                        ref itemsRemoved, action, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later changes, and a
        /// Synchronize during enumeration invalidates their enumerator.
        /// </summary>
        public IEnumerable<PairedItem> Items { get { return items; } }

        #endregion

        #region Mouse Handle との同期

        /// <summary>
        /// Order matters. UpdateExisting touches only indices that both sides have, and AddNew then
        /// extends items to the handle count, so RemoveDeleted sees handleCount &lt;= items.Count;
        /// with more handles than items, its range count would be negative and GetRange would
        /// throw. Example: 3 items and 5 handles update 0..2, add 3 and 4, and remove a range of
        /// length 0.
        /// </summary>
        private void Synchronize()
        {
            UpdateExisting();
            AddNew();
            RemoveDeleted();
        }

        // 既存のハンドルを更新
        private void UpdateExisting()
        {
            // The Math.Min bound keeps UpdateHandle inside both lists when handles were added or
            // removed since the last sync.
            for (int a = 0; a <
                Math.Min(items.Count, mouseHandles.GetMouseHandleCount()); a++)
            {
                UpdateHandle(a);
            }
        }

        private void AddNew()
        {
            // 新しく Mouse Handle が追加されていたら
            var pairs = new List<PairedItem>();
            // Starting at items.Count builds pairs only for indices beyond those already paired.
            // With equal counts the loop does nothing, and OnItemsAdded still fires with an empty
            // list.
            for (int i = items.Count; i < mouseHandles.GetMouseHandleCount(); i++)
            {
                // 新しく増えた Mouse Handle に対してひも GUI を追加する

                MouseHandlePropertiesLine muhandle =
                    mouseHandles.GetMouseHandleProperties(i) as
                    MouseHandlePropertiesLine;
                // Degrees become radians here, for example 90 / 180 * π = π/2.
                IPoint stringLine = pointFactory.Create(
                    new Point2D(muhandle.StartX, muhandle.StartY),
                    muhandle.AngleDegrees / 180d * Math.PI);

                SourceScene stringGui = new SourceScene(stringLine);
                IToggleable element = connector.Connect(stringLine, stringGui);

                // The binding is not stored; the only reference made to it is the handler it adds
                // to element.StateToggled. It captures index i, so it stays tied to that handle
                // position.
                new AngleBinding(element, mouseHandles, i);

                PairedItem pair =
                    new PairedItem(stringGui, element);
                items.Add(pair);
                points.Add(stringLine);

                pairs.Add(pair);
            }

            OnItemsAdded(pairs);
        }

        // 削除されていたら消す
        private void RemoveDeleted()
        {
            int handleCount = mouseHandles.GetMouseHandleCount();
            int stringElementCount = items.Count;

            // With 5 items and 3 handles this takes items 3 and 4 (start 3, count 2) before the
            // same range is cut from both lists.
            List<PairedItem> removeElements =
                items.GetRange(handleCount, stringElementCount - handleCount);

            items.RemoveRange(handleCount, stringElementCount - handleCount);
            points.RemoveRange(handleCount, stringElementCount - handleCount);

            // Fires even when the removed range is empty.
            OnItemsRemoved(removeElements);
        }

        #endregion

        #region イベント実行

        private void OnItemsAdded(IEnumerable<PairedItem> added)
        {
            // Copying the field into a local means a handler removed between the null check and
            // the call cannot turn the invoke into a null call.
            Action<IEnumerable<PairedItem>> hasMouseHandlesChanged = itemsAdded;
            if (hasMouseHandlesChanged != null)
            {
                hasMouseHandlesChanged.Invoke(added);
            }
        }

        private void OnItemsRemoved(IEnumerable<PairedItem> removed)
        {
            Action<IEnumerable<PairedItem>> hasMouseHandlesChanged = itemsRemoved;
            if (hasMouseHandlesChanged != null)
            {
                hasMouseHandlesChanged.Invoke(removed);
            }
        }

        #endregion

        #region イベント呼び出し

        private void OnMouseHandlesChanged(object sender, MouseHandlesChangedEventArgs e)
        {
            // A non-negative index refreshes only that pair and must be below items.Count. Any
            // negative index is treated as a wholesale change and triggers a full
            // resynchronization.
            if (e.HandleIndex >= 0)
            {
                UpdateHandle(e.HandleIndex);
            }
            else
            {
                Synchronize();
            }
        }

        #endregion

        #region private

        /// <summary>
        /// The index must be below items.Count, otherwise the list indexer throws. Both the angle
        /// and the start point are copied before Update, so the element sees consistent values.
        /// </summary>
        private void UpdateHandle(int index)
        {
            MouseHandlePropertiesLine muhandle =
                mouseHandles.GetMouseHandleProperties(index) as
                MouseHandlePropertiesLine;
            // X carries the angle in radians and Unit the start point, the same layout
            // pointFactory.Create was given; SourceScene reads both back in its Update.
            points[index].X = muhandle.AngleDegrees / 180d * Math.PI;
            points[index].Unit =
                new Point2D(muhandle.StartX, muhandle.StartY);

            items[index].Source.Update();
        }

        #endregion

        #region 要素の更新を待ち受け、角度を Mouse Handle へ反映する

        /// <summary>
        /// Carries angle changes from one connected element back to the mouse handle at a fixed
        /// index.
        /// </summary>
        class AngleBinding
        {
            private readonly IToggleable element;
            private readonly IMouseHandles mouseHandles;
            private readonly int index;

            public AngleBinding(
                IToggleable element,
                IMouseHandles mouseHandles,
                int index)
            {
                this.element = element;
                this.element.StateToggled += OnStateToggled;

                this.mouseHandles = mouseHandles;
                this.index = index;
            }

            private void OnStateToggled(bool state)
            {
                MouseHandlePropertiesLine handle =
                    mouseHandles.GetMouseHandleProperties(index) as
                    MouseHandlePropertiesLine;

                // element.Scale is read as radians and turned into degrees, for example π/2 gives
                // 90, then folded into -180..180 before it is stored.
                double angle = NormalizeAngle(element.Scale / Math.PI * 180d);

                handle.AngleDegrees = angle;
                // The state from the toggle event is passed through to SetMouseHandleProperties
                // unchanged.
                mouseHandles.SetMouseHandleProperties(index, handle, state);
            }

            /// <summary>
            /// ひもの角度を常に -180～180 度以内に収めるために角度を調整する。
            /// </summary>
            private static double NormalizeAngle(double degrees)
            {
                // C# % keeps the sign of the dividend, so after the modulo the angle lies in
                // (-360, 360). Examples: 540 becomes 180 and is kept; 190 becomes -170 through the
                // first branch; -190 becomes 170 through the second. Both 180 and -180 are kept,
                // so the range is inclusive at both ends.
                double angle = degrees;

                // まず 360 度以内に範囲をおさめる。
                angle %= 360.0;

                // -180～180 度の間にない場合は調整する。
                if (angle > 180.0)
                {
                    angle -= 360.0;
                }
                else if (angle < -180.0)
                {
                    angle += 360.0;
                }

                return angle;
            }
        }

        #endregion
    }
}
