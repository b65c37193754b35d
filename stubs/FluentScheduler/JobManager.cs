// Stand-in for the NuGet package FluentScheduler (not served by the registry): jobs run on timers, once right away
// (ToRunNow), every n seconds (ToRunEvery(n).Seconds()) or both (ToRunNow().AndEvery(n).Seconds()); a named job can be
// removed, also from inside its own run.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FluentScheduler
{
    public static class JobManager
    {
        private static readonly ConcurrentDictionary<string, Schedule> Schedules = new ConcurrentDictionary<string, Schedule>();

        public static void AddJob(Action job, Action<Schedule> schedule)
        {
            var s = new Schedule(job);
            schedule(s);
            if (s.Name == null)
                s.Name = Guid.NewGuid().ToString();
            RemoveJob(s.Name);
            Schedules[s.Name] = s;
            s.Start();
        }

        public static void RemoveJob(string name)
        {
            Schedule s;
            if (name != null && Schedules.TryRemove(name, out s))
                s.Stop();
        }

        internal static void Finished(Schedule s)
        {
            Schedule current;
            if (Schedules.TryGetValue(s.Name, out current) && current == s)
                Schedules.TryRemove(s.Name, out current);
        }
    }

    public class Schedule
    {
        private readonly Action job;
        private Timer timer;
        private bool stopped;
        internal string Name;
        internal bool RunNow;
        internal int PeriodSeconds;

        internal Schedule(Action job)
        {
            this.job = job;
        }

        public Schedule WithName(string name)
        {
            Name = name;
            return this;
        }

        public Schedule ToRunNow()
        {
            RunNow = true;
            return this;
        }

        public TimeUnit AndEvery(int interval)
        {
            return new TimeUnit(this, interval);
        }

        public TimeUnit ToRunEvery(int interval)
        {
            return new TimeUnit(this, interval);
        }

        internal void Start()
        {
            var period = PeriodSeconds > 0 ? PeriodSeconds * 1000 : Timeout.Infinite;
            timer = new Timer(_ => Run(), null, RunNow ? 0 : period, period);
        }

        internal void Stop()
        {
            stopped = true;
            timer?.Dispose();
        }

        private void Run()
        {
            if (stopped)
                return;
            try
            {
                job();
            }
            catch (Exception)
            {
                // as the package does: a failing run doesn't stop the schedule
            }
            if (PeriodSeconds <= 0)
                JobManager.Finished(this);
        }
    }

    public class TimeUnit
    {
        private readonly Schedule schedule;
        private readonly int interval;

        internal TimeUnit(Schedule schedule, int interval)
        {
            this.schedule = schedule;
            this.interval = interval;
        }

        public void Seconds()
        {
            schedule.PeriodSeconds = interval;
        }
    }
}
