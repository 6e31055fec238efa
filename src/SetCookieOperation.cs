/*
 * Records a cookie for a URL on the scanned page. The uri and cookie attributes are each evaluated
 * as XPath against the operation's element, converted to strings and handed to the page-info
 * writer's SetCookie. Failures are wrapped in an XsrDynamicException that names both values.
 */
using System;
using System.Xml;
using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps {
    public class SetCookieOperation : Operation {
        private const string uriAttr = "uri";
        private const string cookieAttr = "cookie";

        private IPageInfoWriter pageInfoWriter;
        /// <summary>
        /// Stored as fields with empty defaults so the error message can show whatever values were
        /// reached before a failure.
        /// </summary>
        private string _uri = "";
        private string _cookieToSet = "";

        public SetCookieOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree) : base(domElement) {
            this.pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr) {
            try {
                this._uri = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(uriAttr)));
                this._cookieToSet = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(cookieAttr)));

                this.pageInfoWriter.SetCookie(_uri, _cookieToSet);
            }
            catch (Exception ex) {
                throw new XsrDynamicException(string.Format("Failure to set the cookie: {0} for URL: {1}", _cookieToSet, _uri), ex, this.GetType().Name);
            }
        }
    }
}
