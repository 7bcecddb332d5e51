/*
 * Progress figures for one section: seconds spent, a ResourceProgress value, and completed versus
 * total counts.
 */
using System;
using kernel.Enums;

namespace Entities
{
    public class EntitySpocSectionStat
    {
        public int ElapsedTime { get; set; }

        public string ElapsedTimeLiteral
        {
            get
            {
                // ElapsedTime is in seconds; 3725 shows as "01:02:05", and whole days are dropped.
                TimeSpan t = TimeSpan.FromSeconds(ElapsedTime);
                return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
        }
        public ResourceProgress Progress { get; set; }
        public int BeanCompleted { get; set; }
        public int BeanCount { get; set; }
    }
}
