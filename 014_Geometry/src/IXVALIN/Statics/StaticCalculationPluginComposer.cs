/*
 * Acts as the plugin's entry point. The host injects four models, and each is wrapped in an
 * adapter as it arrives. Once all four are present, the notifier is wired to them, together with a
 * background calculation starter and a scheduler bound to the current synchronization context.
 * Until then GetModel throws and lists the missing interfaces; afterwards it hands out only the
 * notifier, as INotifications. Requests for operations, GUIs and controllers throw
 * NotSupportedException.
 */
using System;
using Geometry;
using BRASATRA.Plugin;
using BRASATRA.Plugin.LineArrayMechanics;
using BRASATRA.Plugin.LineArraySuspension;
using BRASATRA.Plugin.Notifications;
using BRASATRA.Plugin.PositionOrientation;
using BRASATRA.Plugin.Units;

namespace IXVALIN.Statics
{
    /// <inheritdoc/>
    public class StaticCalculationPluginComposer : IPluginInstance
    {
        /// <summary>
        /// Cleared once all four dependencies are injected and the notifier is initialised.
        /// </summary>
        private bool _isUninitialized = true;
        private readonly StaticNotifier _notifications;
        private IUnitSystem _unitSystem;
        private OrientationAngleTracker _positionOrientation;
        private ILineArrayMechanics _lineArrayMechanics;
        /// <summary>
        /// Created together with the mechanics model and handed to the notifier as its value
        /// source.
        /// </summary>
        private ElementAngleTracker _elementAngleTracker;
        private SuspensionModeAdapter _lineArraySuspension;

        /// <inheritdoc />
        public StaticCalculationPluginComposer()
        {
            _notifications = new StaticNotifier();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
        }

        /// <inheritdoc/>
        public void InjectModel<T>(T dependency) where T : class
        {
            // Matching uses the static type argument, not the runtime type, so a dependency passed
            // under any other type parameter matches no branch and is ignored.
            if (IsSame<T, IUnitSystem>()) _unitSystem = dependency as IUnitSystem;
            else if (IsSame<T, IPositionOrientation>())
            {
                _positionOrientation = new OrientationAngleTracker(dependency as IPositionOrientation);
            }
            else if (IsSame<T, ILineArrayMechanics>())
            {
                _lineArrayMechanics = dependency as ILineArrayMechanics;
                _elementAngleTracker = new ElementAngleTracker(_lineArrayMechanics);
            }
            else if (IsSame<T, ILineArraySuspension>()) _lineArraySuspension = new SuspensionModeAdapter(dependency as ILineArraySuspension);

            // Runs after every injection and does nothing until all four models are set, so the
            // order of injection does not matter.
            Configure();
        }

        private static bool IsSame<TType, TOther>() => typeof(TType) == typeof(TOther);

        /// <inheritdoc/>
        public T GetModel<T>() where T : class
        {
            if (_isUninitialized)
            {
                // Each missing model adds a line break and its name. For example, with only units
                // and suspension injected, the message is "missing dependency." followed by the
                // orientation and mechanics names on separate lines.
                var name1 = _unitSystem is null ? "\r\nIUnitSystem" : "";
                var name2 = _positionOrientation is null ? "\r\nIPositionOrientation" : "";
                var name3 = _lineArrayMechanics is null ? "\r\nILinearrayMechanics" : "";
                var name4 = _lineArraySuspension is null ? "\r\nILineArraySuspension" : "";

                throw new InvalidOperationException(
                    $"missing dependency.{name1}{name2}{name3}{name4}");
            }

            if (typeof(T) == typeof(INotifications))
            {
                return _notifications as T;
            }

            // Every type other than INotifications throws here, so the default return below is not
            // reached.
            ThrowUnkonwnPluginModule<T>();

            return default(T);
        }

        /// <inheritdoc/>
        public T GetOperation<T>() where T : class
        {
            ThrowUnkonwnPluginModule<T>();

            return default(T);
        }

        /// <inheritdoc/>
        public T CreateGui<T>() where T : class
        {
            ThrowUnkonwnPluginModule<T>();

            return default(T);
        }

        /// <inheritdoc/>
        public T CreateController<T>() where T : class
        {
            ThrowUnkonwnPluginModule<T>();

            return default(T);
        }

        private void Configure()
        {
            // The element tracker is not checked because it is created in the same branch as the
            // mechanics model.
            if (_unitSystem != null && _positionOrientation != null && _lineArrayMechanics != null && _lineArraySuspension != null)
            {
                // The orientation tracker serves as the notifier's scalar source, the element
                // tracker as its value source and the suspension adapter as its mode source.
                // UiScheduler captures the synchronization context current at this call, and
                // result handlers run there.
                _notifications.Initialize(_unitSystem, _positionOrientation, _lineArrayMechanics, _elementAngleTracker, _lineArraySuspension, new CalculationStarter(), new UiScheduler());
                _isUninitialized = false;
            }
        }

        private static void ThrowUnkonwnPluginModule<T>() where T : class
        {
            throw new NotSupportedException($"Unknown module: {typeof(T)}");
        }
    }
}
