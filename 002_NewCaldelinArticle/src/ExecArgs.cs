/*
 * Sorts command-line arguments into an optional URL given after -url and a file list holding every
 * other argument.
 */
using System.Collections;
using Caldelin;
using Caldelin.Remote;
using Caldelin.Util;

namespace NewCaldelinArticle
{
    public class ExecArgs : CommandArgs
    {
        public string url             = null;
        public string[] files         = null;

        public ExecArgs(string[] args) : base(args)
        {
        }

        public override void Parse(int argc)
        {
            ArrayList files = new ArrayList();

            for (int k = 0; k < argc; k++)
            {
                if (Matches(k, "-url", 1))
                {
                    // Pre-incrementing k consumes the value so it is not also added as a file, and
                    // a later -url wins.
                    url = args[++k];
                    continue;
                }

                files.Add(args[k]);
            }

            this.files = (string[])files.ToArray(typeof(string));
        }
    }
}
