/*
 * Sets the scanned page's last-modified time, either from one date string or from six separate
 * parts. The constructor fixes the mode from the element's local name, so one class serves both
 * set-last-modified-from-string and set-last-modified-from-numeric. Execute evaluates the relevant
 * attributes as XPath, feeds the resulting strings into a TimeHelper, and passes its six
 * components to the page-info writer. An XsrDynamicException passes through unchanged, while any
 * other failure is wrapped in one.
 */
using System;
using System.Xml;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    public class SetLastModifiedOperation : Operation
    {
        private enum Mode { NumericDate, StringDate };
        const string yearAttr = "year";
        const string monthAttr = "month";
        const string dayAttr = "day";
        const string hourAttr = "hour";
        const string minuteAttr = "minute";
        const string secondAttr = "second";

        const string parseDateAttr = "parse-date";

        const string OperationNameStringVersion = "set-last-modified-from-string";

        private IPageInfoWriter _pageInfoWriter;
        private Mode currentMode;

        public SetLastModifiedOperation(XmlElement domElement, ScanXsrExecutionEnvironment xsree)
            : base (domElement)
        {
            _pageInfoWriter = xsree.PageInfoWriter;
            // Any other local name, including set-last-modified-from-numeric, selects numeric
            // mode.
            if (domElement.LocalName == OperationNameStringVersion) {
                currentMode = Mode.StringDate;
            } else {
                currentMode = Mode.NumericDate;
            }
        }

        public override void Execute(XsrRuntime xsrr)
        {
            // A new TimeHelper is made on each call, so no component set by an earlier Execute
            // carries over into this one.
            TimeHelper timeHelper = new TimeHelper(this.GetType().Name);
            
            try
            {
                if (currentMode == Mode.StringDate) {
                    string expr = this.domElement.GetAttribute(parseDateAttr);
                    expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));

                    // Only parse-date is read in this mode, and the six part attributes are
                    // ignored.
                    timeHelper.parseDate(expr);
                }
                else {
                    // Each part comes from its own attribute, is evaluated as XPath, and is handed
                    // to TimeHelper in the order year, month, day, hour, minute, second.
                    string expr = this.domElement.GetAttribute(yearAttr);
                    expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
                    timeHelper.setYear(expr);

                    expr = this.domElement.GetAttribute(monthAttr);
                    expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
                    timeHelper.setMonth(expr);

                    expr = this.domElement.GetAttribute(dayAttr);
                    expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
                    timeHelper.setDay(expr);

					expr = this.domElement.GetAttribute(hourAttr);
					expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
					timeHelper.setHour(expr);
	                
					expr = this.domElement.GetAttribute(minuteAttr);
	                expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
                    timeHelper.setMinute(expr);
                    
					expr = this.domElement.GetAttribute(secondAttr);
	                expr = XsrRuntime.XPathResultToString(xsrr.EvaluateXPath(this.domElement, expr));
	                timeHelper.setSecond(expr);
                }

                // Both modes end here and read the same six TimeHelper properties.
                this._pageInfoWriter.SetLastModified(timeHelper.Year, timeHelper.Month, timeHelper.Day, timeHelper.Hour, timeHelper.Minute, timeHelper.Second);
            }
            catch (Exception ex)
            {
                // Rethrown as it is, so an XsrDynamicException is not nested inside another one.
                if (ex is XsrDynamicException) throw ex;
                throw new XsrDynamicException("Failure setting last modifed date", ex, this.GetType().Name);
            }
        }
    }
}
