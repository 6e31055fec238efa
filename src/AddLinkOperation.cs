/*
 * Adds a link to the page being scanned. Each attribute on the operation's element holds an XPath
 * expression, which is evaluated against that element and turned into a string. The uri and the
 * optional post data, content type and base URI are then passed together to the environment's
 * page-info writer. Any failure is rethrown as an XsrDynamicException that carries whatever values
 * were gathered before it.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    public class AddLinkOperation : Operation
    {
		const string baseUriAttr = "base-uri";
        const string uriAttr = "uri";
		const string postDataAttr = "post-data";
		const string postDataContentTypeAttr = "post-data-content-type";
		/// <summary>
		/// Taken from the execution environment in the constructor, so every Execute call on this
		/// instance writes to the same writer.
		/// </summary>
		private IPageInfoWriter pageInfoWriter;

        public AddLinkOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base(domElement)
        {
			this.pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr)
        {
            // Starts empty so the catch can report these values even when evaluation fails
            // partway. Optional attributes that are absent stay empty when passed to AddLink.
            string uri = "";
			string postData = "";
			string postDataContentType = "";
			string baseUri = "";

			try {
				uri = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(uriAttr)));

				if (this.domElement.HasAttribute(postDataAttr)) {
					postData = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(postDataAttr)));
				}

				if (this.domElement.HasAttribute(postDataContentTypeAttr)) {
					postDataContentType = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(postDataContentTypeAttr)));
				}

				if (this.domElement.HasAttribute(baseUriAttr)) {
					baseUri = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(baseUriAttr)));
				}

				this.pageInfoWriter.AddLink(uri, postData, postDataContentType, baseUri);
			} catch (Exception ex) {
				throw new XsrDynamicException(string.Format("Failure adding link: {0}, post-data: {1}, post-data-content-type: {2}, base-uri: {3}", uri, postData, postDataContentType, baseUri), ex, this.GetType().Name);
			}
        }
    }
}
