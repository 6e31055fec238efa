using System;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    /// <summary>
    /// The environment the scanner runs its rules in; hands the scanner's writer to each operation.
    /// </summary>
    public class ScanXsrExecutionEnvironment : XsrExecutionEnvironment
    {
        private IPageInfoWriter pageInfoWriter;

        public ScanXsrExecutionEnvironment(IPageInfoWriter pageInfoWriter)
        {
            this.pageInfoWriter = pageInfoWriter;
        }

        public IPageInfoWriter PageInfoWriter
        {
            get { return this.pageInfoWriter; }
        }
    }
}
