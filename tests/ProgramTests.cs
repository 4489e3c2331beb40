using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PraxisMin
{
    public class ProgramTests
    {
        // runs the built program as a user would, in the given folder, with the stand-in opener
        // and the given editor when there is one
        static void Run(string folder, string editor = null)
        {
            // Program.dll must sit in the test output directory, and the working directory is
            // where the program reads and writes its files.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Program.dll"))
            {
                WorkingDirectory = folder
            };
            if (editor != null)
            {
                // The stubs folder is four levels above the test output directory. Prepending it
                // with a colon, the Unix PATH separator, lets its commands take priority over any
                // with the same names later on PATH.
                var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
                start.Environment["PATH"] = stubs + ":" + Environment.GetEnvironmentVariable("PATH");
                start.Environment["EDITOR"] = editor;
            }
            using (var proc = Process.Start(start))
            {
                // Waiting first means every file the program writes is complete before any
                // assertion reads it.
                proc.WaitForExit();
                Assert.Equal(0, proc.ExitCode);
            }
        }

        static string NewFolder()
        {
            // A GUID name keeps tests apart when they run in parallel, and the folder is never
            // deleted afterwards.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        static void WriteReview(string folder, int daysAgo, params string[] lines)
        {
            // This is the same file-time encoding the archive test parses back. The history folder
            // must already exist, or WriteAllLines throws.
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
            // 1.1 is due again, 1.2 still sleeps, 1.3 sleeps three weeks from its latest review;
            // blank lines and notes are skipped
            WriteReview(folder, 14, "1.1+2", "", "check the proof again");
            WriteReview(folder, 13, "1.2+2");
            WriteReview(folder, 30, "1.3+1");
            WriteReview(folder, 20, "1.3+2");
            Run(folder);

            Assert.Equal(new[] { "1.1+3", "1.4+1", "1.5+1", "1.6+1", "1.7+1", "1.8+1", "2.1+1", "2.2+1", "2.3+1", "2.4+1" },
                File.ReadAllLines(Path.Combine(folder, "todo.txt")));
        }

        [Fact]
        public void ReviewRunArchivesEditedTodo()
        {
            var folder = NewFolder();
            Run(folder);
            // Taken after the first run, so the archive's timestamp must fall within the second
            // run.
            var before = DateTime.UtcNow;
            // The sed command deletes the lines from 1.3 to 1.8 and turns 1.2+1 into 1.2+3,
            // leaving the four lines expected in the archive.
            Run(folder, "sed -i -e '/^1\\.[3-8]+/d' -e 's/^1\\.2+1$/1.2+3/'");

            var reviews = Directory.GetFiles(Path.Combine(folder, "history"));
            var review = Assert.Single(reviews);
            var when = DateTime.FromFileTimeUtc(long.Parse(Path.GetFileNameWithoutExtension(review)));
            Assert.InRange(when, before, DateTime.UtcNow);
            Assert.Equal(new[] { "1.1+1", "1.2+3", "2.1+1", "2.2+1" }, File.ReadAllLines(review));
            Assert.Equal(new[] { Path.Combine(folder, "history"), Path.Combine(folder, "todo.txt") },
                Directory.GetFileSystemEntries(folder).OrderBy(e => e));
            // The deleted 1.3 to 1.8 return, the four reviewed questions do not, and 2.3 to 2.6
            // fill the list back to ten.
            Assert.Equal(new[] { "1.3+1", "1.4+1", "1.5+1", "1.6+1", "1.7+1", "1.8+1", "2.3+1", "2.4+1", "2.5+1", "2.6+1" },
                File.ReadAllLines(Path.Combine(folder, "todo.txt")));
        }
    }
}
