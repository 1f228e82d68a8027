/*
 * Holds a nullable notification-off time, null by default and after clearing.
 */
using System;

namespace ObnoVan.Model
{
    public class Setting
    {
        public DateTime? NotificationOffTime { get; set; }
    }
}
