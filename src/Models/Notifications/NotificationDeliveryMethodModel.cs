/*
 * Delivery method entry pairing a delivery type with an active flag.
 */
using TELTATRO.CloudKit.Domain;
using System;

namespace TELTATRO.CloudKit.Models.Notifications
{
    public class NotificationDeliveryMethodModel
    {
        public int Id { get; set; }
        public DeliveryType Type { get; set; }
        public bool IsActive { get; set; }
    }
}
