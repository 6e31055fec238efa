/*
 * Sets the page function. The function attribute is evaluated as XPath against the element,
 * converted to a string, stored in a field and passed to the page-info writer's SetPageFunction.
 * Failures are wrapped in an XsrDynamicException.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    class SetPageFunctionOperation : Operation
    {
        const string _functionAttr = "function";
        /// <summary>
        /// Holds an empty string until Execute assigns it, so a failure during evaluation shows
        /// that earlier value in the message.
        /// </summary>
        private string _function = "";
        private IPageInfoWriter _pageInfoWriter;

        public SetPageFunctionOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base (domElement)
		{
            this._pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr)
        {
            try
            {
                this._function = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(_functionAttr)));
                this._pageInfoWriter.SetPageFunction(this._function);
            }
            catch (Exception ex)
            {
                throw new XsrDynamicException(string.Format("Failure setting page function: {0}", _function), ex, this.GetType().Name);
            }
        }
    }
}
