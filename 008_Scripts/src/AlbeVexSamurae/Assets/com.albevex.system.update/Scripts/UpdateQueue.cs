using System.Collections;
using System.Collections.Generic;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Update queue that caches all update commands.
    /// Available and processed commands will be stored.
    /// </summary>
    public class UpdateQueue
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the queue.
        /// </summary>
        /// <value>The queue.</value>
        public Queue<UpdateOperationData> Queue { get; private set; }

        /// <summary>
        /// Gets the processed commands.
        /// </summary>
        /// <value>The processed.</value>
        public List<UpdateOperationData> Processed { get; private set; }

        /// <summary>
        /// Init the queue with the specified identifier.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="queue">Queue.</param>
        public UpdateQueue(int id, Queue<UpdateOperationData> queue)
        {
            // The given queue is stored by reference, so Dequeue and Requeue change the caller's
            // instance.
            ID = id;
            Queue = queue;
            Processed = new List<UpdateOperationData>();
        }

        /// <summary>
        /// Dequeue next command from queue
        /// </summary>
        /// <returns>The next.</returns>
        public UpdateOperationData Dequeue()
        {
            // A null or empty queue yields null. Callers use null as the end marker.
            if (Queue == null || Queue.Count == 0)
                return null;

            var command = Queue.Dequeue();
            // Every dequeued command counts as processed until Requeue takes it back.
            Processed.Add(command);
            return command;
        }

        /// <summary>
        /// Requeue the specified command.
        /// </summary>
        /// <param name="data">Command.</param>
        public void Requeue(UpdateOperationData data)
        {
            if (data == null)
                return;

            // remove data from processed
            // readd to queue
            Processed.Remove(data);
            
            // The command goes to the back, so the rest of the queue runs before it comes up
            // again.
            Queue.Enqueue(data);
        }
    }
}
