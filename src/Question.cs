/*
 * Holds one question's review state: replayed history lines add their intervals to SleepInterval
 * and move LastReview forward, and IsSleeping turns that into a rest of SleepInterval weeks.
 */
using System;

namespace PraxisMin
{
    class Question
    {
        public string Id { get; private set; }
        public int ChapterId { get; private set; }
        public int QuestionId { get; private set; }
        public int SleepInterval { get; private set; }
        public DateTime LastReview { get; private set; }

        public bool IsSleeping
        {
            get
            {
                // Reviewed on a Monday with interval 2, it sleeps for 14 days; on the 14th day the
                // dates are equal, so it is due again.
                return LastReview.AddDays(SleepInterval * 7).Date > DateTime.UtcNow.Date;
            }
        }
        
        public Question(int chapter, int question)
        {
            this.ChapterId = chapter;
            this.QuestionId = question;

            Id = $"{ChapterId}.{QuestionId}";
            SleepInterval = 0;
            LastReview = DateTime.MinValue;
        }

        public void Review(DateTime when, int sleepInterval)
        {
            LastReview = when > LastReview ? when : LastReview;
            SleepInterval += sleepInterval;
        }

        public string GetTodoLine()
        {
            // The written interval is one more than the total, so a fresh question appears as
            // 1.1+1.
            return $"{Id}+{SleepInterval + 1}";
        }

        public static string GetIdFromLine(string line)
        {
            var plus = line.IndexOf('+');
            return line.Substring(0, plus);
        }

        public static int GetIntervalFromLine(string line)
        {
            var plus = line.IndexOf('+');
            return int.Parse(line.Substring(plus));
        }
    }
}
