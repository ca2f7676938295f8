/*
 * Static helpers for Unix timestamps and for randomness drawn from one shared System.Random:
 * percent rolls, ranges, in-place shuffles, and weighted selection through a cumulative table
 * scaled to 1,000,000.
 */
using System;

namespace TELVEREN.Foundation {

    public static class Utils {

        private const int MAX_PERCENTILE = 1000000;

        private static System.Random rnd = new System.Random();
        
        public static int ToUnixTime() {
            return ToUnixTime(DateTime.Now);
        }

        /// <summary>
        /// Converts to UTC before subtracting the epoch, and Convert.ToInt32 rounds the fractional
        /// seconds to a whole number.
        /// </summary>
        public static int ToUnixTime(DateTime dateTime) {
            DateTime unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return System.Convert.ToInt32((dateTime.ToUniversalTime() - unixStartTime).TotalSeconds);
        }

        /// <summary>
        /// The result is returned in local time, not UTC.
        /// </summary>
        public static DateTime FromUnixTime(int unixTime) {

            var unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            
            // Add the number of seconds in UNIX timestamp to be converted.
            return unixStartTime.AddSeconds(unixTime).ToLocalTime();
        }
        
        public static bool Proc(double chance) {
            return Proc((int) (chance * 100));
        }
        
        public static bool Proc(float chance) {
            return Proc((int) (chance * 100));
        }
        
        /// <summary>
        /// Rolls 0–99 and succeeds when chance exceeds it, so chance 30 wins on 30 of the 100
        /// outcomes; 0 never succeeds and 100 or more always does. The float and double overloads
        /// scale by 100 first, so 0.3 becomes 30.
        /// </summary>
        public static bool Proc(int chance) {
            return chance > Range(100);
        }
 
        public static int Range(int max) {
            return rnd.Next(max);
        }

        public static int Range(int min, int max) {
            return rnd.Next(min, max);
        }
               

        /// <summary>
        /// Fisher–Yates shuffle in place: each pass swaps position n with a random index from 0 to
        /// n.
        /// </summary>
        public static void Shuffle<T>(T[] list) {
            int n = list.Length;
            while (n > 1) {
                n--;                                         
                int k = rnd.Next(n + 1);
                T tmp = list[k];
                list[k] = list[n];
                list[n] = tmp;
            }
        }

        /// <summary>
        /// Builds cumulative bounds out of 1,000,000 from boxed int weights; e.g. {1,1,1} gives
        /// 333333, 666666, 999999, and the last entry is then forced to 1,000,000 so rounding loss
        /// leaves no gap at the top. The long cast keeps weight * 1,000,000 from overflowing int.
        /// </summary>
        public static int[] ConvertWeightToPercentile(object[] weights) {
            int total = 0;
            foreach (int w in weights) {
                total += w;
            }

            int t = 0;
            int[] ret = new int[weights.Length];
            for (int i = 0; i < weights.Length; ++i) {
                t += (int)((long)(int)weights[i] * MAX_PERCENTILE / total);
                ret[i] = t;
            }
            ret[ret.Length - 1] = MAX_PERCENTILE;

            return ret;
        }

        /// <summary>
        /// Draws 0 to 999,999 and returns the first index whose cumulative bound exceeds the draw,
        /// so each index wins in proportion to the width of its band.
        /// </summary>
        public static int SelectRandomIdxFromPercentile(int[] percentile) {
            int ran = rnd.Next(0, MAX_PERCENTILE);

            for (int i = 0; i < percentile.Length; ++i) {
                if (ran < percentile[i]) {
                    return i;
                }
            }

            throw new Exception("Failed to randomly select.");
        }

    }

}
