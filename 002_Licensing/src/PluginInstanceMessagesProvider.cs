/*
 * Exposes the notifications of plugin instances as validation issues. The instances are the ones
 * registered for an identifier under the "Notifications" scope. Each notification is converted to
 * a ValidationIssue whose severity comes from SeverityMapper and whose origin is the identifier.
 * The list is rebuilt on any ItemsChanged of any followed instance, and Changed is raised only
 * when it differs. SeverityMapper holds a fixed two-way map between the plugin severity enum and
 * the Focus severity enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Plugin.Notifications;
using Geometry;
using Severity = BRASATRA.Focus.DerivedModel.Severity;

namespace Licensing
{
    internal class PluginNotificationMessages : IDisposableSource, IDisposable
    {
        private readonly string _identifier;
        private readonly IEnumerable<INotifications> _notifications;

        private IEnumerable<ValidationIssue> _notifiedMessages;

        /// <summary>
        /// Follows the notifications of every plugin instance registered for the identifier with
        /// the "Notifications" module, and reads them once at the start.
        /// </summary>
        public PluginNotificationMessages(string identifier, IPluginRegistry pluginRegistry)
        {
            _identifier = identifier;
            // Instances without an INotifications model are dropped. The remaining list is copied,
            // so instances registered later are not followed.
            _notifications = pluginRegistry.GetInstancesForScope(identifier, "Notifications")
                .Select(instance => instance.GetModel<INotifications>())
                .Where(notifications => notifications != null)
                .ToArray();
            _notifiedMessages = new ValidationIssue[0];
            foreach (INotifications notification in _notifications)
            {
                notification.ItemsChanged += Notifications_ItemsChanged;
            }
            // One initial read fills Items. With no notifications, the result equals the empty
            // start value and Changed is not raised.
            Notifications_ItemsChanged();
        }

        public void Dispose()
        {
            foreach (INotifications notification in _notifications)
            {
                notification.ItemsChanged -= Notifications_ItemsChanged;
            }
        }

        public IEnumerable<ValidationIssue> Items
        {
            get { return _notifiedMessages; }
            private set { _notifiedMessages = value; }
        }

        public event Action Changed;

        private void Notifications_ItemsChanged()
        {
            ValidationIssue[] newNotifiedMessages = _notifications
                .SelectMany(notifications => notifications.Items)
                .Select(notification => Notification(notification))
                .ToArray();

            // The comparison prevents a Changed event when an ItemsChanged leaves the converted
            // list equal to the current one.
            if (newNotifiedMessages.SequenceEqual(_notifiedMessages))
            {
                return;
            }

            _notifiedMessages = newNotifiedMessages;

            EventRaiser.Raise(Changed);
        }

        private ValidationIssue Notification(INotification notification)
        {
            return new ValidationIssue(SeverityMapper.ToFocusSeverity(notification.Severity), notification.Message, _identifier);
        }
    }

    /// <summary>
    /// Translates severities in both directions between the Focus enum, aliased here as Severity,
    /// and the plugin enum. The translation uses one BiDictionary filled once in the static
    /// constructor with five pairs: Info, Warning, Error, InProgress and Success, each mapped to
    /// its namesake.
    /// </summary>
    internal static class SeverityMapper
    {
        private static readonly BiDictionary<Severity, BRASATRA.Plugin.Notifications.Severity> Conversions;

        static SeverityMapper()
        {
            BiDictionary<Severity, BRASATRA.Plugin.Notifications.Severity> enum2Enum = new BiDictionary<Severity, BRASATRA.Plugin.Notifications.Severity>();
            enum2Enum.Add(Severity.Info, BRASATRA.Plugin.Notifications.Severity.Info);
            enum2Enum.Add(Severity.Warning, BRASATRA.Plugin.Notifications.Severity.Warning);
            enum2Enum.Add(Severity.Error, BRASATRA.Plugin.Notifications.Severity.Error);
            enum2Enum.Add(Severity.InProgress, BRASATRA.Plugin.Notifications.Severity.InProgress);
            enum2Enum.Add(Severity.Success, BRASATRA.Plugin.Notifications.Severity.Success);
            Conversions = enum2Enum;
        }

        public static BRASATRA.Plugin.Notifications.Severity ToPluginSeverity(Severity severity)
        {
            // Lookup uses the BiDictionary indexer and its behaviour for a value that was never added.
            return Conversions[severity];
        }

        public static Severity ToFocusSeverity(BRASATRA.Plugin.Notifications.Severity severity)
        {
            // Reverse lookup: for example, the plugin's Warning yields the Focus Warning through
            // GetKey.
            return Conversions.GetKey(severity);
        }
    }
}
