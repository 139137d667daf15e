/*
 * Runs a queue of storage tasks as one batch against a single storage container. Consecutive
 * append tasks are merged first. The first task's container is then opened once and every task's
 * work runs inside it. Failures are collected per task and thrown as one CompoundException, and
 * only after the finally block has closed the container and completed all tasks.
 */
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks
{
    internal static class StorageTasksExecuteHelper
    {
        public static void Execute(this IEnumerable<IStorageTask> tasks, bool dispose)
        {
            Constraints.ParameterNotNull(tasks, nameof(tasks));

            // Empty input, or a null first element, ends the call with nothing opened or
            // completed.
            if (tasks.FirstOrDefault() == null)
            {
                return;
            }
            // ToList runs the lazy merge once, so the later passes all see the same merged tasks;
            // each element must be a StorageTask, or the cast throws.
            List<StorageTask> multiTasks = tasks.MergeTasks().ToList();
            bool containerOpened = false;
            try
            {
                // If every task is canceled, the container is never opened, but the tasks are
                // still completed below.
                if (multiTasks.Any(task => !task.IsCanceled))
                {
                    Exception error;
                    containerOpened = ExecuteOpenStorageContainer(multiTasks, out error);
                    if (error != null)
                    {
                        throw error;
                    }

                    error = ExecuteAll(multiTasks, dispose);
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }
            finally
            {
                if (containerOpened)
                {
                    // Only the first task's container is opened and closed, so all tasks in one
                    // batch are expected to share it.
                    multiTasks.First().CloseStorageContainer();
                }
                foreach (StorageTask task in multiTasks)
                {
                    task.CompleteTask();
                }
            }
        }

        /// <summary>
        /// Объединяет задачи в списке, если это возможно, по хранилищу, представленному задачей
        /// </summary>
        private static IEnumerable<StorageTask> MergeTasks(this IEnumerable<IStorageTask> storageTasks)
        {
            StorageTask multiTask = null;
            // For append A, append B, read R and append C, this yields A holding B's points, then
            // R, then C.
            foreach (StorageTask task in storageTasks)
            {
                if (multiTask == null && task.IsMergeable)
                {
                    multiTask = task;
                }
                else if (multiTask == null || multiTask.Merge(task) == false)
                {
                    // A task that cannot merge ends the accumulated appends: they run first, so the
                    // batch keeps queue order (a read after an append sees the appended points).
                    if (multiTask != null)
                    {
                        yield return multiTask;
                        // A mergeable task that failed to merge, such as an append going back in
                        // time, starts a new run.
                        multiTask = task.IsMergeable ? task : null;
                        if (multiTask != null)
                        {
                            continue;
                        }
                    }
                    yield return task;
                }
            }
            if (multiTask != null)
            {
                yield return multiTask;
            }
        }

        private static Exception ExecuteAll(this IEnumerable<StorageTask> tasks, bool dispose)
        {
            List<Exception> errorList = new List<Exception>();
            foreach (StorageTask task in tasks)
            {
                try
                {
                    // With dispose set, tasks that leave the storage unchanged, such as reads, are
                    // canceled rather than run.
                    if (dispose && !task.IsChanged)
                    {
                        task.IsCanceled = true;
                    }
                    else
                    {
                        task.ExecuteTask();
                    }
                }
                catch (Exception error)
                {
                    // One task's failure does not stop the rest, and its error is wrapped together
                    // with the storage ID.
                    errorList.Add(new HistoryDataTrendException(string.Format(Strings.StorageTaskExecutingError, task.StorageID), error));
                }
            }
            if (errorList.Count > 0)
            {
                return new CompoundException(Strings.StorageTasksExecutingError, errorList);
            }
            return null;
        }

        private static bool ExecuteOpenStorageContainer(this IEnumerable<StorageTask> tasks, out Exception error)
        {
            error = null;
            var first = tasks.First();
            try 
	        {	        
		        first.OpenStorageContainer();
                return true;
	        }
	        catch (Exception ex)
	        {
                List<Exception> errors = new List<Exception>();
                foreach (StorageTask task in tasks)
                {
                    // When the open fails, every task is canceled and listed, and the open
                    // exception becomes the inner cause.
                    task.IsCanceled = true;
                    errors.Add(new HistoryDataTrendException(string.Format(Strings.StorageTaskCanceled, task, task.StorageID)));
                }
                error = new CompoundException(string.Format(Strings.StorageContainerOpenError, first.StorageID), errors, ex);
	        }
            return false;
        }
    }
}
