using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PraxisMin
{
    public class ProgramTests
    {
        // runs the built program as a user would, in the given folder
        static void Run(string folder)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Program.dll"))
            {
                WorkingDirectory = folder
            };
            using (var proc = Process.Start(start))
            {
                proc.WaitForExit();
                Assert.Equal(0, proc.ExitCode);
            }
        }

        static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        static void WriteReview(string folder, int daysAgo, params string[] lines)
        {
            var when = DateTime.UtcNow.AddDays(-daysAgo).ToFileTimeUtc();
            File.WriteAllLines(Path.Combine(folder, "history", $"{when}.txt"), lines);
        }

        [Fact]
        public void FirstRunWritesFirstTenQuestions()
        {
            var folder = NewFolder();
            Run(folder);

            Assert.True(Directory.Exists(Path.Combine(folder, "history")));
            Assert.Equal(new[] { "1.1+1", "1.2+1", "1.3+1", "1.4+1", "1.5+1", "1.6+1", "1.7+1", "1.8+1", "2.1+1", "2.2+1" },
                File.ReadAllLines(Path.Combine(folder, "todo.txt")));
        }

        [Fact]
        public void TodoIsRebuiltFromHistory()
        {
            var folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "history"));
            // 1.1 is due again, 1.2 still sleeps, 1.3 sleeps three weeks from its latest review
            WriteReview(folder, 14, "1.1+2", "");
            WriteReview(folder, 13, "1.2+2");
            WriteReview(folder, 30, "1.3+1");
            WriteReview(folder, 20, "1.3+2");
            Run(folder);

            Assert.Equal(new[] { "1.1+3", "1.4+1", "1.5+1", "1.6+1", "1.7+1", "1.8+1", "2.1+1", "2.2+1", "2.3+1", "2.4+1" },
                File.ReadAllLines(Path.Combine(folder, "todo.txt")));
        }
    }
}
