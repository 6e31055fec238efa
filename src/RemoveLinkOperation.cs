/*
 * Removes a link by numeric ID. The id attribute is evaluated as an XPath expression, converted to
 * an unsigned 32-bit number and passed to the page-info writer's RemoveLink.
 */
using System;
using System.Xml;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    class RemoveLinkOperation : Operation
    {
        const string _idAttr = "id";
        private uint _id;
        private IPageInfoWriter _pageInfoWriter;

        public RemoveLinkOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base (domElement)
		{
            this._pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr)
        {
            try
            {
                string sid = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(_idAttr)));
                // Convert.ToUInt32 throws for non-numeric text or out-of-range values such as "-1"
                // or "4294967296", and both cases end in the catch below.
                this._id = Convert.ToUInt32(sid);
                this._pageInfoWriter.RemoveLink(this._id);
            }
            catch (Exception ex)
            {
                throw new XsrDynamicException(string.Format("Failure removing link ID: {0}", _id), ex, this.GetType().Name);
            }
        }
    }
}
