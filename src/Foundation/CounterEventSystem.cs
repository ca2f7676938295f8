using System;
using System.Collections.Generic;

namespace TELVEREN.Foundation {

    /// <summary>
    /// Counters that run their action once the count reaches a threshold drawn between min and
    /// max, then start again with a new threshold.
    /// </summary>
    public static class CounterEventSystem {

        private class Counter {
            public int min;
            public int max;
            public int threshold;
            public int count;
            public Action action;
        }

        private static Dictionary<string, Counter> counters = new Dictionary<string, Counter>();

        // Registering a key again replaces its range and action and keeps its count.
        public static void RegisterEvent(string key, int min, int max, Action action) {
            Counter counter;
            if (!counters.TryGetValue(key, out counter)) {
                counter = new Counter();
                counter.threshold = Utils.Range(min, max + 1);
                counters[key] = counter;
            }
            counter.min = min;
            counter.max = max;
            counter.action = action;
        }

        public static void AddToCounter(string key, int amount) {
            Counter counter;
            if (!counters.TryGetValue(key, out counter)) {
                Log.Trace("No event registered for counter {0}.", key);
                return;
            }

            counter.count += amount;
            Log.Trace("Counter {0} at {1} of {2}.", key, counter.count, counter.threshold);
            if (counter.count < counter.threshold) {
                return;
            }

            counter.count = 0;
            counter.threshold = Utils.Range(counter.min, counter.max + 1);
            counter.action();
        }
    }
}
