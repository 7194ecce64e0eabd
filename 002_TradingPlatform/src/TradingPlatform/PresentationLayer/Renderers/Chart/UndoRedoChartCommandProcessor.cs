/*
 * Runs chart commands and keeps a bounded journal of the ones that can be undone, so Undo and Redo
 * can step back and forth through them. ExecuteCommand tracks at most one long-running command: a
 * new one cancels the running one, and a new one of the same type only cancels it and is not
 * started. After a command runs, it is journaled when IsUndoRedoAllowed is set and the command
 * reports CanUndo. Undo and Redo move a cursor through the journal, skipping entries that no
 * longer allow the step. A timer prunes entries every 10 seconds, and the journal's own lock
 * serializes that pruning with Undo and Redo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal class UndoRedoChartCommandProcessor : IChartCommandProcessor, IUndoRedo
    {
        /// <summary>
        /// Cap on journal entries; once it is exceeded, the oldest entries are dropped.
        /// </summary>
        private const int ListLenght = 100;
        // Used to introduce system wide synchronization
        private readonly object myLock;

        // The operation journal at the current command
        private readonly OperationsJournal _operationsJournal;

        // THe current delay timer
        private readonly Timer timer;

        // The current command 
        private ILongRunningChartCommand currentCommand;

        /// <summary>
        /// Defaults to false, in which case nothing is journaled and finished non-long-running
        /// commands are disposed at once.
        /// </summary>
        private bool allowUndoRedo;

        // Used by timer
        private void TimerCallback(object state)
        {
            // Force a garbage collection on the journal
            _operationsJournal.GarbageCollectOperationsJournal();
        }

        public UndoRedoChartCommandProcessor()
        {
            myLock = new object();

            _operationsJournal = new OperationsJournal(ListLenght);

            // The first tick comes after 10 seconds, then every 10 seconds, on a thread-pool
            // thread rather than the caller's.
            timer = new Timer(TimerCallback, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
        }
        public bool IsUndoRedoAllowed
        {
            get => allowUndoRedo;
            set => allowUndoRedo = value;
        }

        public void ExecuteCommand(IChartCommand command)
        {
            // Only long-running commands take part in the single current-command bookkeeping under
            // myLock.
            if (command is ILongRunningChartCommand newLongRunningCommand)
            {
                lock (myLock)
                {
                    // Cancel the current executing command
                    if (currentCommand != null)
                    {
                        try
                        {
                            currentCommand.CancelExecuting(CancelReason.Unknown);
                            // A same-type request ends the running command and returns. The new
                            // command is neither stored nor executed, while the finally block
                            // below still clears the old one.
                            if (currentCommand.GetType() == newLongRunningCommand.GetType())
                            {
                                return;
                            }
                        }
                        finally
                        {
                            // A cancelled command that can still be undone is kept alive, since
                            // the journal may hold it. Any other cancelled command is disposed.
                            if (!(currentCommand is IUndoRedo undoRedo && undoRedo.CanUndo()))
                            {
                                currentCommand.Dispose();
                            }

                            currentCommand = null;
                        }
                    }

                    // Assign the current executing command as the one that is being executed
                    currentCommand = newLongRunningCommand;
                }
            }

            // This check runs after the bookkeeping, so a hidden or disabled long-running command
            // still cancels the previous one and becomes current.
            if (!command.Visible || !command.Enabled)
            {
                return;
            }

            // Execute the command
            try
            {
                // Execution runs outside myLock, so a long command does not block other callers
                // from cancelling it.
                command.Execute();
                // If a command is undoable then save it on the operations journal
                if (IsUndoRedoAllowed && command is IUndoRedo operation && operation.CanUndo())
                {
                    _operationsJournal.AddOperation(operation);
                }
                else
                {
                    // If the command is not undoable the clear the command
                    if (!(command is ILongRunningChartCommand))
                    {
                        // Long-running commands are not disposed here because currentCommand still
                        // refers to them; Cancel or the next ExecuteCommand handles them.
                        command.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and swallowed, so a command that throws is neither
                // journaled nor disposed here.
                Core.Instance.Loggers.Log(exception, command.GetType().Name, LoggingLevel.Error);
            }
        }

        public bool Cancel(CancelReason reason)
        {
            if (currentCommand == null)
                return false;
            // The command is cleared only when it reports that cancelling succeeded; otherwise it
            // stays current.
            bool cancelled = currentCommand.CancelExecuting(reason);
            if (cancelled)
                currentCommand = null;
            return cancelled;
        }

        public bool CanUndo()
        {
            return _operationsJournal.CanUndoOperation();
        }

        public void Undo()
        {
            if (!_operationsJournal.CanUndoOperation(out IUndoRedo operation))
            {
                return;
            }

            try
            {
                // The journal cursor has already moved by this point, so a failed undo is logged
                // but not retried on the next call.
                operation.Undo();
            }
            catch (Exception exception)
            {
                Core.Instance.Loggers.Log(exception, "UndoOperation unhandled error. Class: " + operation.GetType().Name, LoggingLevel.Error);
            }
        }

        public bool CanRedo()
        {
            return _operationsJournal.CanRedoOperation();
        }

        public void Redo()
        {
            if (!_operationsJournal.CanRedoOperation(out IUndoRedo operation))
            {
                return;
            }

            try
            {
                operation.Redo();
            }
            catch (Exception exception)
            {
                Core.Instance.Loggers.Log(exception, "RedoOperation unhandled error. Class: " + operation.GetType().Name, LoggingLevel.Error);
            }
        }

        // Class derived from generic list to define methods for manipulating the journal
        private class OperationsJournal : List<IUndoRedo>
        {
            private readonly int maximumLenght;
            /// <summary>
            /// Index of the last applied operation. At -1 there is nothing to undo, and entries
            /// after it are the redo side.
            /// </summary>
            private int currentIndex;
            private readonly object checkLock;

            public OperationsJournal(int maximumLenght)
            {
                this.maximumLenght = maximumLenght;
                currentIndex = -1;
                checkLock = new object();
            }

            // Add a new operation to the journal
            public void AddOperation(IUndoRedo operation)
            {
                lock (checkLock)
                {
                    // Clear the history
                    if (currentIndex + 1 < Count)
                    {
                        // Adding after undos discards the redo branch; for example, with Count 5
                        // and currentIndex 2, entries 3 and 4 are removed.
                        RemoveRange(currentIndex + 1, Count - 1 - currentIndex);
                    }

                    // Add the new operation 
                    Add(operation);

                    // Update the current points to the new operation
                    currentIndex++;

                    // Remove history whose size is larger than the maximumLenght
                    while (Count > maximumLenght)
                    {
                        // For example, the 101st add leaves currentIndex at 100. Removing entry 0
                        // brings it back to 99, so it keeps pointing at the same operation.
                        RemoveAt(0);
                        currentIndex--;
                    }
                }
            }

            public bool CanUndoOperation()
            {
                return currentIndex >= 0 && currentIndex < Count;
            }

            // Will move backward ot the journal until it can undo
            public bool CanUndoOperation(out IUndoRedo operation)
            {
                lock (checkLock)
                {
                    operation = null;
                    while (CanUndoOperation())
                    {
                        // Post-decrement returns the entry at the cursor and leaves it on the redo
                        // side. With currentIndex 2, if entry 2 refuses CanUndo and entry 1
                        // accepts, entry 1 is returned and currentIndex ends at 0. If no entry
                        // accepts, the cursor ends at -1 and false is returned.
                        operation = this[currentIndex--];
                        if (operation.CanUndo())
                            return true;
                    }

                    return false;
                }
            }

            public bool CanRedoOperation()
            {
                // True while at least one entry lies after the cursor.
                return currentIndex < Count - 1;
            }

            // Will advance ot the journal until the command can be re executed.
            public bool CanRedoOperation(out IUndoRedo operation)
            {
                lock (checkLock)
                {
                    operation = null;
                    while (CanRedoOperation())
                    {
                        // Pre-increment steps onto the next entry, which becomes the last applied
                        // one if it accepts CanRedo; refused entries are passed over the same way.
                        operation = this[++currentIndex];
                        if (operation.CanRedo())
                            return true;
                    }

                    return false;
                }
            }

            // Clear the operations that cannot be undone or redone
            public void GarbageCollectOperationsJournal()
            {
                lock (checkLock)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        IUndoRedo operation = this[i];
                        // Entries at or before the cursor must still allow undo, and later ones
                        // must allow redo. For example, with Count 3 and currentIndex 1, a dead
                        // entry 0 is removed, currentIndex becomes 0, and i-- rechecks index 0,
                        // which now holds the former entry 1.
                        if (!(currentIndex >= i ? operation.CanUndo() : operation.CanRedo()))
                        {

                            RemoveAndDisposeOperation(operation, i);
                            if (currentIndex >= i)
                                currentIndex--;
                            i--;

                        }
                    }
                }
            }

            /// <summary>
            /// The entry is removed from the list first, then disposed if it implements
            /// IDisposable.
            /// </summary>
            private void RemoveAndDisposeOperation(object operation, int index)
            {
                RemoveAt(index);
                (operation as IDisposable)?.Dispose();
            }
        }
    }
}
