/*
 * Marks the current page as a custom error page by calling the page-info writer with true; it
 * reads no attributes and evaluates no XPath.
 */
using System;
using System.Xml;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    public class SetIsCustomErrorPageOperation : Operation
    {
        private IPageInfoWriter _pageInfoWriter;

        public SetIsCustomErrorPageOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base (domElement)
        {
            _pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr)
        {
            try
            {
                // This operation only ever sets the flag to true and never clears it.
                _pageInfoWriter.SetUrlIsCustomErrorPage(true);
            }
            catch (Exception ex)
            {
                throw new XsrDynamicException("Failure setting custom error page.", ex, this.GetType().Name);
            }
        }
    }
}
