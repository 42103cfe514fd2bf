/*
 * Wraps one LiteDB file, notifications.db in the app data folder, and its notifications
 * collection. Each instance opens the file in its constructor and closes it in Dispose, so callers
 * hold it in a using block. The methods whose names end in Async finish their work synchronously
 * and return a completed task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LiteDB;
using Xamarin.Essentials;
using DalriRa.Data.Entity;

namespace DalriRa.Data
{
    /// <summary>
    /// The notification store: a LiteDB file in the app's data folder. The work is done at once.
    /// </summary>
    public class NotificationLiteDbService : IDisposable
    {
        private readonly LiteDatabase _database;
        private readonly ILiteCollection<Notification> _notifications;

        public NotificationLiteDbService()
        {
            _database = new LiteDatabase(Path.Combine(FileSystem.AppDataDirectory, "notifications.db"));
            _notifications = _database.GetCollection<Notification>("notifications");
        }

        public IEnumerable<Notification> ReadAllItems() => _notifications.FindAll();

        public Task InsertItemAsync(Notification item)
        {
            _notifications.Insert(item);
            return Task.CompletedTask;
        }

        public Task DeleteItemAsync(Notification item)
        {
            // Removes by ID only, so an item that lacks its stored ID matches nothing.
            _notifications.Delete(item.ID);
            return Task.CompletedTask;
        }

        public Task DeleteAllAsync()
        {
            _notifications.DeleteAll();
            return Task.CompletedTask;
        }

        public void Dispose() => _database.Dispose();
    }
}
