/*
 * One notification: its texts, a NotificationType value with a string TypeId and Value beside it,
 * and a DateTime.
 */
using System;
using DalriRa.Enums;

namespace DalriRa.Models
{
    public class NotificationModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Body { get; set; }

        public NotificationType Type { get; set; }

        public string TypeId { get; set; }

        public DateTime Date { get; set; }

        public string Value { get; set; }
    }
}
