using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Runs an external program without a window and, once it exits, returns what it wrote to its
    /// standard output; each output line is also passed to onOutputLine when one is given.
    /// </summary>
    public class ProcessAsync
    {
        private readonly string fileName;
        private readonly string arguments;

        public ProcessAsync(string fileName, string arguments)
        {
            this.fileName = fileName;
            this.arguments = arguments;
        }

        public async Task<string> Run(Action<string> onOutputLine)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = await process.StandardOutput.ReadToEndAsync();
                await process.WaitForExitAsync();
                if (onOutputLine != null)
                {
                    foreach (string line in output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        onOutputLine(line);
                    }
                }
                return output;
            }
        }
    }
}
