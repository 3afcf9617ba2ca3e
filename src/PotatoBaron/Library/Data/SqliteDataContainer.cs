/*
 * Stores HashedLong and HashedString rows in SQLite through SimpleSQLManager. Reads go to the
 * tables at once, while every save and reset is queued as a Command and run later by one
 * background thread. That thread wakes every 100 ms and runs all pending commands in queue order.
 * OnPause flushes the queue on the calling thread. OnDestroy makes the worker drain what is left
 * and waits for it, so writes queued before it are not lost on exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleSQL;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Branovia.PotatoBaron.Library.Data
{
    public class SqliteDataContainer : IDataContainer
    {
        /// <summary>
        /// One parameterized SQL statement waiting to run; Number counts Commands in creation
        /// order.
        /// </summary>
        private class Command
        {
            private static long _counter;

            public readonly string Sql;
            public readonly object[] Params;
            public readonly long Number;

            public Command(string sql, params object[] @params)
            {
                Sql = sql;
                Params = @params;
                Number = _counter++;
            }
        }

        private readonly SimpleSQLManager _sqlManager;

        /// <summary>
        /// Pending writes in the order they were queued; it is filled and emptied only while
        /// holding _lockObject.
        /// </summary>
        private volatile Queue<Command> _commandsQueue = new Queue<Command>();
        private readonly object _lockObject = new object();
        private Thread _thread;

        /// <summary>
        /// Once set, the worker stops sleeping and exits as soon as the queue is empty.
        /// </summary>
        private bool _destroying;

        public SqliteDataContainer(SimpleSQLManager sqlManager)
        {
            _sqlManager = sqlManager;
            _sqlManager.CreateTable<HashedString>();
            _sqlManager.CreateTable<HashedLong>();

            // A background thread does not keep the process alive on its own, so OnDestroy must be
            // called to make it finish queued writes.
            _thread = new Thread(ExecuteCommands);
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Reads the table directly, so a Save still waiting in the queue is not visible yet and
        /// the older row comes back. With no row, a new HashedLong built from the name alone is
        /// returned.
        /// </summary>
        public HashedLong GetLong(string name)
        {
            var list = new List<HashedLong>(_sqlManager.Table<HashedLong>().Where(hl => hl.PrefName == name));
            return list.Count > 0 ? list[0] : new HashedLong(name);
        }

        public void Save(HashedLong hashedLong)
        {
            lock (_lockObject)
            {
                // SQLite's INSERT OR REPLACE overwrites a row that clashes on a unique key instead
                // of failing; which columns are unique is set by the HashedLong table mapping.
                _commandsQueue.Enqueue(new Command($"INSERT OR REPLACE INTO " + $"'{nameof(HashedLong)}' (PrefName, Value, Hash) VALUES(?, ?, ?);",
                    new object[] {hashedLong.PrefName, hashedLong.Value, hashedLong.Hash}));
            }
        }

        public HashedLong[] GetLongs()
        {
            var list = new List<HashedLong>(_sqlManager.Table<HashedLong>().Select(hl => hl));
            return list.ToArray();
        }

        public HashedString GetString(string name)
        {
            var list = new List<HashedString>(_sqlManager.Table<HashedString>().Where(hs => hs.PrefName == name));
            return list.Count > 0 ? list[0] : new HashedString(name);
        }

        public void Save(HashedString hashedString)
        {
            lock (_lockObject)
            {
                _commandsQueue.Enqueue(new Command($"INSERT OR REPLACE INTO " + $"'{nameof(HashedString)}' (PrefName, Value, Hash) VALUES(?, ?, ?);",
                    new object[] {hashedString.PrefName, hashedString.Value, hashedString.Hash}));
            }
        }

        public HashedString[] GetStrings()
        {
            var list = new List<HashedString>(_sqlManager.Table<HashedString>().Select(hl => hl));
            return list.ToArray();
        }

        /// <summary>
        /// The deletes enter the same queue as saves, so saves queued before Reset are wiped and
        /// saves queued after it survive.
        /// </summary>
        public void Reset()
        {
            lock (_lockObject)
            {
                _commandsQueue.Enqueue(new Command($"DELETE FROM '{nameof(HashedLong)}';"));
                _commandsQueue.Enqueue(new Command($"DELETE FROM '{nameof(HashedString)}';"));
            }
        }

        public void OnDestroy()
        {
            Debug.Log($"[SqliteDataContainer] OnDestroy start : commands left count = {_commandsQueue.Count}");

            _destroying = true;

            // Blocks until the worker has emptied the queue, because its loop keeps running while
            // commands remain even after _destroying is set.
            _thread.Join();

            Debug.Log($"[SqliteDataContainer] OnDestroy end : commands left count = {_commandsQueue.Count}");
        }

        public void OnPause()
        {
            Debug.Log($"[SqliteDataContainer] OnPause start : commands left count = {_commandsQueue.Count}");

            if (_commandsQueue.Count > 0)
            {
                // Taking the lock keeps the worker from running commands at the same time, so
                // statements still run one at a time in queue order.
                lock (_lockObject)
                {
                    while (_commandsQueue.Count > 0)
                    {
                        var c = _commandsQueue.Dequeue();
                        try
                        {
                            _sqlManager.Execute(c.Sql, c.Params);
                        }
                        catch (Exception e)
                        {
                            // A failing statement is logged and skipped, and the rest of the queue
                            // still runs.
                            Debug.LogException(e);
                        }
                    }
                }
            }

            Debug.Log($"[SqliteDataContainer] OnPause end : commands left count = {_commandsQueue.Count}");
        }

        private void ExecuteCommands()
        {
            Debug.Log("[SqliteDataContainer] ================= ExecuteCommands init :  =================");

            // Runs until destruction is requested and the queue is empty, so the last batch is
            // written before the thread ends.
            while (!_destroying || _commandsQueue.Count > 0)
            {
                if (_commandsQueue.Count > 0)
                {
                    // Pending commands are moved into a local queue and run while the lock is
                    // still held, so Save calls wait until the batch finishes.
                    var queue = new Queue<Command>();
                    lock (_lockObject)
                    {
                        while (_commandsQueue.Count > 0)
                        {
                            queue.Enqueue(_commandsQueue.Dequeue());
                        }

                        while (queue.Count > 0)
                        {
                            var c = queue.Dequeue();
                            try
                            {
                                _sqlManager.Execute(c.Sql, c.Params);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }

                if (!_destroying)
                {
                    // Polls ten times a second; the sleep is skipped while destroying so the final
                    // drain is not delayed.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
