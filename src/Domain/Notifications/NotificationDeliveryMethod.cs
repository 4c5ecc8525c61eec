/*
 * Per-user switch for one delivery type, where IsActive turns that type on or off.
 */
using System;

using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Notifications
{
    public class NotificationDeliveryMethod : Entity
    {
        public DeliveryType Type { get; set; }

        public bool IsActive { get; set; }

        public string UserId { get; set; }

        public User User { get; set; }
    }
}
