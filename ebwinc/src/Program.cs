/*
 * Entry point that passes the command-line arguments to Searcher.Run.
 */
namespace EBWin4
{
    class Program
    {
        static void Main(string[] args)
        {
            Searcher s = new Searcher();
            s.Run(args);
        }
    }
}
