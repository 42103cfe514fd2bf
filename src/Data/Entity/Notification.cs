/*
 * One stored push notification as App builds it from a OneSignal payload.
 */
using System;
using System.Collections.Generic;
using LiteDB;
using DalriRa.Enums;

namespace DalriRa.Data.Entity
{
    /// <summary>
    /// A received push notification as kept in the local store.
    /// </summary>
    public class Notification
    {
        public Notification()
        {
            // The list starts empty so App can add keys without a null check.
            AdditionalData = new List<AdditionalData>();
        }

        /// <summary>
        /// The LiteDB key. A zero ID is filled in on insert, and deletes find the document by this
        /// value.
        /// </summary>
        [BsonId]
        public int ID { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Body { get; set; }

        public NotificationType Type { get; set; }

        public string TypeId { get; set; }

        public DateTime Date { get; set; }

        public List<AdditionalData> AdditionalData { get; set; }
    }
}
