/*
 * Holds at most one patch process per tour id, in memory. A process counts as live only while its
 * status is Preparing or Processing. Get hides finished processes by returning null, and Set
 * replaces a finished one but throws while a live one is stored for that tour.
 */
using System;
using System.Collections.Generic;
using Domain.Contracts.TourContent;
using JetBrains.Annotations;

namespace App.Gateways
{
    public class PatchProcessRepository
    {
        private readonly IDictionary<int, IPatchProcess> processes = new Dictionary<int, IPatchProcess>();

        private bool IsUselessProcess(IPatchProcess pro)
        {
            return pro.Status != PatchTaskStatus.Preparing && pro.Status != PatchTaskStatus.Processing;
        }

        [CanBeNull]
        public IPatchProcess Get(int tourId)
        {
            if (processes.ContainsKey(tourId) == false) return null;
            IPatchProcess found = processes[tourId];
            
            
            return IsUselessProcess(found) ? null : found;
        }

        public void Set(int tourId, IPatchProcess pro)
        {
            if (processes.ContainsKey(tourId))
            {
                IPatchProcess found = processes[tourId];
                if (IsUselessProcess(found) == false)
                {
                    throw new Exception("Процесс уже исполняется");
                }

                // The existing key is overwritten by index, because Add would throw on a key that
                // is already present.
                processes[tourId] = pro;
                return;
            }

            processes.Add(tourId, pro);
        }
    }
}
