/*
 * Sets the page's display name along with a priority. The name and priority attributes are
 * evaluated as XPath expressions. The priority text is parsed as a signed 32-bit integer, and both
 * values go to the page-info writer's SetDisplayName.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    class SetDisplayNameOperation : Operation
    {
        const string _nameAttr = "name";
        const string _priorityAttr = "priority";
        private string _name = "";
        private int _priority;

        private IPageInfoWriter _pageInfoWriter;

        public SetDisplayNameOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base (domElement)
		{
            this._pageInfoWriter = xsree.PageInfoWriter;
        }

        public override void Execute(XsrRuntime xsrr)
        {
            // Declared outside the try so the catch can report the raw priority text, for example
            // "high" when Convert.ToInt32 rejects it.
            string spriority = "";
            try
            {
                this._name = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(_nameAttr)));
                spriority = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, this.domElement.GetAttribute(_priorityAttr)));
                this._priority = Convert.ToInt32(spriority);
                this._pageInfoWriter.SetDisplayName(this._name, this._priority);
            }
            catch (Exception ex)
            {
                throw new XsrDynamicException(string.Format("Failure setting display name: {0}({1})", _name, spriority), ex, this.GetType().Name);
            }
        }
    }
}
