/*
 * Changes the URI of an existing link chosen by numeric ID. Both attributes are evaluated as XPath
 * first, and then the ID is parsed and the writer's UpdateLink is called. The parse and the call
 * each sit in their own try, so the message shows whether parsing or updating failed.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
	class UpdateLinkOperation : Operation
	{
        const string uriAttr = "uri";
        const string idAttr = "id";
        private string _uri = "";
		private uint _id;
		private IPageInfoWriter _pageInfoWriter;

		public UpdateLinkOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
			: base (domElement)
		{
			this._pageInfoWriter = xsree.PageInfoWriter;
		}

        public override void Execute(XsrRuntime xsrr)
        {
            // These evaluations sit outside both try blocks, so their exceptions reach the caller
            // without an XsrDynamicException wrapper.
            this._uri = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(uriAttr)));
            string setId = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(idAttr)));

			try {
				// UInt32.Parse turns "12" into 12 but throws for "1.5", "-3" or any value above
				// 4294967295, and the raw text is then reported.
				this._id = UInt32.Parse(setId);
			} catch (Exception ex) {
                throw new XsrDynamicException(string.Format("Failure updating link.  Could not parse {0} as an integer.", setId), ex, this.GetType().Name);
			}

			try {
				this._pageInfoWriter.UpdateLink(this._id, this._uri);
			} catch (Exception ex) {
				throw new XsrDynamicException(string.Format("Failure updating link {0} to {1}", this._id, this._uri), ex, this.GetType().Name);
            }
        }
    }
}
