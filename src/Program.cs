using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace PraxisMin
{
    class Program
    {
        static void Main(string[] args)
        {
            if (!Directory.Exists("history"))
            {
                Directory.CreateDirectory("history");
            }

            // copy current todo.txt to history and launch it
            if (File.Exists("todo.txt"))
            {
                // The name is the current UTC time in file-time ticks, which is parsed back into
                // the review date when history is read.
                var filename = Path.Combine("history", $"{DateTime.UtcNow.ToFileTimeUtc()}.txt");
                File.Copy("todo.txt",filename);

                // open texteditor
                var proc = Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });

                // wait for exit; no process is returned when an editor already running takes the file
                proc?.WaitForExit();
            }
            
            // compute new todo.txt
            var chapters = new List<Tuple<int,int>>
            {
                Tuple.Create(1,8),
                Tuple.Create(2,7),
                Tuple.Create(3,7),
                Tuple.Create(4,9),
                Tuple.Create(9,11),
                Tuple.Create(11,8),
                Tuple.Create(17, 14),
                Tuple.Create(18, 13),
                Tuple.Create(8, 10),
                Tuple.Create(10, 7)
            };

            var questions = new List<Question>();

            // create all questions
            foreach (var chapter in chapters)
            {
                // Item1 is the chapter number and Item2 its question count, so (1,8) yields 1.1
                // through 1.8, and the table gives 94 questions.
                for (int i = 1; i <= chapter.Item2; i++)
                {
                    questions.Add(new Question(chapter.Item1, i));
                }
            }
            
            // read history files
            foreach (var f in Directory.EnumerateFiles("history"))
            {
                var lines = File.ReadAllLines(f);
                foreach (var line in lines)
                {
                    // skip blank lines and notes without a '+'
                    if (string.IsNullOrWhiteSpace(line) || !line.Contains('+'))
                    {
                        continue;
                    }

                    var when = DateTime.FromFileTimeUtc(long.Parse(Path.GetFileNameWithoutExtension(f)));
                    var questionId = Question.GetIdFromLine(line);
                    var interval = Question.GetIntervalFromLine(line);

                    // Single throws when no question has this id, so a line such as 5.1+1 stops
                    // the run.
                    questions.Single(q => q.Id == questionId).Review(when, interval);                    
                }
            }


            // The order follows the chapter table, so earlier chapters fill the ten slots first.
            var todo = questions.Where(q => !q.IsSleeping).Take(10);
            File.WriteAllLines("todo.txt", todo.Select(q => q.GetTodoLine()));            
        }
    }
}
