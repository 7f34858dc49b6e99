/*
 * Command-line options: listen address and the parent process id to follow.
 */
using dotnetCampus.Cli;

namespace Blackboard.HttpService
{
    class StartOptions
    {
        [Option('a', "Address")]
        public string Address { get; set; }

        [Option('p', "Pid")]
        public int? PID { get; set; }
    }
}
