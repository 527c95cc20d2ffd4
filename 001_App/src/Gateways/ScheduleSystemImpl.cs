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
        private readonly Subject<int> subject = new Subject<int>();
        private readonly Subject<int> done = new Subject<int>();

        /// <summary>
        /// The position of the request at the front: how many Ok has taken off the queue.
        /// </summary>
        private int front;
        
        public IObservable<(TourBadge, int)> Schedule(TourBadge badge, int resolution)
        {
            var request = (badge, resolution);
            var position = front + queue.Count;
            queue.Enqueue(request);

            // Requests are told apart by their position, as equal ones may be queued twice (a
            // tour paused and resumed before its download noticed). The first starts at once, a
            // later one when Ok reaches it; Retry starts the front one again, until Ok.
            var turns = subject.Where(turn => turn == position).Select(_ => request);
            return (queue.Count == 1 ? Observable.Merge(Observable.Return(request), turns) : turns)
                .TakeUntil(done.Where(turn => turn == position));
        }

        /// <summary>
        /// Must be called once per finished request. Calling it on an empty queue throws.
        /// </summary>
        public void Ok()
        {
            queue.Dequeue();
            done.OnNext(front++);
            if (queue.Count == 0)
                return;

            subject.OnNext(front);
        }

        public void Retry(TourBadge badge, int resolution)
        {
            subject.OnNext(front);
        }
    }
}
