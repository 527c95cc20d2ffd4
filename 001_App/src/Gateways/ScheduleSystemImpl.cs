using System;
using System.Collections.Generic;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace App.Gateways
{
    /// <summary>
    /// Handles one request at a time in order. Each caller's stream emits only when its request
    /// reaches the front of the queue.
    /// </summary>
    public class ScheduleSystemImpl: IScheduleSystem
    {
        private readonly Queue<(TourBadge, int)> queue = new Queue<(TourBadge, int)>();
        private readonly Subject<(TourBadge, int)> subject = new Subject<(TourBadge, int)>();
        private readonly Subject<(TourBadge, int)> done = new Subject<(TourBadge, int)>();
        
        public IObservable<(TourBadge, int)> Schedule(TourBadge badge, int resolution)
        {
            var request = (badge, resolution);
            queue.Enqueue(request);

            // The first queued request starts at once, a later one when Ok publishes an equal
            // tuple; Retry publishes it again, until Ok takes it off the queue.
            var turns = subject.Where(tuple => tuple.Equals(request));
            return (queue.Count == 1 ? Observable.Merge(Observable.Return(request), turns) : turns)
                .TakeUntil(done.Where(tuple => tuple.Equals(request)));
        }

        /// <summary>
        /// Must be called once per finished request. Calling it on an empty queue throws.
        /// </summary>
        public void Ok()
        {
            done.OnNext(queue.Dequeue());
            if (queue.Count == 0)
                return;

            subject.OnNext(queue.Peek());
        }

        public void Retry(TourBadge badge, int resolution)
        {
            subject.OnNext((badge, resolution));
        }
    }
}
